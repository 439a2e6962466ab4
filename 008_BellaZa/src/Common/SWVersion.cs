/*
 * Represents a four-part software version with an optional checksum and a beta flag, and converts
 * it to and from text and orders it against other versions. The public properties are
 * XML-serialized elements. The string constructor parses text such as "1.2.3 (0x1A) (Beta)" into
 * them, and GetSWVersionAsString builds text back out under a FieldEnums limit, padding widths and
 * VersionOptions flags. Every comparison, operator and Equals goes through CheckVersions, which
 * reads the fields in FieldEnums order from GetArray. So the checksum and the beta flag take part
 * in ordering and equality after the four numbers.
 */
using System;
using System.Xml.Serialization;

namespace BellaZa.Common
{
    /// <summary>
    /// The four numbers start at zero, the checksum starts absent and the flag off; the
    /// parameterless constructor and an empty version string both leave these defaults.
    /// </summary>
    public class SWVersion : ICloneable, IComparable, IComparable<SWVersion>, System.IEquatable<SWVersion>
    {
        private uint _major     = 0;
        private uint _minor     = 0;
        private uint _build     = 0;
        private uint _revision  = 0;
        /// <summary>
        /// Null means no checksum; GetArray and the decimal text output treat it as 0, and the hex
        /// output prints it as "0x0".
        /// </summary>
        private uint? _checkSum = null;
        private bool _isBeta    = false;

        #region XML SERIALIZABLE
        [XmlElement("Major")]
        public uint Major
        {
            set
            {
                this._major = value;
            }
            get
            {
                return this._major;
            }
        }

        [XmlElement("Minor")]
        public uint Minor
        {
            set
            {
                this._minor = value;
            }
            get
            {
                return this._minor;
            }
        }

        [XmlElement("Build")]
        public uint Build
        {
            set
            {
                this._build = value;
            }
            get
            {
                return this._build;
            }
        }

        [XmlElement("Revision")]
        public uint Revision
        {
            set
            {
                this._revision = value;
            }
            get
            {
                return this._revision;
            }
        }

        [XmlElement("Checksum")]
        public uint? CheckSum
        {
            set
            {
                this._checkSum = value;
            }
            get
            {
                return this._checkSum;
            }
        }

        /// <summary>
        /// Uppercase base-16 digits without the "0x" prefix, so 26 gives "1A"; null when no
        /// checksum is set.
        /// </summary>
        public string CheckSumHEX
        {
            get
            {
                string hex = null;
                if(this._checkSum.HasValue)
                {
                    hex = Convert.ToString(this._checkSum.Value, 16).ToUpper();
                }
                return hex;
            }
        }

        [XmlElement("Beta")]
        public bool Beta
        {
            set
            {
                this._isBeta = value;
            }
            get
            {
                return this._isBeta;
            }
        }
        #endregion

        #region CONSTRUCTORS
        /// <summary>
        /// XmlSerializer needs a parameterless constructor to create the instance before it assigns
        /// the elements.
        /// </summary>
        public SWVersion() : this(0, 0, 0, 0, null, false) { }
        public SWVersion(uint major) : this(major, 0, 0, 0, null, false) { }
        public SWVersion(uint major, uint minor) : this(major, minor, 0, 0, null, false) { }
        public SWVersion(uint major, uint minor, uint build) : this(major, minor, build, 0, null, false) { }
        public SWVersion(uint major, uint minor, uint build, uint revision) : this(major, minor, build, revision, null, false) { }
        public SWVersion(uint major, uint minor, uint build, uint revision, uint? checkSum) : this(major, minor, build, revision, checkSum, false) { }

        /// <summary>
        /// Every other value constructor chains here, filling omitted parts with 0, no checksum and
        /// not beta.
        /// </summary>
        public SWVersion(uint major, uint minor, uint build, uint revision, uint? checkSum, bool isBeta)
        {
            Major = major;
            Minor = minor;
            Build = build;
            Revision = revision;
            CheckSum = checkSum;
            Beta = isBeta;
        }

