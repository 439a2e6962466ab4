/*
 * Holds one status record for a string as plain mutable values: two integer identifiers, a 16-bit
 * switches state, a 16-bit tripped-tests value and five float current and voltage readings. Each
 * property reads and writes its own backing field directly, with no validation, conversion or
 * change notification, so a value set is returned unchanged.
 */
using System;

namespace SelvaVio.Records.Status
{
    public class DalvoLinStatusCombiString
    {
        #region Private data

        private int _stringId;
        private int _geminiStringId;
        private UInt16 _switchesState;
        private float _rcdCurrent;
        private float _stringCurrent;
        private float _stringVoltage;
        private float _hsVoltage;
        private float _lsVoltage;
        private UInt16 _trippedTests;
        #endregion

        #region Constructor

        /// <summary>
        /// Leaves every field at its default, so a new record reports zero identifiers, zero
        /// readings and a zero switches state until the properties are set.
        /// </summary>
        public DalvoLinStatusCombiString()
        {
        }

        #endregion

        #region Public interface

        public int StringID
        {
            get { return _stringId; }
            set { _stringId = value; }
        }

        public int GeminiStringId
        {
            get { return _geminiStringId; }
            set { _geminiStringId = value; }
        }


        /// <summary>
        /// Kept as a raw 16-bit value; no bit within it is interpreted here.
        /// </summary>
        public UInt16 SwitchesState
        {
            get { return _switchesState; }
            set { _switchesState = value; }
        }

        public float RCD_I
        {
            get { return _rcdCurrent; }
            set { _rcdCurrent = value; }
        }

        public float String_I
        {
            get { return _stringCurrent; }
            set { _stringCurrent = value; }
        }

        public float String_V
        {
            get { return _stringVoltage; }
            set { _stringVoltage = value; }
        }

        public float HS_V
        {
            get { return _hsVoltage; }
            set { _hsVoltage = value; }
        }

        public float LS_V
        {
            get { return _lsVoltage; }
            set { _lsVoltage = value; }
        }

        public UInt16 TrippedTests
        {
            get { return _trippedTests; }
            set { _trippedTests = value; }
        }

        #endregion
    }
}
