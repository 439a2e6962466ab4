/*
 * Carries one status snapshot: a header plus readings and state codes, each behind a plain get/set
 * property with no checks. The constructor creates only the header, so the three SEPhaseData
 * members start null until assigned. Equals compares a chosen subset of members and tolerates
 * nulls in the phase members. It is an overload taking this type, so code that calls object.Equals
 * on these objects still gets reference equality.
 */
using System;
using SelvaVio.Records.Jupiter;

namespace SelvaVio.Records.Status
{
    public class DalvoLinSystemStatusJupiter
    {
        private DalvoLinHeader _header;
        private float _vin;
        private SEPhaseData _vout;
        private SEPhaseData _power;
        private SEPhaseData _freq;
        private float _temp;
        private uint _timer;
        private EInvProcessState _invState;
        private ushort _onOffSwitch;
        private EVenusEventCodes _lastErr;
        private EInvProtInverterMode _isEmode;
        private Int16 _relayStat;

        public DalvoLinHeader Header
        {
            get { return _header; }
            set { _header = value; }
        }

        public float Vin
        {
            get { return _vin; }
            set { _vin = value; }
        }

        public SEPhaseData Vout
        {
            get { return _vout; }
            set { _vout = value; }
        }

        public SEPhaseData Power
        {
            get { return _power; }
            set { _power = value; }
        }

        public SEPhaseData Freq
        {
            get { return (_freq); }
            set { _freq = value; }
        }

        public float Temp
        {
            get { return (_temp); }
            set { _temp = value; }
        }

        public uint Timer
        {
            get { return _timer; }
            set { _timer = value; }
        }

        public EInvProcessState InvState
        {
            get { return _invState; }
            set { _invState = value; }
        }

        public ushort OnOffSwitch
        {
            get { return _onOffSwitch; }
            set { _onOffSwitch = value; }
        }

        public EVenusEventCodes LastErr
        {
            get { return _lastErr; }
            set { _lastErr = value; }
        }

        public EInvProtInverterMode ISEMode
        {
            get { return _isEmode; }
            set { _isEmode = value; }
        }

        public Int16 RelayStat
        {
            get { return _relayStat; }
            set { _relayStat = value; }
        }

        /// <summary>
        /// Only the header is created here. Vout, Power and Freq stay null, and the value fields
        /// stay zero, until a caller sets them.
        /// </summary>
        public DalvoLinSystemStatusJupiter()
            : base()
        {
            _header = new DalvoLinHeader();
        }

        /// <summary>
        /// A null argument returns false. Vout, Power and Freq are compared by their phase values,
        /// so equal copies count as equal. Timer, LastErr, ISEMode, RelayStat and Header are
        /// ignored.
        /// </summary>
        public bool Equals(DalvoLinSystemStatusJupiter objToCompare)
        {
            bool retVal = false;
            if (objToCompare != null)
            {
                // && binds tighter than ||, so each phase test passes when == already holds for
                // the pair, as with two nulls. Otherwise it calls Equals only when the field here
                // is non-null, so a null here against a non-null there gives false. Vin and Temp
                // use exact float ==, so a NaN in either makes the objects unequal even to
                // themselves.
                retVal = ((_vin == objToCompare.Vin) &&
                     (_vout == objToCompare.Vout || _vout != null && _vout.Equals(objToCompare.Vout)) &&
                     (_power == objToCompare.Power || _power != null && _power.Equals(objToCompare.Power)) &&
                     (_freq == objToCompare.Freq || _freq != null && _freq.Equals(objToCompare.Freq)) &&
                     (_temp == objToCompare.Temp) &&
                     (_invState == objToCompare.InvState) &&
                     (_onOffSwitch == objToCompare.OnOffSwitch));
            }
            else
            {
                retVal = false;
            }
            return retVal;
        }
    }
}
