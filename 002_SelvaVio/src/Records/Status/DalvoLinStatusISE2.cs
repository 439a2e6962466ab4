/*
 * Holds one set of status readings: seven float measurements, three phase flags and a reserved
 * 16-bit field. Every property reads and writes its own field directly. Nothing here parses,
 * scales or validates these values, so the caller that fills the object decides what each value
 * means and what range it has.
 */
using System;

namespace SelvaVio.Records.Status
{
    public class DalvoLinStatusISE2
    {
        /// <summary>
        /// The floats start at 0.0F and the flags at false, so a record that was never filled
        /// cannot be told apart from one that really reported zeros.
        /// </summary>
        private float _vfilterrms = 0.0F;
        public float VfilterRms
        {
            get { return _vfilterrms; }
            set { _vfilterrms = value; }
        }

        private float _aprntPwr = 0.0F;
        public float AprntPwr
        {
            get { return _aprntPwr; }
            set { _aprntPwr = value; }
        }


        private float _reactivePwr = 0.0F;
        public float ReactivePwr
        {
            get { return _reactivePwr; }
            set { _reactivePwr = value; }
        }

        private float _powerFactor = 0.0F;
        public float PowerFactor
        {
            get { return _powerFactor; }
            set { _powerFactor = value; }
        }

        private float _refVolt1V = 0.0F; 
        public float RefVolt1V
        {
            get { return _refVolt1V; }
            set { _refVolt1V = value; }
        }

        private float _refVolt2V = 0.0F;
        public float RefVolt2V
        {
            get { return _refVolt2V; }
            set { _refVolt2V = value; }
        }

        private float _gndFaultResist = 0.0F;
        public float GndFaultResist
        {
            get { return _gndFaultResist; }
            set { _gndFaultResist = value; }
        }

        private Boolean _phaseIOut = false;
        public Boolean PhaseIout
        {
            get { return _phaseIOut; }
            set { _phaseIOut = value; }
        }

        private Boolean _phaseVFilter = false;

        public Boolean PhaseVfilter
        {
            get { return _phaseVFilter; }
            set { _phaseVFilter = value; }
        }

        private Boolean _phaseVOut = false;
        public Boolean PhaseVout
        {
            get { return _phaseVOut; }
            set { _phaseVOut = value; }
        }

        private UInt16 _reserved;
        public UInt16 Reserved
        {
            get { return _reserved; }
            set { _reserved = value; }
        }

    }
}
