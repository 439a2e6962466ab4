using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using ObneVia.Connections;
using GalroMex.SDP.Packets.Base;
using ObneVia;

namespace GalroMex.SDP
{
    /// <summary>
    /// Handles specific communication tasks and ensures thread-safe and serial/time-meaningful
    /// communication manager.
    /// </summary>
    public class CommManager
    {
        private const bool ADD_COPY_TO_QUEUE = true;
        private const bool ADD_REAL_TO_QUEUE = false;

        private const int GENERAL_COUNTER_LIMIT = 10000;

        /// <summary>
        /// How long CloseConnection waits for a woken thread to end before it aborts it.
        /// </summary>
        private const int THREAD_END_TIMEOUT = 1000;

        private const ushort OPCODE_ACK = 128;
        private const ushort OPCODE_NACK = 129;

        /// <summary>
        /// The reply opcode of a command that is answered with a plain acknowledgement (ACK).
        /// </summary>
        public const ushort CMD_FLAG_EXPECTS_RESPONSE = OPCODE_ACK;

        private const uint DESTINATION_LOCAL_BROADCAST = 0xFFFFFFFC;
        private const uint DESTINATION_BROADCAST = 0xFFFFFFFF;

        private Connection _connection;
        private ConnectionAccess _connectionAccess;

        private Thread _thCommRecieveListener;
        private List<ISECommNotifiable> _commNotifyListeners;
        private Thread _thCommNotify;

        private bool? _connectedRemotely = null;

        private bool _shouldCommRecieveListenerBeActive = false;
        private bool _shouldCommNotifyBeActive;
        private Semaphore _commNotifyGeneralListener;

        private Dictionary<Packet, CommDirectoryCard> _commDirectory;
        private List<Packet> _commDirectoryGeneral;

        public bool? ConnectedRemotely
        {
            get {
                bool? result = null;
                if (_connection != null)
                {
                    // Stays null until a connection object exists.
                    result = _connection.RemoteConnection;
                }
                return result;
            }
        }

        public bool IsConnected
        {
            get {
                return (_connection != null && _connection.IsConnected); 
            } 
        }


        /// <summary>
        /// constract an instance of the comm manager from connection parameters
        /// </summary>
        /// <para name="cp"></para>
        public CommManager(ConnectionParams cp)
        {
            // The connection type needs a constructor whose parameter types exactly match
            // cp.ParameterTypes. cp.Parameters are passed to it in the same order.
            System.Reflection.ConstructorInfo con = cp.ConnectionType.GetConstructor(cp.ParameterTypes);
            _connection = (Connection)con.Invoke(cp.Parameters);
            _commNotifyListeners = new List<ISECommNotifiable>(0);

            _commDirectory = new Dictionary<Packet, CommDirectoryCard>(0);
            _commDirectoryGeneral = new List<Packet>(0);

            _thCommRecieveListener = new Thread(CommReceiveListener);
            _thCommRecieveListener.Name = "Comm Receive Listener (Sync) Thread";
            _thCommRecieveListener.IsBackground = true;

            _thCommNotify = new Thread(CommNotifyGeneral);
            _thCommNotify.Name = "Comm Receive Listener (ASync) Thread";
            _thCommNotify.IsBackground = true;

            // The semaphore starts at zero and may count up to GENERAL_COUNTER_LIMIT, so up to
            // 10000 unmatched packets can be waiting for the notify thread. The receive listener
            // releases it once for each packet it appends to the general list. It has no name, so
            // each manager has its own.
            _commNotifyGeneralListener = new Semaphore(0, GENERAL_COUNTER_LIMIT);
        }

