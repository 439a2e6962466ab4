/*
 * Checks SEMercury optimizers reached over the power line through an SEVenus inverter; the
 * fixture's specs place both optimizers at the inverter's address. Commands to an optimizer go out
 * through its owner's Command_PLC_Transmit. Listener collects the packets the CommManager
 * notifies, and Tunnel wraps the inverter so that each frame handed to it is recorded before being
 * passed on. The tests cover parameters, the frame layout of set, volatile set and reset, pairing
 * and telemetry, and PLCManager filtering replies by optimizer. The last test checks a frame's
 * length and CRC.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalroMex.PLC;
using GalroMex.PLC.Packets;
using GalroMex.SDP;
using GalroMex.SDP.Packets.Base;
using GalroMex.Utils;
using SelvaVio.Devices;
using SelvaVio.Records.Parameter;
using Xunit;

namespace Tests
{
    public class SEMercuryTests : DeviceTests, IClassFixture<SEMercuryTests.Optimizers>
    {
        public const uint INVERTER = 0x30;
        public const uint OPTIMIZER = 0x1001;
        public const uint OTHER_OPTIMIZER = 0x1002;

        public class Optimizers : StandIn
        {
            public Optimizers() : base("0x30=venus.txt", "0x1001@0x30=mercury.txt", "0x1002@0x30=mercury.txt") { }
        }

        private class Listener : ISECommNotifiable
        {
            public readonly List<Packet> Packets = new List<Packet>();
            /// <summary>
            /// Packets is locked on add and again where the test reads it, so notifications from
            /// another thread cannot change it during a read.
            /// </summary>
            public void CommNotify(Packet response) { lock (Packets) Packets.Add(response); }
        }

        /// <summary>
        /// The inverter's power-line tunnel, keeping each frame that goes through it.
        /// </summary>
        private class Tunnel : ISEPLCCommandable
        {
            public readonly List<byte[]> Frames = new List<byte[]>();
            private readonly SEVenus _inverter;

            public Tunnel(SEVenus inverter) { _inverter = inverter; }
            public uint GetAddress() { return _inverter.GetAddress(); }
            public CommManager GetCommManager() { return _inverter.GetCommManager(); }

            public void Command_PLC_Transmit(byte[] dataToSend, bool isTransmitOnly)
            {
                // The frame is recorded before it is sent, so a send that throws still leaves it
                // in Frames.
                Frames.Add(dataToSend);
                _inverter.Command_PLC_Transmit(dataToSend, isTransmitOnly);
            }
        }

        private readonly SEVenus _inverter;
        private readonly SEMercury _mercury;

        public SEMercuryTests(Optimizers standIn) : base(standIn)
        {
            _inverter = new SEVenus(INVERTER, _commManager, null, null, null);
            // The inverter is passed as the owner through which this optimizer's commands travel.
            _mercury = new SEMercury(OPTIMIZER, _commManager, _inverter, null, null);
        }

        [Fact]
        public void MercuryBehindAnInverterGetsAndSetsParameters()
        {
            Assert.Equal(7u, _mercury.DeviceSWVersion.Major);
            Assert.Equal(3u, _mercury.Command_Params_Get(MercuryParams.MODEL_TYPE).ValueUInt32);

            _mercury.Command_Params_Set(new SEParam((ushort)MercuryParams.MIN_VO, 6.25f));
            SEParam minVo = _mercury.Command_Params_Get(MercuryParams.MIN_VO);
            Assert.Equal((ushort)MercuryParams.MIN_VO, minVo.Index);
            Assert.Equal(6.25f, minVo.ValueFloat);
            SEParam[] several = _mercury.Command_Params_Get(new[] { MercuryParams.MIN_VO, MercuryParams.ID });
            Assert.Equal(new[] { (ushort)MercuryParams.MIN_VO, (ushort)MercuryParams.ID }, several.Select(param => param.Index));
            Assert.Equal(6.25f, several[0].ValueFloat);
            Assert.Equal(4097u, several[1].ValueUInt32);

            _mercury.Command_Params_Set(new[] { new SEParam((ushort)MercuryParams.MIN_VO, 7.5f) });
            Assert.Equal(7.5f, _mercury.Command_Params_Get(MercuryParams.MIN_VO).ValueFloat);
        }

        [Fact]
        public void AVolatileSetASetAndAResetGoOutAsTheirOwnFrames()
        {
            Tunnel tunnel = new Tunnel(_inverter);
            // This instance has the Tunnel as owner, so each frame it sends is recorded in order.
            SEMercury mercury = new SEMercury(OPTIMIZER, _commManager, tunnel, null, _mercury.DeviceSWVersion);
            mercury.Command_Mercury_Params_Set_Volatile(new SEParam((ushort)MercuryParams.MAX_VI, 70.0f));
            mercury.Command_Params_Set(new SEParam((ushort)MercuryParams.MAX_VI, 65.0f));
            mercury.Command_Device_Reset();
            // one made with no owner, given it later, resets through it
            SEMercury ownerLater = new SEMercury(OPTIMIZER, _commManager, null, null, null);
            ownerLater.PLCCommandableOwner = tunnel;
            // This reset goes through the Tunnel assigned after construction and gives the fourth
            // frame.
            ownerLater.Command_Device_Reset();

            // [L][OP][source][destination][index][value][CRC]; a reset: [L][OP][destination][CRC]
            Assert.Equal(new[] { (byte)PLCOpCodes.CMD_SET_VOLATILE, (byte)PLCOpCodes.CMD_SET, (byte)PLCOpCodes.CMD_RESET, (byte)PLCOpCodes.CMD_RESET }, tunnel.Frames.Select(frame => frame[1]));
            // With one byte each for L and OP, the 4-byte source sits at offset 2 and the
            // destination at 6, the 2-byte index at 10 and the value at 12. A reset has no source,
            // so its destination is at 2.
            Assert.Equal(OPTIMIZER, BitConverter.ToUInt32(tunnel.Frames[0], 6));
            Assert.Equal(35, BitConverter.ToUInt16(tunnel.Frames[0], 10));
            Assert.Equal(70.0f, BitConverter.ToSingle(tunnel.Frames[0], 12));
            Assert.Equal(65.0f, BitConverter.ToSingle(tunnel.Frames[1], 12));
            Assert.Equal(OPTIMIZER, BitConverter.ToUInt32(tunnel.Frames[2], 2));
            Assert.Equal(OPTIMIZER, BitConverter.ToUInt32(tunnel.Frames[3], 2));
        }

        [Fact]
        public void MercuryPairsForcesTelemetryAndTakesTheBroadcastInterval()
        {
            Listener listener = new Listener();
            _commManager.RegisterForCommListening(listener);

            _mercury.Command_Mercury_PLC_Pairing_Start(INVERTER, 3);
            // Once pairing with INVERTER starts, PAIRED_ID reads back that address.
            Assert.Equal(INVERTER, _mercury.Command_Params_Get(MercuryParams.PAIRED_ID).ValueUInt32);
            _mercury.Command_Mercury_PLC_Pairing_Data(INVERTER);

            _mercury.Command_Mercury_PLC_Force_Telemetry();
            // Telemetry arrives through the listener rather than as a return value, so the test
            // polls with WaitFor for a packet from OPTIMIZER whose second data byte is 0x23.
            Assert.True(BellaZaTests.WaitFor(() => { lock (listener.Packets) return listener.Packets.Any(p => p.Source == OPTIMIZER && p.Data[1] == 0x23); }));

            // The static call goes out once through the inverter. An optimizer object created only
            // afterwards still reads 120, so the value is held by the device, not by an object.
            SEMercury.Command_Mercury_PLC_Set_Telem_Speed(120, _inverter, 1);
            SEMercury other = new SEMercury(OTHER_OPTIMIZER, _commManager, _inverter, null, null);
            Assert.Equal(120u, _mercury.Command_Params_Get(MercuryParams.TELEM_AVG_TIME_SEC).ValueUInt32);
            Assert.Equal(120u, other.Command_Params_Get(MercuryParams.TELEM_AVG_TIME_SEC).ValueUInt32);
        }

        [Fact]
        public void AReplyFromAnotherOptimizerIsNotTaken()
        {
            // The packet is addressed to OTHER_OPTIMIZER, so only a manager bound to that address
            // should accept its reply.
            PLCPacketParamGet toOther = new PLCPacketParamGet(20, new List<ushort> { (ushort)MercuryParams.MODEL_TYPE }, 0xFFFFFFFD, OTHER_OPTIMIZER);
            PLCManager mine = new PLCManager(_inverter, OPTIMIZER);
            PLCManager others = new PLCManager(_inverter, OTHER_OPTIMIZER);
            mine.StartConnection();
            others.StartConnection();
            // The manager for OPTIMIZER must ignore the other optimizer's reply and return null
            // after 1000 ms.
            Assert.Null(mine.SendReceive(toOther, 1000, false));
            byte[] reply = others.SendReceive(toOther, 10000, false);
            Assert.Equal(new byte[] { 16, 1 }, reply.Take(2));
            // The bytes from offset 10 on start with 3, the same MODEL_TYPE value the first test
            // reads.
            Assert.Equal(new byte[] { 3, 0, 0, 0, 0, 0 }, reply.Skip(10));
            mine.CloseConnection();
            others.CloseConnection();
        }

        [Fact]
        public void PowerLineFrameCarriesItsLengthAndCrc()
        {
            byte[] frame = new PLCPacketReset(20, 0x01020304).GetTransmition();
            // The expected CRC is computed here with Crc16.CalcByte, starting from 0x5A5A, over
            // the op code and address bytes; the length byte is left out.
            ushort crc = 0x5A5A;
            foreach (byte b in new byte[] { 0x02, 0x04, 0x03, 0x02, 0x01 })
                crc = Crc16.CalcByte(crc, b);
            // 7 counts the bytes after the length byte: the op code, 4 address bytes in
            // little-endian order, and 2 CRC bytes, low byte first.
            Assert.Equal(new byte[] { 7, 0x02, 0x04, 0x03, 0x02, 0x01, (byte)crc, (byte)(crc >> 8) }, frame);
        }
    }
}
