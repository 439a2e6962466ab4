namespace SelvaVio.Records.Extra
{
    /// <summary>
    /// Sample data acquired during test
    /// </summary>
    public class SESampleTest
    {
        /// <summary>
        /// Ctor
        /// </summary>
        public SESampleTest()
        {
            
        }

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="vi">Vi</param>
        /// <param name="vo">Vo</param>
        /// <param name="il">Il</param>
        /// <param name="iIn">Iin</param>
        public SESampleTest(float vi, float vo, float il, float iIn)
        {
            // Values are stored as given, with no range or unit checks.
            _vi = vi;
            _vo = vo;
            _il = il;
            _iIn = iIn;
        }

        /// <summary>
        /// Vi and Il describe the module side, while Vo and Iin describe the channel side, as the
        /// property comments state. Keep that pairing when mapping constructor arguments.
        /// </summary>
        private float _vi;
        private float _vo;
        private float _il;
        private float _iIn;

        /// <summary>
        /// Tension of the module
        /// </summary>
        public float Vi { get { return _vi; } set { _vi = value; } }
        /// <summary>
        /// Channel voltage
        /// </summary>
        public float Vo { get { return _vo; } set { _vo = value; } }
        /// <summary>
        /// Current of the module
        /// </summary>
        public float Il { get { return _il; } set { _il = value; } }
        /// <summary>
        /// Channel current
        /// </summary>
        public float Iin { get { return _iIn; } set { _iIn = value; } }
    }
}
