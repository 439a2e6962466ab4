/*
 * Holds four accumulated energy figures, for day, month, year and total, that are fixed at
 * construction and exposed only through read-only properties.
 */
namespace SelvaVio.Records.Extra
{
    public class SEEnergyStatus
    {
        #region Fields

        private float _accumulatedEnergyDay;
        private float _accumulatedEnergyMonth;
        private float _accumulatedEnergyYear;
        private float _accumulatedEnergyTotal;

        #endregion

        #region Properties

        public float TotalAccumulatedEnergyDay
        {
            get { return _accumulatedEnergyDay; }
        }

        public float TotalAccumulatedEnergyMonth
        {
            get { return _accumulatedEnergyMonth; }
        }

        public float TotalAccumulatedEnergyYear
        {
            get { return _accumulatedEnergyYear; }
        }

        public float TotalAccumulatedEnergyTotal
        {
            get { return _accumulatedEnergyTotal; }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Arguments are stored unchanged in the order day, month, year, total; nothing checks
        /// their range, so negative or NaN values pass straight through to the properties.
        /// </summary>
        public SEEnergyStatus(float day, float month, float year, float total)
        {
            _accumulatedEnergyDay = day;
            _accumulatedEnergyMonth = month;
            _accumulatedEnergyYear = year;
            _accumulatedEnergyTotal = total;
        }

        #endregion
    }
}
