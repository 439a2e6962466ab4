// Part of the device stand-in (see Program.cs): one device, its parameters and its upgrade image,
// kept in memory and seeded from a parameter file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using GalroMex.PLC.Packets;
using GalroMex.SDP.Packets;
using GalroMex.SDP.Packets.Base;

namespace DeviceStandIn
{
    /// <summary>
    /// Answers the general SDP commands: the parameter table (reset to defaults, set, get, info,
    /// name, count, save), device reset and stop, and the upgrade commands, which keep the image
    /// from the offset of its first write on (a Jupiter's power processor takes it at 0x80000000)
    /// and read it back at the offsets written; and the device's own
    /// commands, as its file gives them. An inverter hands the power-line frames of its tunnel
    /// command to its optimizers, which answer them as the unsolicited packet
    /// PROT_RESP_CONFTOOL_PLC_DATA: parameter get and set (kept across a reset) and volatile set
    /// (dropped by a reset) are the stand-in's own; other frames are answered by reply lines keyed
    /// by the power-line opcode, and "store N" keeps the frame's first uint.
    /// <para>
    /// The device file holds one parameter a line: index, type (UINT32, FLOAT, INT or STRING),
    /// value, name, default, min, max. A line "reply, command, reply code, ..." answers a command of
    /// the device's own with that reply code; after the code may come "store N", which keeps the
    /// request's next uint in parameter N ("store u8 N", "store u16 N", "store i16 N" or
    /// "store i32 N" keep a field of that type), and the reply's payload as typed values ("u8 1",
    /// "u16 2", "u32 3", "i16 -4", "i32 -5", "f32 6.5", "str text"); a value "@N" sends parameter
    /// N's value instead, so a command can report what another one stored. Several reply lines for
    /// one command answer it in turn, the first again after the last. A line "finish, N value, ..."
    /// gives the parameter values that a finished upgrade (command 0x22) sets, such as the version
    /// that the new image brings. Lines that start with '#' are comments.
    /// </para>
    /// </summary>
    public class StandInDevice
    {
        private const ushort CMD_PLC_TRANSMIT = 0x218;
        private const ushort PLC_CRC_SEED = 0x5A5A;
        private const uint ADDRESS_BROADCAST = 0xFFFFFFFF;
        private const ushort CMD_DEVICE_RESET = 0x30;
        private const ushort CMD_DEVICE_STOP = 0x31;
        private const short TYPE_FLOAT = 1;
        private const short TYPE_STRING = 3;
        private static readonly string[] TYPE_NAMES = { "UINT32", "FLOAT", "INT", "STRING" };

        /// <summary>
        /// One parameter; numbers are kept as their 32-bit pattern, as on the wire.
        /// </summary>
        private class Parameter
        {
            public short Type;
            public uint Value;
            public string Text;
            public string Name;
            public uint Default;
            public string DefaultText;
            public uint Min;
            public uint Max;
            public uint? BeforeVolatile;
        }

        /// <summary>
        /// The answer to one of the device's own commands.
        /// </summary>
        private class Reply
        {
            public ushort Code;
            public List<string[]> Stores = new List<string[]>();
            public List<string[]> Payload = new List<string[]>();
        }

        private uint _address;
        private Dictionary<ushort, Queue<Reply>> _replies = new Dictionary<ushort, Queue<Reply>>();
        private List<string[]> _finish = new List<string[]>();
        private SortedDictionary<ushort, Parameter> _parameters = new SortedDictionary<ushort, Parameter>();
        private MemoryStream _image = new MemoryStream();
        private uint _imageOffset = 0;
        private uint _powerLineCounter = 0;
        private List<StandInDevice> _optimizers = new List<StandInDevice>();

        public uint Address
        {
            get { return _address; }
        }

        /// <summary>
        /// The optimizers behind this inverter, reached through its power-line tunnel.
        /// </summary>
        public List<StandInDevice> Optimizers
        {
            get { return _optimizers; }
        }