        /// <summary>
        /// start the connection with the target
        /// 
        /// initializes the connection and activates the listening thread and asyncronous listening thread.
        /// </summary>
        public bool StartConnection()
        {
            bool started = false;

            if (_connection != null)
            {
                _connection.OpenConnection();

                if (_connection.IsConnected)
                {
                    // ConnectionAccess is created only when OpenConnection left the connection
                    // connected. Send and the receive listener both go through it.
                    _connectionAccess = new ConnectionAccess(_connection);

                    _shouldCommRecieveListenerBeActive = true;
                    _thCommRecieveListener.Start();

                    _shouldCommNotifyBeActive = true;
                    _thCommNotify.Start();

                    started = true;
                }
            }

            return started;
        }

        /// <summary>
        /// close the comm manager nicely.
        /// 
        /// closes the connection nicely and shuts down the connection thread (after current Receive is finished)
        /// </summary>
        public void CloseConnection()
        {
            // Both flags are cleared before the threads are woken or aborted. Their loops then
            // exit rather than wait again.
            _shouldCommNotifyBeActive = false;
            _shouldCommRecieveListenerBeActive = false;

            // Setting every pending wake event releases callers blocked in SendReceive. Those
            // callers find no card afterwards and return null.
            ShutDownCommDirectory();

            _commNotifyGeneralListener.Release();

            // The woken notify thread ends by itself; it is aborted only when it does not end in
            // time, since aborting a thread that is ending can crash the Mono runtime.
            try
            {
                if (_thCommNotify.IsAlive && !_thCommNotify.Join(THREAD_END_TIMEOUT))
                    _thCommNotify.Abort();
            }
            catch (ThreadAbortException)
            {
            }
            _thCommNotify = null;

            if (_connection != null)
            {
                try
                {
                    _connection.CloseConnection();
                }
                catch (Exception)
                {
                }
                _connection = null;
            }

            // kill the recieve listener thread, if the closed connection has not ended its loop.
            if (_thCommRecieveListener != null && _thCommRecieveListener.IsAlive && !_thCommRecieveListener.Join(THREAD_END_TIMEOUT))
            {
                try
                {
                    _thCommRecieveListener.Abort();
                }
                catch (ThreadAbortException)
                {
                }
            }
            _thCommRecieveListener = null;

            if (_connectionAccess != null)
            {
                _connectionAccess = null;
            }
        }

        // Add lisener to comm thread's data
        /// <summary>
        /// Register an ISECommNotifiable client for incomeing packtets
        /// announcements
        /// </summary>
        /// <para name="listener">the ISECommNotifiable client</para>
        public void RegisterForCommListening(ISECommNotifiable listener)
        {
            if (listener == null) return;

            lock (_commNotifyListeners)
            {
                // The same listener can be added more than once and is then notified once per
                // registration.
                _commNotifyListeners.Add(listener);
            }
        }

        /// <summary>
        /// Remove the ISECommNotifiable client from the commNotification queue
        /// </summary>
        /// <para name="listener">the ObneViaNotifiable to remove</para>
        public void UnRegisterFromCommListening(ISECommNotifiable listener)
        {
            if (listener == null) return;

            lock (_commNotifyListeners)
            {
                // Removing a listener that was never registered does nothing.
                if (_commNotifyListeners.Contains(listener))
                {
                    _commNotifyListeners.Remove(listener);
                }
            }
        }

        public Packet SendReceive(Packet command, uint receiveTimeOut, bool isTransmitOnly)
        {
            ManualResetEvent commWakeEvent = new ManualResetEvent(false);

            // The card is registered before the packet is written. This way a reply arriving
            // quickly after the send already finds its card in the directory.
            RegisterCommandToComm(command, commWakeEvent, isTransmitOnly, receiveTimeOut);

            Packet ret = null;

            // Transmit-only sends register no card and return null without waiting.
            if (!isTransmitOnly)
            {
                try
                {
                    // wait for the incoming packet or timeout
                    commWakeEvent.WaitOne((int)receiveTimeOut);

                    // get the response from the Comm Directory (if was delivered)
                    CommDirectoryCard card = GetCommDirectoryCard(command);

                    // The card has no Response when the wait ended through a timeout or through
                    // ShutDownCommDirectory. In both cases the caller gets null.
                    ret = (card != null) ? card.Response : null;
                    if (ret != null)
                    {
                        // clean out comm manager registry
                        RemovePacketFromCommRegistry(command);
                    }
                }
                finally
                {
                    // clean out comm manager registry in case of time-out
                    RemovePacketFromCommRegistry(command);
                }
            }

            return ret;
        }

