/*
 * Checks, with xUnit, how the record classes read a binary buffer, how the device version infos
 * compare, how SEParam converts values, and which fields the status records' Equals compares. The
 * telemetry test writes ten records back to back with a little-endian helper, then parses them in
 * order. Each ParseRecord starts at the offset the previous one returned, so one wrong record size
 * shifts every later assertion. The other tests build their objects in memory and share no state.
 */
using System.IO;
using SelvaVio.Records.Jupiter;
using SelvaVio.Records.Parameter;
using SelvaVio.Records.Status;
using SelvaVio.Records.Telemetry;
using SelvaVio.Upgrade.DeviceVersions.Info;
using Xunit;

namespace Tests
{
    public class SelvaVioTests
    {
        /// <summary>
        /// Writes the values little-endian, as the records read them: uint, ushort or float.
        /// </summary>
        private static void Write(BinaryWriter writer, params object[] values)
        {
            // The order of the checks matters: any value that is neither a boxed uint nor a boxed
            // ushort is unboxed as float. An int or double literal passed here therefore throws
            // InvalidCastException, which is why the layouts below spell every value with a u,
            // (ushort) or f.
            foreach (object value in values)
            {
                if (value is uint) writer.Write((uint)value);
                else if (value is ushort) writer.Write((ushort)value);
                else writer.Write((float)value);
            }
        }

        [Fact]
        public void TelemetryRecordsParsedOneAfterAnother()
        {
            MemoryStream stream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(stream);
            // These two leading bytes are skipped by starting the first parse at offset 2, so the
            // test also shows that ParseRecord honours its offset instead of reading from zero.
            writer.Write((ushort)0xFFFF);
            // Each Write call lays out one record, with its values counting up from their own base
            // so that each asserted value names a field's position. A uint or float takes 4 bytes
            // and a ushort takes 2, so this panel record is 8 * 4 = 32 bytes.
            Write(writer, 1u, 2u, 3u, 4f, 5f, 6f, 7f, 8f);
            Write(writer, 11u, 12u, 13u, 14f, 15f, 16f, 17f, 18f);
            Write(writer, 21u, 22u, 23f, 24f, 25f, 26f, 27f, 28f);
            // The 1-phase inverter record is 2 uints and 10 floats, 48 bytes.
            Write(writer, 31u, 32u, 33f, 34f, 35f, 36f, 37f, 38f, 39f, 40f, 41f, 42f);
            // The 3-phase inverter record is 18 four-byte fields, 72 bytes.
            Write(writer, 51u, 52u, 53f, 54f, 55f, 56f, 57f, 58f, 59f, 60f, 61f, 62f, 63f, 64f, 65f, 66f, 67f, 68f);
            // This combi record is 3 uints, 4 ushorts and 9 floats: 12 + 8 + 36 = 56 bytes, the
            // same size as the unified combi written below.
            Write(writer, 71u, 72u, 73u, (ushort)74, (ushort)75, (ushort)76, (ushort)77, 78f, 79f, 80f, 81f, 82f, 83f, 84f, 85f, 86f);
            // This combi string record is 3 uints, 6 ushorts and 8 floats, also 56 bytes.
            Write(writer, 91u, 92u, 93u, (ushort)94, (ushort)95, (ushort)96, (ushort)97, (ushort)98, (ushort)99, 100f, 101f, 102f, 103f, 104f, 105f, 106f, 107f);
            Write(writer, 111u, 112u, 113u, (ushort)114, (ushort)115, (ushort)116, (ushort)117, 118f, 119f, 120f, 121f, 122f, 123f, 124f, 125f, 126f);
            Write(writer, 131u, 132u, 133u, (ushort)134, (ushort)135, (ushort)136, (ushort)137, (ushort)138, (ushort)139, 140f, 141f, 142f, 143f, 144f, 145f, 146f, 147f);
            Write(writer, 151u, 152f, 153f, 154f, 155f, 156f);
            byte[] data = stream.ToArray();

            DalvoLinPanel panel = new DalvoLinPanel();
            // ParseRecord returns the offset just past the record it read: 2 + 32 = 34, and that
            // value becomes the next record's start.
            long position = panel.ParseRecord(ref data, 2);
            Assert.Equal(34, position);
            Assert.Equal(1u, panel.ReceiverId);
            Assert.Equal(3u, panel.Seconds);
            Assert.Equal(8f, panel.Temperature);

            DalvoLinString str = new DalvoLinString();
            position = str.ParseRecord(ref data, position);
            Assert.Equal(66, position);
            Assert.Equal(12u, str.DstId);
            Assert.Equal(18f, str.Temperature);

            DalvoLinCluster cluster = new DalvoLinCluster();
            position = cluster.ParseRecord(ref data, position);
            Assert.Equal(98, position);
            // In the cluster record Seconds is the second uint (22), while in the panel it is the
            // third, so each class reads its own layout.
            Assert.Equal(22u, cluster.Seconds);
            Assert.Equal(27f, cluster.AccIIn);

            DalvoLinInverter1Phase inverter1 = new DalvoLinInverter1Phase();
            position = inverter1.ParseRecord(ref data, position);
            Assert.Equal(146, position);
            Assert.Equal(31u, inverter1.Seconds);
            Assert.Equal(38f, inverter1.FreqAC);
            Assert.Equal(42f, inverter1.CurrentDC);

            DalvoLinInverter3Phase inverter3 = new DalvoLinInverter3Phase();
            position = inverter3.ParseRecord(ref data, position);
            Assert.Equal(218, position);
            Assert.Equal(RecordType.INVERTER_3PHASE, inverter3.Type);
            Assert.Equal(52u, inverter3.SecondsDelta);
            Assert.Equal(58f, inverter3.VoltageAC3);
            Assert.Equal(68f, inverter3.CurrentDC);

            DalvoLinCombi combi = new DalvoLinCombi();
            position = combi.ParseRecord(ref data, position);
            Assert.Equal(274, position);
            Assert.Equal(73u, combi.InitiatorID);
            // Status and ActiveStrings are the second and fourth ushorts, the 2-byte fields that
            // follow the three uints.
            Assert.Equal(75, combi.Status);
            Assert.Equal(77, combi.ActiveStrings);
            Assert.Equal(78f, combi.InverterVoltage);
            Assert.Equal(86f, combi.Energy);

            DalvoLinCombiString combiString = new DalvoLinCombiString();
            position = combiString.ParseRecord(ref data, position);
            Assert.Equal(330, position);
            // 98 is the fifth of the six ushorts in this record.
            Assert.Equal(98, combiString.StringIndexGemini);
            Assert.Equal(100f, combiString.ErrorMeasurement);
            Assert.Equal(107f, combiString.Energy);

            DalvoLinUnifiedCombi unifiedCombi = new DalvoLinUnifiedCombi();
            position = unifiedCombi.ParseRecord(ref data, position);
            Assert.Equal(386, position);
            Assert.Equal(115, unifiedCombi.Status);
            Assert.Equal(118f, unifiedCombi.InverterVoltage);
            Assert.Equal(126f, unifiedCombi.Energy);

            DalvoLinUnifiedCombiString unifiedCombiString = new DalvoLinUnifiedCombiString();
            position = unifiedCombiString.ParseRecord(ref data, position);
            Assert.Equal(442, position);
            Assert.Equal(139, unifiedCombiString.SwitchesStatus);
            Assert.Equal(140f, unifiedCombiString.ErrorMeasurement);
            Assert.Equal(147f, unifiedCombiString.Energy);

            DalvoLinLog log = new DalvoLinLog();
            position = log.ParseRecord(ref data, position);
            // The log record is 1 uint and 5 floats, 24 bytes. That gives 442 + 24 = 466, the
            // whole buffer, so nothing is left unread.
            Assert.Equal(data.Length, position);
            Assert.Equal(151u, log.ErrorCode);
            Assert.Equal(156f, log.Param4);
        }