        /// <summary>
        /// A null source throws NullReferenceException; otherwise all six properties are copied.
        /// </summary>
        public SWVersion(SWVersion version)
        {
            if(version == null)
                throw new NullReferenceException("No version to copy from");

            Major = version.Major;
            Minor = version.Minor;
            Build = version.Build;
            Revision = version.Revision;
            CheckSum = version.CheckSum;
            Beta = version.Beta;
        }

        /// <summary>
        /// A null string throws; an empty string returns at once and leaves every field at its
        /// default.
        /// </summary>
        public SWVersion(string version)
        {
            if(version == null)
                throw new NullReferenceException("version string is null!");

            if(version.Equals(""))
                return;

            // Splits on single spaces, so the expected token order is dotted version, optional
            // checksum in parentheses, then optional "(Beta)". Tokens before the first dotted one
            // are ignored, and the empty tokens from repeated spaces fail the checksum parse and
            // are skipped.
            string[] verParts = version.Split(new string[] { " " }, StringSplitOptions.None);
            int length = verParts != null ? verParts.Length : 0;
            bool isMajor = false;
            bool isChecksum = false;
            bool isBeta = false;
            for(int i = 0; i < length; i++)
            {
                string verPart = verParts[i];
                // Only the first token containing a dot is read as the version, and its parts fill
                // Major, Minor, Build and Revision by position, so "2.5" sets 2 and 5 and leaves
                // Build and Revision at 0.
                if(!isMajor && !isChecksum && !isBeta && verPart.Contains("."))
                {
                    // Major part
                    isMajor = true;
                    string[] majorValues = verPart.Split(new string[] { "." }, StringSplitOptions.None);
                    int rangeMaj = majorValues != null ? majorValues.Length : 0;
                    for(int j = 0; j < rangeMaj; j++)
                    {
                        try
                        {
                            // A part that is not an unsigned number, such as "x" in "1.x.3",
                            // throws here and is skipped, leaving that field at its default while
                            // later parts still map by their own position; parts whose index
                            // matches none of the four cases change nothing.
                            uint number = uint.Parse(majorValues[j]);
                            switch((FieldEnums)j)
                            {
                                case FieldEnums.MAJOR_ENUM:
                                {
                                    Major = number;
                                    break;
                                }
                                case FieldEnums.MINOR_ENUM:
                                {
                                    Minor = number;
                                    break;
                                }
                                case FieldEnums.BUILD_ENUM:
                                {
                                    Build = number;
                                    break;
                                }
                                case FieldEnums.REVISION_ENUM:
                                {
                                    Revision = number;
                                    break;
                                }
                            }
                        }
                        catch(Exception)
                        {
                            // Unparsable parts are skipped
                        }
                    }
                }
                else if(isMajor && !isChecksum && !isBeta && !verPart.Equals(BETA_KEY, StringComparison.CurrentCultureIgnoreCase))
                {
                    // Check sum part
                    try
                    {
                        // Drops the first and last character, expecting parentheses: "(0x1A)"
                        // becomes "0x1A", read as hex 26, and "(123)" becomes 123. A failed parse
                        // leaves isChecksum false, so a later token may still be taken as the
                        // checksum.
                        verPart = verPart.Substring(1, verPart.Length - 2);
                        bool isHex = verPart.StartsWith(HEX_PREFIX, StringComparison.CurrentCultureIgnoreCase);
                        uint number = 0;
                        if(isHex)
                        {
                            number = Convert.ToUInt32(verPart.Substring(2), 16);
                        }
                        else
                        {
                            number = Convert.ToUInt32(verPart);
                        }
                        CheckSum = number;
                        isChecksum = true;
                    }
                    catch(Exception)
                    {
                        // Ignore fail, checksum hasn't got the correct format.
                    }
                }
                else if(isMajor && verPart.Equals(BETA_KEY, StringComparison.CurrentCultureIgnoreCase))
                {
                    // Beta key
                    isBeta = true;
                    // Recognised only after the version token and compared case-insensitively;
                    // once it is set, no further token is taken as a checksum.
                    Beta = true;
                }
            }
        }

        #endregion

