namespace SelvaVio.Records.Jupiter
{
    public class SEPhaseData
    {
        private float _phase1 = 0;
        public float Phase_1
        {
            get { return _phase1; }
            set { _phase1 = value; }
        }

        private float _phase2 = 0;
        public float Phase_2
        {
            get { return _phase2; }
            set { _phase2 = value; }
        }

        private float _phase3 = 0;
        public float Phase_3
        {
            get { return _phase3; }
            set { _phase3 = value; }
        }

        /// <summary>
        /// Compares the three phase values exactly as floats, with no tolerance. A null argument
        /// makes the result false.
        /// </summary>
        public bool Equals(SEPhaseData objToCompare)
        {
            return (objToCompare != null) &&
                      _phase1 == objToCompare.Phase_1 &&
                      _phase2 == objToCompare.Phase_2 &&
                      _phase3 == objToCompare.Phase_3 ;
        }
    }
}