        [Fact]
        public void VersionsCompareAsTheCompatibilityCheckNeeds()
        {
            VenusVersionInfo venus = new VenusVersionInfo { MajorVersion = 2, MinorVersion = 5, Checksum = 77, BuildVersion = 1 };
            // BuildVersion differs here (1 against the default 0), yet Equals still holds, so the
            // build number is not compared. The checksum and the minor version are.
            Assert.True(venus.Equals(new VenusVersionInfo { MajorVersion = 2, MinorVersion = 5, Checksum = 77 }));
            Assert.False(venus.Equals(new VenusVersionInfo { MajorVersion = 2, MinorVersion = 5, Checksum = 78 }));
            Assert.False(venus.Equals(new VenusVersionInfo { MajorVersion = 2, MinorVersion = 6, Checksum = 77 }));

            JupiterVersionInfo jupiter = new JupiterVersionInfo { MajorVersion = 1, MinorVersion = 2, Checksum = 5 };
            // For Jupiter the checksum is ignored (5 against 6), while a different major version
            // breaks equality.
            Assert.True(jupiter.Equals(new JupiterVersionInfo { MajorVersion = 1, MinorVersion = 2, Checksum = 6 }));
            Assert.False(jupiter.Equals(new JupiterVersionInfo { MajorVersion = 2, MinorVersion = 2, Checksum = 5 }));
        }