        // Comm notification listener
        private void CommNotifyGeneral()
        {
            while (_shouldCommNotifyBeActive)
            {
                // Blocks until an unmatched packet is queued or CloseConnection releases the
                // semaphore. After a release from CloseConnection, the loop re-checks the cleared
                // flag and ends.
                _commNotifyGeneralListener.WaitOne();
                try
                {
                    Packet packetResponse = GetNextResponseFromGeneralComm();

                    if (packetResponse != null)
                    {
                        // Listeners are called while the list is locked. A register or unregister
                        // call made from another thread waits until this round of notifications
                        // ends.
                        lock (_commNotifyListeners)
                        {
                            int count = _commNotifyListeners.Count;
                            for (int i = 0; i < count; i++)
                            {
                                ISECommNotifiable listener = _commNotifyListeners[i];
                                // Each listener gets its own copy of the packet, so changes one
                                // listener makes are not seen by the others or by the queued
                                // original.
                                Packet copyOfPacket = Packet.GetNewPacket(packetResponse);
                                listener.CommNotify(copyOfPacket);
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }
            } // while(_shouldCommNotifyBeActive)
        }


        // Comm directory registry methods for communication in mid/post command.
        private void RegisterCommandToComm(Packet command, ManualResetEvent commWakeEvent, bool isTransmitOnly, uint timeout)
        {
            if (!isTransmitOnly)
            {
                lock (_commDirectory)
                {
                    // Register
                    CommDirectoryCard card = new CommDirectoryCard();
                    card.WakeEvent = commWakeEvent;

                    // If an equal command is already pending, the new card is not added. The
                    // caller then waits on an event that the receive listener never sets, so it
                    // returns only after the timeout.
                    if (!_commDirectory.ContainsKey(command))
                    {
                        _commDirectory.Add(command, card);
                    }
                }
            }

            // Transmit
            Send(command, timeout);
        }

        private ManualResetEvent RegisterResponseToComm(Packet response)
        {
            // Sync the comm registry here
            ManualResetEvent commWakeEvent = null;

            lock (_commDirectory)
            {
                // Only the first registered command that matches takes the response. A response
                // matching several pending commands wakes only one of them.
                foreach (Packet command in _commDirectory.Keys)
                {
                    if (DoesResponseMatchCommand(response, command))
                    {
                        CommDirectoryCard card = _commDirectory[command];
                        card.Response = response;
                        commWakeEvent = card.WakeEvent;

                        break;
                    }
                }
            }

            // Add to general response list
            lock (_commDirectoryGeneral)
            {
                // Only responses that matched no pending command go to the general list. A packet
                // that answered a command never reaches the registered listeners.
                if (commWakeEvent == null) _commDirectoryGeneral.Add(response);
            }

            return commWakeEvent;
        }

        private Packet GetNextResponseFromGeneralComm()
        {
            Packet response = null;

            lock (_commDirectoryGeneral)
            {
                // The oldest queued response is taken first, so listeners see unmatched packets in
                // arrival order.
                if (_commDirectoryGeneral != null && _commDirectoryGeneral.Count > 0)
                {
                    response = _commDirectoryGeneral[0];
                    _commDirectoryGeneral.Remove(response);
                }
            }

            return response;
        }

        /// <summary>
        /// Get reponse to the original outgoing packet (if has arrived)
        /// </summary>
        /// <param name="command"></param>
        /// <returns></returns>
        private CommDirectoryCard GetCommDirectoryCard(Packet command)
        {
            CommDirectoryCard card = null;

            lock (_commDirectory)
            {
                if (command != null && _commDirectory != null && _commDirectory.ContainsKey(command))
                {
                    card = _commDirectory[command];
                }
            }

            return card;
        }

        private bool DoesResponseMatchCommand(Packet response, Packet command)
        {
            // A NACK with the same ID and a valid source matches any command, whatever its
            // ExpectedOpCode. This lets a rejected command wake its waiter instead of timing out.
            return ((command != null) && (command.ID == response.ID) &&
                (IsDestinationValid(response, command)) &&
                (command.ExpectedOpCode == response.OpCode || response.OpCode == OPCODE_NACK));
        }

        private bool IsDestinationValid(Packet response, Packet command)
        {
            bool isDestValid;
            // For the local-broadcast and broadcast destinations, a reply from any source is
            // accepted. For every other destination, the reply's source must equal the command's
            // destination.
            if (!(command.Destination.Equals(DESTINATION_LOCAL_BROADCAST) ||
                  command.Destination.Equals(DESTINATION_BROADCAST)))
            {
                isDestValid = (command.Destination == response.Source);
            }
            else
            {
                isDestValid = true;  // Always assume broadcast is ok.
            }
            return isDestValid;
        }

        private bool IsOpCodeValid(Packet response, Packet command)
        {
            return (command.ExpectedOpCode == response.OpCode) || (command.ExpectedOpCode == OPCODE_ACK);
        }

        // Comm directory cleanup methods
        private void RemovePacketFromCommRegistry(Packet command)
        {
            lock (_commDirectory)
            {
                if (_commDirectory.ContainsKey(command))
                {
                    _commDirectory.Remove(command);
                }
            }
        }

        /// <summary>
        /// Each event is set inside its own try block, so a failure on one card does not stop the
        /// others from being released.
        /// </summary>
        private void ShutDownCommDirectory()
        {
            lock (_commDirectory)
            {
                foreach (CommDirectoryCard card in _commDirectory.Values)
                {
                    ManualResetEvent evt = card.WakeEvent;

                    try
                    {
                        if (evt != null) evt.Set();
                    }
                    catch (Exception)
                    {
                    }
                }
                _commDirectory.Clear();
            }
        }

        /// <summary>
        /// sends the packet.
        /// </summary>
        /// <para name="packet"></para>
        /// <para name="timeout"></para>
        private void Send(Packet packet, uint timeout)
        {
            if (packet == null) return;

            // send the actual packet
            _connectionAccess.Write(packet.GetTransmition(), (int)timeout);
        }

        private void CommReceiveListener()
        {
            // A single parse buffer of 512 is reused for every incoming packet, one byte at a
            // time.
            Packet recievingPacket = Packet.GetNewPacket(PacketVersion.B, Packet.LENGTH_DATA_BUFFER_DEFAULT);

            while (_shouldCommRecieveListenerBeActive)
            {
                try
                {
                    // wait for an incoming data
                    byte b = _connectionAccess.ReadByte(-1);

                    // building-up the recieved packet.  If Packet.Parse resutns false, then the packet was not fully received yet
                    if (!recievingPacket.Parse(b))
                    {
                        continue;
                    }

                    // if we get to this point (the incoming packet is fully received)
                    Packet response = Packet.GetNewPacket(recievingPacket);

                    recievingPacket.Reset();

                    // Match back to the command and return to caller if registered for it
                    ManualResetEvent commWakeEvent = RegisterResponseToComm(response);

                    // A null event means no caller was waiting for this packet. It was already
                    // appended to the general list, so only the notify thread needs waking.
                    if (commWakeEvent != null)
                    {
                        // someone was waiting for a response, signal it
                        commWakeEvent.Set();
                    }
                    else
                    {
                        // no one waiting for the response, notify the subscribed clients
                        _commNotifyGeneralListener.Release();
                    }
                }
                catch (Exception)
                {
                    // The read waits without limit, so an error means the link dropped or failed;
                    // reading again would fail again without end.
                    break;
                }

            } // while(_shouldCommRecieveListenerBeActive)
        }
    }
}