        public StandInDevice(uint address, string parameterFile)
        {
            _address = address;
            foreach (string line in File.ReadAllLines(parameterFile))
            {
                if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#"))
                    continue;

                string[] fields = line.Split(',');
                if (fields[0].Trim() == "reply")
                {
                    ushort command = (ushort)Program.ParseUInt(fields[1]);
                    if (!_replies.ContainsKey(command))
                        _replies.Add(command, new Queue<Reply>());
                    _replies[command].Enqueue(ParseReply(fields));
                    continue;
                }
                if (fields[0].Trim() == "finish")
                {
                    for (int i = 1; i < fields.Length; i++)
                        _finish.Add(fields[i].Trim().Split(' '));
                    continue;
                }

                Parameter param = new Parameter();
                param.Type = (short)Array.IndexOf(TYPE_NAMES, fields[1].Trim());
                param.Name = fields[3].Trim();
                param.Default = ParseValue(param.Type, fields[4], out param.DefaultText);
                param.Value = ParseValue(param.Type, fields[2], out param.Text);
                param.Min = ParseValue(param.Type, fields[5], out _);
                param.Max = ParseValue(param.Type, fields[6], out _);
                _parameters.Add(ushort.Parse(fields[0].Trim()), param);
            }
        }

        private static Reply ParseReply(string[] fields)
        {
            Reply reply = new Reply();
            reply.Code = (ushort)Program.ParseUInt(fields[2]);
            for (int i = 3; i < fields.Length; i++)
            {
                string[] value = fields[i].Trim().Split(' ');
                if (value[0] == "store")
                    reply.Stores.Add(value.Length == 2 ? new string[] { "u32", value[1] } : new string[] { value[1], value[2] });
                else
                    reply.Payload.Add(fields[i].Trim().Split(new char[] { ' ' }, 2));
            }
            return reply;
        }

        /// <summary>
        /// Reads the request's next field of the type given ("u8", "u16", "i16", "u32" or "i32")
        /// as its 32-bit pattern.
        /// </summary>
        private static uint ReadValue(BinaryReader fields, string type)
        {
            switch (type)
            {
                case "u8": return fields.ReadByte();
                case "u16": return fields.ReadUInt16();
                case "i16": return unchecked((uint)fields.ReadInt16());
                default: return fields.ReadUInt32();
            }
        }

        /// <summary>
        /// Answers with the command's next reply line: keeps the fields it stores and returns its
        /// payload and reply code.
        /// </summary>
        private byte[] TakeReply(Queue<Reply> turns, BinaryReader fields, out ushort code)
        {
            Reply own = turns.Dequeue();
            turns.Enqueue(own);

            foreach (string[] store in own.Stores)
                _parameters[ushort.Parse(store[1])].Value = ReadValue(fields, store[0]);
            MemoryStream payload = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(payload);
            foreach (string[] value in own.Payload)
                WriteValue(writer, value[0], value[1]);
            writer.Flush();
            code = own.Code;
            return payload.ToArray();
        }

        /// <summary>
        /// Writes one typed payload value; "@N" writes parameter N's value in that type's width.
        /// </summary>
        private void WriteValue(BinaryWriter writer, string type, string text)
        {
            if (text.StartsWith("@"))
            {
                uint value = _parameters[ushort.Parse(text.Substring(1))].Value;
                switch (type)
                {
                    case "u8": writer.Write((byte)value); break;
                    case "u16": case "i16": writer.Write((ushort)value); break;
                    default: writer.Write(value); break;
                }
                return;
            }

            switch (type)
            {
                case "u8": writer.Write(byte.Parse(text, CultureInfo.InvariantCulture)); break;
                case "u16": writer.Write((ushort)Program.ParseUInt(text)); break;
                case "u32": writer.Write(Program.ParseUInt(text)); break;
                case "i16": writer.Write(short.Parse(text, CultureInfo.InvariantCulture)); break;
                case "i32": writer.Write(int.Parse(text, CultureInfo.InvariantCulture)); break;
                case "f32": writer.Write(float.Parse(text, CultureInfo.InvariantCulture)); break;
                case "str": writer.Write(System.Text.Encoding.ASCII.GetBytes(text + "\0")); break;
                default: throw new FormatException("unknown value " + type + " " + text);
            }
        }

        private static uint ParseValue(short type, string field, out string text)
        {
            text = field.Trim();
            switch (type)
            {
                case TYPE_FLOAT: return BitConverter.ToUInt32(BitConverter.GetBytes(float.Parse(text, CultureInfo.InvariantCulture)), 0);
                case TYPE_STRING: return 0;
                default: return unchecked((uint)long.Parse(text, CultureInfo.InvariantCulture));
            }
        }

