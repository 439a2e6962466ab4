namespace SelvaVio.Records.Status
{
    /// <summary>
    /// Telemetry Package IDs
    /// </summary>
    public enum ETelemCodes : int
    {
	    /// <summary>
	    /// Each device family owns a block of 256 codes, and the type code for that block is a
	    /// multiple of 256. For example, Jupiter owns 768 (0x300) and its last code is 772 (0x304).
	    /// The high byte identifies the family and the low byte identifies the package.
	    /// </summary>
	    NO_TELEM			= 0,

	    // Venus Telem
	    VTELEM_TYPE			= 256,				// 256 0x100
	    /// <summary>
	    /// Members after the base code take consecutive values. This means that inserting a member
	    /// inside a family's block renumbers every later package in that block.
	    /// </summary>
	    VTELEM_ALL_STATUS,						// 257 0x101
	    VTELEM_SYS_STATUS,						// 258 0x102
	    VTELEM_SYS_EVENT,						// 259 0x103
	    VTELEM_PRIVILEGED_EVENT,				// 260 0x104

	    // PLC Telem
	    PLCTELEM_TYPE		= 512,				// 512 0x200
	    PLCTELEM_GENERAL,						// 513 0x201

	    // Jupiter Telem
	    JTELEM_TYPE			= 768,				// 768  0x300                                           
	    JTELEM_ALL_STATUS,						// 769  0x301
	    JTELEM_SYS_STATUS,						// 770  0x302
	    JTELEM_SYS_EVENT,						// 771  0x303
	    JTELEM_PRIVILEGED_EVENT,				// 772  0x304

	    // Vega Telem
	    VEGATELEM_TYPE		= 1024,				// 1024 0x400
	    VEGATELEM_ALL_STATUS,					// 1025 0x401
	    VEGATELEM_SYS_STATUS,					// 1026 0x402
	    VEGATELEM_SYS_EVENT,					// 1027 0x403
	    
        // Gemini Telem
        GEMINI_TYPE         = 1280,             // 1280 0x500
        GEMINI_COMBI_STATUS,                    // 1281 0x501
        GEMINI_COMBI_UNI_STATUS,                // 1282 0x502
        GEMINI_STRING_STATUS,                   // 1283 0x503
        GEMINI_STRING_UNI_STATUS,               // 1284 0x504
        GEMINI_COMBI_EVENT,                     // 1285 0x505
        GEMINI_STRING_EVENT,                    // 1286 0x506
        GEMINI_COMBI_FOREIGN_EVENT,             // 1287 0x507               
        GEMINI_STRING_FOREIGN_EVENT,            // 1288 0x508
    }
}