        /// <summary>
        /// Each overload fills in one more default, and the last delegates to GetSWVersionAsString;
        /// COUNT_ENUM as the limit lets every numeric part pass the upToVersionPart check.
        /// </summary>
        public override string ToString()
        {
            return ToString(FieldEnums.COUNT_ENUM);
        }
        public string ToString(FieldEnums upToVersionPart)
        {
            return ToString(upToVersionPart, NO_PADDING);
        }
        public string ToString(FieldEnums upToVersionPart, int[] padding)
        {
            return ToString(upToVersionPart, padding, VersionOptions.TRIM_AND_SHOW_CHECKSUM_HEX_AND_IS_BETA);
        }
        public string ToString(FieldEnums upToVersionPart, int[] padding, VersionOptions options)
        {
            return GetSWVersionAsString(upToVersionPart, padding, options);
        }

        /// <summary>
        /// All six operators accept null on either side, because CheckVersions ranks null below any
        /// instance and two nulls as equal. They rely on it returning only -1, 0 or 1.
        /// </summary>
        public static bool operator !=(SWVersion v1, SWVersion v2)
        {
            return CheckVersions(v1, v2, FieldEnums.MAJOR_ENUM) != 0;
        }

        public static bool operator <(SWVersion v1, SWVersion v2)
        {
            return (CheckVersions(v1, v2, FieldEnums.MAJOR_ENUM)==-1);
        }
        
        public static bool operator <=(SWVersion v1, SWVersion v2)
        {
            int retVal = CheckVersions(v1, v2, FieldEnums.MAJOR_ENUM);
            return retVal == -1 || retVal == 0;
        }

        public static bool operator ==(SWVersion v1, SWVersion v2)
        {
            return (CheckVersions(v1, v2, FieldEnums.MAJOR_ENUM) == 0);
        }

        public static bool operator >(SWVersion v1, SWVersion v2)
        {
            return (CheckVersions(v1, v2, FieldEnums.MAJOR_ENUM)==1);
        }
        
        public static bool operator >=(SWVersion v1, SWVersion v2)
        {
            int retVal = CheckVersions(v1, v2, FieldEnums.MAJOR_ENUM);
            return retVal == 1 || retVal==0;
        }


        #region IMPLEMENTED INTERFACES
        /// <summary>
        /// Produces the same field copy as the copy constructor, as a new instance.
        /// </summary>
        public object Clone()
        {
            SWVersion clonedVersion = new SWVersion();
            clonedVersion.Major = Major;
            clonedVersion.Minor = Minor;
            clonedVersion.Build = Build;
            clonedVersion.Revision = Revision;
            clonedVersion.CheckSum = CheckSum;
            clonedVersion.Beta = Beta;
            return clonedVersion;
        }

        /// <summary>
        /// Both CompareTo overloads and both Equals overloads start the field walk at MAJOR_ENUM,
        /// so every field in the array counts, checksum and beta included.
        /// </summary>
        public int CompareTo(object version)
        {
            return CheckVersions(this, (SWVersion)version, FieldEnums.MAJOR_ENUM);
        }

        public int CompareTo(SWVersion value)
        {
            return CheckVersions(this, value, FieldEnums.MAJOR_ENUM);
        }

        public bool Equals(SWVersion obj)
        {
            return CheckVersions(this, obj, FieldEnums.MAJOR_ENUM) == 0;
        }

        public override bool Equals(object obj)
        {
            return CheckVersions(this, (SWVersion)obj, FieldEnums.MAJOR_ENUM) == 0;
        }
        #endregion

        #region PRIVATE HELPER METHODS
        private static int CheckVersions(SWVersion ver1, SWVersion ver2, FieldEnums state)
        {
            int ret = -1;
            uint[] verVals1 = null;
            uint[] verVals2 = null;
            // Null arguments are detected by catching the NullReferenceException from calling
            // GetArray on them. A null first only gives -1, a null second only gives 1, and both
            // null give 0.
            try
            {
                verVals1 = ver1.GetArray();
                try
                {
                    verVals2 = ver2.GetArray();
                }
                catch(NullReferenceException)
                {
                    // First version is complete, second not
                    // therefore first is bigger
                    return 1;
                }
            }
            catch(NullReferenceException)
            {
                try
                {
                    verVals2 = ver2.GetArray();
                    return -1;

                }
                catch(NullReferenceException)
                {
                    // Nothing to compare, both are null
                    // therefore equal
                    return 0;
                }
            }
            uint stateValue     = verVals1[(int)state];
            uint stateValue2    = verVals2[(int)state];
            if(stateValue > stateValue2)
            {
                ret = 1;
            }
            else if(stateValue < stateValue2)
            {
                ret = -1;
            }
            else
            {
                if((int)state < (byte)FieldEnums.COUNT_ENUM - 1)
                {
                    ret = CheckVersions(ver1, ver2, state + 1);
                }
                else
                {
                    ret = 0;
                }
            }
            return ret;
        }