        /// <summary>
        /// Appends the reply to the request into reply and returns the reply's opcode; a request
        /// that is not known, is cut short or names a parameter the device lacks gets a NACK.
        /// </summary>
        public ushort Answer(Packet request, Packet reply, List<Packet> pushed)
        {
            lock (this)
            {
                try
                {
                    if (request.OpCode == CMD_PLC_TRANSMIT)
                    {
                        byte[] frame = request.RetrieveBytes(request.RetrieveUInt16());
                        foreach (StandInDevice optimizer in _optimizers)
                        {
                            Packet answer = optimizer.AnswerPowerLine(frame, request.Source);
                            if (answer != null)
                                pushed.Add(answer);
                        }
                    }

                    Queue<Reply> turns;
                    if (!_replies.TryGetValue(request.OpCode, out turns))
                        return AnswerGeneral(request, reply);

                    ushort code;
                    reply.Append(TakeReply(turns, new BinaryReader(new MemoryStream(request.Data)), out code));
                    return code;
                }
                catch (Exception)
                {
                    return (ushort)ProtocolGeneralResponses.PROT_RESP_NACK;
                }
            }
        }

        /// <summary>
        /// Answers a power-line frame ([L][OP][DATA][CRC]) addressed to this optimizer, or to all;
        /// returns null for a frame with a wrong length or CRC, for another optimizer, or with no
        /// reply.
        /// </summary>
        public Packet AnswerPowerLine(byte[] frame, uint host)
        {
            lock (this)
            {
                ushort crc = PLC_CRC_SEED;
                for (int i = 1; i < frame.Length - 2; i++)
                    crc = GalroMex.Utils.Crc16.CalcByte(crc, frame[i]);
                if (frame.Length < 4 || frame[0] != frame.Length - 1 || BitConverter.ToUInt16(frame, frame.Length - 2) != crc)
                    return null;

                byte opCode = frame[1];
                BinaryReader data = new BinaryReader(new MemoryStream(frame, 2, frame.Length - 4));
                uint destination = ADDRESS_BROADCAST;
                switch ((PLCOpCodes)opCode)
                {
                    case PLCOpCodes.CMD_RESET:
                    case PLCOpCodes.CMD_FORCE_TELEM:
                        destination = BitConverter.ToUInt32(frame, 2);
                        break;
                    case PLCOpCodes.CMD_PAIRING_DATA:
                        break;
                    default:
                        data.ReadUInt32();
                        destination = data.ReadUInt32();
                        break;
                }
                if (destination != _address && destination != ADDRESS_BROADCAST)
                    return null;

                MemoryStream records = new MemoryStream();
                BinaryWriter writer = new BinaryWriter(records);
                byte code;
                switch ((PLCOpCodes)opCode)
                {
                    case PLCOpCodes.CMD_GET:
                        code = (byte)PLCOpCodes.RESP_GET;
                        while (data.BaseStream.Position + 2 <= data.BaseStream.Length)
                        {
                            Parameter param = _parameters[data.ReadUInt16()];
                            writer.Write(param.Value);
                            writer.Write(param.Type);
                        }
                        break;

                    case PLCOpCodes.CMD_SET:
                    case PLCOpCodes.CMD_SET_VOLATILE:
                        code = (byte)PLCOpCodes.RESP_SET;
                        while (data.BaseStream.Position + 6 <= data.BaseStream.Length)
                        {
                            Parameter param = _parameters[data.ReadUInt16()];
                            if (opCode == (byte)PLCOpCodes.CMD_SET)
                                param.BeforeVolatile = null;
                            else if (param.BeforeVolatile == null)
                                param.BeforeVolatile = param.Value;
                            param.Value = data.ReadUInt32();
                            writer.Write(param.Value);
                            writer.Write(param.Type);
                        }
                        break;

                    case PLCOpCodes.CMD_RESET:
                        foreach (Parameter param in _parameters.Values)
                        {
                            param.Value = param.BeforeVolatile ?? param.Value;
                            param.BeforeVolatile = null;
                        }
                        return null;

                    default:
                        Queue<Reply> turns;
                        if (!_replies.TryGetValue(opCode, out turns))
                            return null;
                        ushort replyCode;
                        writer.Write(TakeReply(turns, new BinaryReader(new MemoryStream(frame, 2, frame.Length - 4)), out replyCode));
                        code = (byte)replyCode;
                        break;
                }

                Packet answer = Packet.GetNewPacket(PacketVersion.V1, (uint)(10 + records.Length));
                answer.Source = _address;
                answer.Destination = host;
                answer.OpCode = (ushort)ProtocolConfigToolResponses.PROT_RESP_CONFTOOL_PLC_DATA;
                answer.Append((byte)0);
                answer.Append(code);
                answer.Append(++_powerLineCounter);
                answer.Append((uint)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds);
                answer.Append(records.ToArray());
                answer.FlushData();
                return answer;
            }
        }

