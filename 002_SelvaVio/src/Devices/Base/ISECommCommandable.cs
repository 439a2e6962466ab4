/*
 * Declares the commands a device object offers: reading parameters by index, one at a time or as
 * an array, along with their count, name and info; writing one or many parameters; resetting and
 * saving them; resetting, stopping or querying the version of the device itself; and getting or
 * setting the default timeout, retry count, next ID and source ID an implementer keeps.
 */
using SelvaVio.Records.Parameter;
using BellaZa.Common;

namespace SelvaVio.Devices.Base
{

    public interface ISECommCommandable
    {
        #region Command_Params

        SEParam Command_Params_Get(ushort index);
        SEParam[] Command_Params_Get(ushort[] indices);
        int Command_Params_Get_Count();
        string Command_Params_Get_Name(ushort index);
        SEParamInfo Command_Params_Get_Info(ushort index);

        void Command_Params_Set(SEParam param);
        void Command_Params_Set(SEParam[] paramList);

        void Command_Params_Reset();
        void Command_Params_Save();

        #endregion

        void Command_Device_Reset();
        void Command_Device_Reset(uint delay);
        void Command_Device_Stop();
        SWVersion Command_Device_Version();

        void SetDefaultTimeout(uint defaultTimeout);
        uint GetDefaultTimeout();
        void SetDefaultRetries(uint defaultRetries);
        uint GetDefaultRetries();
        void SetNextID(ushort nextID);
        ushort GetNextID();
        void SetSourceID(uint sourceID);
        uint GetSourceID();        
    }

}