        /// <summary>
        /// Lays the fields out indexed by FieldEnums, which is the order CheckVersions compares
        /// them in and GetSWVersionAsString prints them in.
        /// </summary>
        private uint[] GetArray()
        {
            uint[] ret = new uint[(byte)FieldEnums.COUNT_ENUM];
            ret[(int)FieldEnums.MAJOR_ENUM]     = Major;
            ret[(int)FieldEnums.MINOR_ENUM]     = Minor;
            ret[(int)FieldEnums.BUILD_ENUM]     = Build;
            ret[(int)FieldEnums.REVISION_ENUM]  = Revision;
            // A missing checksum reads as 0, so it compares equal to an explicit checksum of 0.
            ret[(int)FieldEnums.CHECKSUM_ENUM]  = (CheckSum.HasValue ? CheckSum : 0).Value;
            // Beta stores 0 and release stores 1, so a beta sorts below the release with otherwise
            // equal fields, and GetSWVersionAsString tests for 0 to print the beta key.
            ret[(int)FieldEnums.BETA_ENUM]      = (Beta ? 0u : 1u);
            return ret;
        }

        private string GetTrimmedVersion(string verStr)
        {
            string trimmedStr = "";

            if(verStr == null)
                throw new NullReferenceException("No string to trim!");

            string[] verParts   = verStr.Split(new string[]{ "." }, StringSplitOptions.None);
            int rangeMax        = verParts.Length;
            int i               = rangeMax - 1;

            // Walks back from the last part, nulling zeros until it reaches the first non-zero
            // part; a part that is not a number is passed over without stopping the walk.
            while(i > 0)
            {
                try
                {
                    int number      = int.Parse(verParts[i]);
                    if(number == 0)
                    {
                        verParts[i] = null;
                    }
                    else
                        break;
                }
                catch(Exception)
                {
                    // Ignore
                }
                i--;
            }

            // Rejoins the parts with dots and stops at the first removed part.
            for(i = 0; i < rangeMax; i++)
            {
                string verPart = verParts[i];
                if(verPart != null)
                {
                    trimmedStr += (i > 0 ? "." : "")+verParts[i];
                }
                else
                    break;
            }
            return trimmedStr;
        }