        private ushort AnswerGeneral(Packet request, Packet reply)
        {
            const ushort ACK = (ushort)ProtocolGeneralResponses.PROT_RESP_ACK;
            switch (request.OpCode)
            {
                case (ushort)ProtocolParametersCommands.PROT_CMD_PARAMS_RESET:
                    foreach (Parameter param in _parameters.Values)
                    {
                        param.Value = param.Default;
                        param.Text = param.DefaultText;
                    }
                    return ACK;

                case (ushort)ProtocolParametersCommands.PROT_CMD_PARAMS_SET_SINGLE:
                    for (int offset = 0; offset + 6 <= request.Length; offset += 6)
                    {
                        Parameter param = _parameters[request.RetrieveUInt16()];
                        param.Value = request.RetrieveUInt32();
                        if (param.Type == TYPE_STRING)
                        {
                            param.Text = request.RetrieveString();
                            offset += param.Text.Length + 1;
                        }
                    }
                    return ACK;

                case (ushort)ProtocolParametersCommands.PROT_CMD_PARAMS_GET_SINGLE:
                    for (int offset = 0; offset + 2 <= request.Length; offset += 2)
                    {
                        Parameter param = _parameters[request.RetrieveUInt16()];
                        reply.Append(param.Value);
                        reply.Append(param.Type);
                        if (param.Type == TYPE_STRING)
                            reply.Append(param.Text);
                    }
                    return (ushort)ProtocolParametersResponses.PROT_RESP_PARAMS_SINGLE;

                case (ushort)ProtocolParametersCommands.PROT_CMD_PARAMS_GET_INFO:
                {
                    Parameter param = _parameters[request.RetrieveUInt16()];
                    reply.Append(param.Type);
                    reply.Append(param.Default);
                    reply.Append(param.Min);
                    reply.Append(param.Max);
                    return (ushort)ProtocolParametersResponses.PROT_RESP_PARAMS_INFO;
                }

                case (ushort)ProtocolParametersCommands.PROT_CMD_PARAMS_GET_NAME:
                    reply.Append(_parameters[request.RetrieveUInt16()].Name);
                    return (ushort)ProtocolParametersResponses.PROT_RESP_PARAMS_NAME;

                case (ushort)ProtocolParametersCommands.PROT_CMD_PARAMS_GET_NUM:
                    reply.Append((ushort)_parameters.Count);
                    return (ushort)ProtocolParametersResponses.PROT_RESP_PARAMS_NUM;

                case (ushort)ProtocolParametersCommands.PROT_CMD_PARAMS_SAVE:
                case CMD_DEVICE_RESET:
                case CMD_DEVICE_STOP:
                    return ACK;

                case (ushort)ProtocolUpgradeCommands.PROT_CMD_UPGRADE_START:
                    _image = new MemoryStream();
                    return ACK;

                case (ushort)ProtocolUpgradeCommands.PROT_CMD_UPGRADE_WRITE:
                {
                    uint offset = request.RetrieveUInt32();
                    if (_image.Length == 0)
                        _imageOffset = offset;
                    _image.Position = (long)offset - _imageOffset;
                    int size = (int)request.RetrieveUInt32();
                    _image.Write(request.RetrieveBytes(size), 0, size);
                    return ACK;
                }

                case (ushort)ProtocolUpgradeCommands.PROT_CMD_UPGRADE_FINISH:
                    foreach (string[] value in _finish)
                    {
                        Parameter param = _parameters[ushort.Parse(value[0])];
                        param.Value = ParseValue(param.Type, value[1], out param.Text);
                    }
                    return ACK;

                case (ushort)ProtocolUpgradeCommands.PROT_CMD_UPGRADE_READ_DATA:
                {
                    long offset = (long)request.RetrieveUInt32() - _imageOffset;
                    int size = request.RetrieveInt32();
                    byte[] data = new byte[size];
                    Array.Copy(_image.ToArray(), offset, data, 0, Math.Min(size, Math.Max(0, _image.Length - offset)));
                    reply.Append(data);
                    return (ushort)ProtocolUpgradeResponses.PROT_RESP_UPGRADE_DATA;
                }

                case (ushort)ProtocolUpgradeCommands.PROT_CMD_UPGRADE_READ_SIZE:
                    reply.Append((uint)_image.Length);
                    return (ushort)ProtocolUpgradeResponses.PROT_RESP_UPGRADE_SIZE;
            }
            throw new KeyNotFoundException("unknown command " + request.OpCode);
        }
    }
}
