using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

using GalroMex.PLC.Packets.Base;
using GalroMex.SDP;
using GalroMex.SDP.Packets;
using GalroMex.SDP.Packets.Base;

namespace GalroMex.PLC
{
  /// <summary>
  /// Exchanges power-line (PLC) frames with one device, or with all (address uint.MaxValue),
  /// through an owner that tunnels them (ISEPLCCommandable.Command_PLC_Transmit).
  /// <para>
  /// The devices' replies come back on the owner's CommManager as unsolicited SDP packets
  /// PROT_RESP_CONFTOOL_PLC_DATA from the replying device's address, whose data is a reserved
  /// byte, the reply code (ProtocolPLCResponses or PLCOpCodes), a four-byte CTR and a four-byte
  /// timestamp, then the reply's records. A reply is taken by the pending frame whose
  /// ExpectedResponse is its code.
  /// </para>
  /// </summary>
  public class PLCManager : ISECommNotifiable
  {
    private const uint ADDRESS_BROADCAST = uint.MaxValue;

    private ISEPLCCommandable _owner;
    private uint _address;
    private Dictionary<PLCPacket, PLCDirectoryCard> _directory = new Dictionary<PLCPacket, PLCDirectoryCard>();

    public PLCManager(ISEPLCCommandable owner, uint address)
    {
      _owner = owner;
      _address = address;
    }

    /// <summary>
    /// Starts taking the replies that arrive on the owner's CommManager.
    /// </summary>
    public bool StartConnection()
    {
      _owner.GetCommManager().RegisterForCommListening(this);
      return true;
    }

    public void CloseConnection()
    {
      _owner.GetCommManager().UnRegisterFromCommListening(this);
    }

    /// <summary>
    /// Sends a frame and waits for its reply. Returns the reply as a length byte (counting from
    /// the start), a count of records, the CTR, the timestamp and the records (a four-byte value
    /// and a two-byte type each); null when the frame is transmit-only or no reply came in time.
    /// </summary>
    public byte[] SendReceive(PLCPacket packet, uint timeout, bool isTransmitOnly)
    {
      PLCDirectoryCard card = new PLCDirectoryCard();
      card.WakeEvent = new ManualResetEvent(false);

      if (!isTransmitOnly)
      {
        lock (_directory)
        {
          _directory[packet] = card;
        }
      }

      try
      {
        _owner.Command_PLC_Transmit(packet.GetTransmition(), isTransmitOnly);
        if (isTransmitOnly)
          return null;

        card.WakeEvent.WaitOne((int)timeout);
        return card.Response;
      }
      finally
      {
        lock (_directory)
        {
          _directory.Remove(packet);
        }
      }
    }

    public void CommNotify(Packet response)
    {
      if (response.OpCode != (ushort)ProtocolConfigToolResponses.PROT_RESP_CONFTOOL_PLC_DATA || response.Length < 10)
        return;
      if (_address != ADDRESS_BROADCAST && response.Source != _address)
        return;

      byte[] data = response.RetrieveBytes(response.Length);
      byte code = data[1];
      int records = response.Length - 10;

      lock (_directory)
      {
        foreach (KeyValuePair<PLCPacket, PLCDirectoryCard> pending in _directory)
        {
          if (pending.Key.ExpectedResponse == code && pending.Value.Response == null)
          {
            MemoryStream reply = new MemoryStream();
            reply.WriteByte((byte)(10 + records));
            reply.WriteByte((byte)(records / 6));
            reply.Write(data, 2, 8 + records);
            pending.Value.Response = reply.ToArray();
            pending.Value.WakeEvent.Set();
            break;
          }
        }
      }
    }
  }
}