        /// <summary>
        /// Builds the text part by part from GetArray up to a final index. The beta flag in options
        /// stretches that index to BETA_ENUM; otherwise a checksum flag stretches it to
        /// CHECKSUM_ENUM; otherwise it stops at upToVersionPart.
        /// </summary>
        private string GetSWVersionAsString(FieldEnums upToVersionPart, int[] padding, VersionOptions options)
        {
            string swVersionStr = "";
            uint[] verArray     = GetArray();
            bool isChkSum       = ((options & VersionOptions.ADD_CHECKSUM_DECIMAL) == VersionOptions.ADD_CHECKSUM_DECIMAL || (options & VersionOptions.ADD_CHECKSUM_HEX) == VersionOptions.ADD_CHECKSUM_HEX);
            byte upToState      = (byte)((options & VersionOptions.ADD_BETA_INDICATION) == VersionOptions.ADD_BETA_INDICATION ? FieldEnums.BETA_ENUM : (isChkSum ? FieldEnums.CHECKSUM_ENUM : upToVersionPart));
            int rangeMax        = upToState + 1;
            for(byte i = 0; i < rangeMax; i++)
            {
                uint verPart = verArray[i];
                switch((FieldEnums)i)
                {
                    case FieldEnums.MAJOR_ENUM:
                    case FieldEnums.MINOR_ENUM:
                    case FieldEnums.BUILD_ENUM:
                    case FieldEnums.REVISION_ENUM:
                    {
                        // Numeric parts past upToVersionPart are left out even when the loop runs
                        // on to reach checksum or beta.
                        if(i > (byte)upToVersionPart)
                            continue;

                        string verPartStr                   = "";
                        // Example: padding {2, 3} with Major 1 and Minor 5 gives "01.005". A part
                        // with no padding entry, or with a width no larger than its digit count,
                        // is printed as is.
                        int verpartpadding                  = (padding != null && i < padding.Length ? padding[i] : 0);    // Use padding as command for every field considered, if no valid padding use zeroes as default
                        string stringNumber                 = verPart.ToString();                                           // Convert number to string
                        int tmpPad                          = verpartpadding - stringNumber.Length;                         // Determine length of padding
                        for(int j = 0; j < tmpPad; j++) verPartStr  += PAD_ZERO;                                            // Add zeroes as padding of the actual value
                        verPartStr                          +=stringNumber;                                                 // Add the actual value      
                        
                        swVersionStr                        += (i > 0 && i < (byte)FieldEnums.CHECKSUM_ENUM ? "." : "");    // Add dots if needed
                        swVersionStr                        += verPartStr;                                                  // Add whole version parts to string
                        // Trimming runs once, right after Revision is added, so it applies only
                        // when upToVersionPart reaches REVISION_ENUM, and it works on the padded
                        // text.
                        if(i == (byte)FieldEnums.REVISION_ENUM && (options & VersionOptions.TRIM_TRAIL) == VersionOptions.TRIM_TRAIL)
                        {
                            swVersionStr = GetTrimmedVersion(swVersionStr);
                        }
                        break;
                    }
                    case FieldEnums.CHECKSUM_ENUM:
                    {
                        if((options & VersionOptions.ADD_CHECKSUM_DECIMAL) == VersionOptions.ADD_CHECKSUM_DECIMAL || (options & VersionOptions.ADD_CHECKSUM_HEX) == VersionOptions.ADD_CHECKSUM_HEX)
                        {
                            swVersionStr                    += " (";
                            // Decimal wins when both checksum flags are set. With no checksum,
                            // decimal prints " (0)" and hex prints " (0x0)"; a checksum of 26 in
                            // hex prints " (0x1A)".
                            if((options & VersionOptions.ADD_CHECKSUM_DECIMAL) == VersionOptions.ADD_CHECKSUM_DECIMAL)
                            {
                                swVersionStr                += verPart.ToString();                      // Add checksum in decimals
                            }
                            else
                            {
                                string hex = CheckSumHEX;
                                swVersionStr                += HEX_PREFIX + (string.IsNullOrEmpty(hex) ? PAD_ZERO : hex); // Add checksum in hex
                            }
                            swVersionStr                    += ")";
                        }
                        break;
                    }
                    case FieldEnums.BETA_ENUM:
                    {
                        if((options & VersionOptions.ADD_BETA_INDICATION) == VersionOptions.ADD_BETA_INDICATION)
                        {
                            // Beta is stored as 0 in the array, so a beta version gets " (Beta)",
                            // the same key the string constructor recognizes.
                            swVersionStr                    += (verPart == 0 ? " "+BETA_KEY : "");      // Add beta descriptor
                        }
                        break;
                    }
                }
            }
            return swVersionStr;
        }
        #endregion

        #region SPECIAL CONSTANTS
        /// <summary>
        /// HEX_PREFIX and BETA_KEY are shared by parsing and formatting, so text written with these
        /// options uses the same markers the string constructor looks for.
        /// </summary>
        private const string HEX_PREFIX     = "0x";
        private const string BETA_KEY       = "(Beta)";
        private const string SPACE          = " ";
        private const string PAD_ZERO       = "0";
        public const bool   WITH_DECIMAL_CHECKSUM      = true;
        public const bool   WITH_HEX_CHECKSUM          = false;
        public const int    DEF_PADDING     = 0;
        /// <summary>
        /// A null padding array means no part gets leading zeros.
        /// </summary>
        public const int[]  NO_PADDING      = null;
        #endregion
    }
}