        [Fact]
        public void SEParamValueConversions()
        {
            SEParam uintParam = new SEParam(1, 25u);
            // The expected values fit the rule value divided by the first rate, times the second,
            // plus the third: 25 / 10 * 2 + 1 = 6.
            uintParam.SetConvertionRate(10f, 2f, 1f);
            Assert.Equal(6.0, uintParam.ValueConverted);
            Assert.Equal("6", uintParam.GetParamAsString(true));
            // The inverse gives (7.9 - 1) / 2 * 10 = 34.5, which is stored as 34. Reading it back
            // gives 34 / 10 * 2 + 1 = 7.8, so the round trip loses the fraction.
            uintParam.SetValueConverted(7.9);
            Assert.Equal(34u, uintParam.ValueUInt32);
            Assert.Equal(7.8, uintParam.ValueConverted);

            SEParam floatParam = new SEParam(2, 1.5f);
            // ValueUInt32 of a float parameter exposes the raw IEEE 754 single-precision bits of
            // 1.5.
            Assert.Equal(0x3FC00000u, floatParam.ValueUInt32);
            floatParam.SetConvertionRate(3f, 1f, 0f);
            // The float case uses the same rule: 1.5 / 3 * 1 + 0 = 0.5.
            Assert.Equal(0.5, floatParam.ValueConverted);
            floatParam.ValueFloat = -1.5f;
            Assert.Equal(-0.5, floatParam.ValueConverted);

            // The string is parsed as the given type, and typeof(int) sets ParameterType to INT.
            SEParam intParam = new SEParam(3, "-7", typeof(int));
            Assert.Equal((short)ParamType.INT, intParam.ParameterType);
            Assert.Equal(-7, intParam.ValueInt32);
            // The unsigned view of -7 is its two's complement bit pattern.
            Assert.Equal(0xFFFFFFF9u, intParam.ValueUInt32);
            // Copy keeps both the value and the parameter type.
            SEParam copy = intParam.Copy();
            Assert.Equal(-7, copy.ValueInt32);
            Assert.Equal(intParam.ParameterType, copy.ParameterType);
            intParam.SetConvertionRate(1f, 2f, 3f);
            // -7 / 1 * 2 + 3 = -11.
            Assert.Equal(-11.0, intParam.ValueConverted);
            intParam.SetValueConverted(-1.0);
            // The inverse gives (-1 - 3) / 2 * 1 = -2.
            Assert.Equal(-2, intParam.ValueInt32);

            SEParam stringParam = new SEParam(4, "text");
            stringParam.SetConvertionRate(10f, 2f, 1f);
            // A text parameter has no numeric value, so its converted value is 0 and
            // GetParamAsString returns the text unchanged.
            Assert.Equal(0.0, stringParam.ValueConverted);
            Assert.Equal("text", stringParam.GetParamAsString(true));
            // A type with no ParamType of its own, such as double, maps to COUNT.
            Assert.Equal(ParamType.COUNT, SEParam.GetParamTypeByType(typeof(double)));
        }

        [Fact]
        public void SystemStatusEqualsDetectsChanges()
        {
            DalvoLinSystemStatus status = new DalvoLinSystemStatus { Vin = 350f, Power = 900f, InvState = EInvProcessState.INVPROCESS_OPERATION_STATE };
            DalvoLinSystemStatus same = new DalvoLinSystemStatus { Vin = 350f, Power = 900f, InvState = EInvProcessState.INVPROCESS_OPERATION_STATE, Timer = 99 };
            DalvoLinSystemStatus changed = new DalvoLinSystemStatus { Vin = 351f, Power = 900f, InvState = EInvProcessState.INVPROCESS_OPERATION_STATE };
            // The two differ only in Timer (99 against 0) and still compare equal, so Timer is not
            // part of the comparison; Vin is.
            Assert.True(status.Equals(same));
            Assert.False(status.Equals(changed));
            // A null argument gives false rather than an exception.
            Assert.False(status.Equals((DalvoLinSystemStatus)null));

            // Two records built apart, with the same phase readings, are equal; a record
            // without its phase readings is not.
            DalvoLinSystemStatusJupiter jupiter = new DalvoLinSystemStatusJupiter { Vin = 700f, Vout = new SEPhaseData { Phase_1 = 230f, Phase_2 = 231f, Phase_3 = 232f }, Power = new SEPhaseData { Phase_1 = 3300f }, Freq = new SEPhaseData { Phase_1 = 50f } };
            DalvoLinSystemStatusJupiter jupiterSame = new DalvoLinSystemStatusJupiter { Vin = 700f, Vout = new SEPhaseData { Phase_1 = 230f, Phase_2 = 231f, Phase_3 = 232f }, Power = new SEPhaseData { Phase_1 = 3300f }, Freq = new SEPhaseData { Phase_1 = 50f } };
            Assert.True(jupiter.Equals(jupiterSame));
            // Equals reads the phase values when it is called, so changing one phase after
            // construction is noticed.
            jupiterSame.Vout.Phase_3 = 233f;
            Assert.False(jupiter.Equals(jupiterSame));
            jupiterSame.Vout = null;
            Assert.False(jupiter.Equals(jupiterSame));
            // An empty SEPhaseData compared with null is also false.
            Assert.False(new SEPhaseData().Equals(null));
        }
    }
}
