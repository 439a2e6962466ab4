/*
 * Plain data record of public integer fields holding maximum, minimum and average values of three
 * measured quantities, plus a short Shift value.
 */
using SelvaVio.Records.Status;

namespace SelvaVio.Records.PLC
{
    public class EVVOBEXRxTest
    {
        //Measuere Stability Parameters

        public int G0ResMax;
        public int G1ResMax;
        public int EnergyOldMax;

        public int G0ResMin;
        public int G1ResMin;
        public int EnergyOldMin;

        public int G0ResAvg;
        public int G1ResAvg;
        public int EnergyOldAvg;

        //Equalizer Parameters
        public short Shift;
    }
}
