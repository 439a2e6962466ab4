/*
 * Creates a connection object by reflection from ConnectionParams, opens it, and exchanges AT
 * command text over it, returning the reply as lines. The calls must come in order: construct,
 * then StartConnection, which creates the ConnectionAccess that every read and write goes through,
 * then SendReceive as often as needed, then CloseConnection. SendReceive writes the command, then
 * reads byte by byte into lines. It drops the echo of the command and stops at the expected end
 * line, on a read timeout or on any read error. Any error outside the read loop leaves the caller
 * with the lines gathered so far, or null if none were started.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Reflection;
using System.Diagnostics;
using System.Threading;

using ObneVia;
using ObneVia.Connections;

using GalroMex.AT.Base;

namespace GalroMex.AT
{
  public class ATManager
  {
    #region Constants

    /// <summary>
    /// Milliseconds, used for both the write and each single-byte read when the caller gives no
    /// timeout.
    /// </summary>
    private const int DEFAULT_TIMEOUT = 1000;

    #endregion

    #region Members

    private Connection _connection;
    private ConnectionAccess _connectionAccess;

    #endregion

    #region Properties

    public bool IsConnected
    {
      get { return (_connection != null && _connection.IsConnected); }
    }

    #endregion

    #region Ctors

    public ATManager(ConnectionParams cp)
    {
      // The constructor is chosen by the exact ParameterTypes signature and invoked with
      // Parameters in the same order.
      ConstructorInfo ctor = cp.ConnectionType.GetConstructor(cp.ParameterTypes);
      _connection = (Connection)ctor.Invoke(cp.Parameters);
    }

    #endregion

    #region Operations

    /// <summary>
    /// Opens the connection; returns true when it is connected.
    /// </summary>
    public Boolean StartConnection()
    {
      Boolean ret = false;

      if (_connection != null)
      {
        _connection.OpenConnection();

        if (_connection.IsConnected)
        {
          // The access wrapper exists only once the link reports connected.
          _connectionAccess = new ConnectionAccess(_connection);

          ret = true;
        }
      }

      return ret;
    }

    public void CloseConnection()
    {
      if (_connection != null)
      {
        // Close errors are ignored so both fields are still cleared afterwards.
        try
        {
          _connection.CloseConnection();
        }
        catch (Exception)
        {
        }

        _connection = null;
      }

      if (_connectionAccess != null)
      {
        _connectionAccess = null;
      }
    }

    public String[] SendReceive(GalroMex.AT.Base.ATPacket command)
    {
      return SendReceive(command, null);
    }

    /// <summary>
    /// Send command and receive command's output.
    /// </summary>
    /// <param name="command">AT command to be sent (inc. "AT" at the beginning</param>
    /// <param name="timeOutInMiliSec">Timeout in milliseconds</param>
    /// <returns>Output lines of command</returns>
    public String[] SendReceive(GalroMex.AT.Base.ATPacket command, Int32? timeOutInMiliSec)
    {
      List<String> sOut = null;
      // For example, passing null gives 1000 ms for the write and for every byte read.
      Int32 timeOut = (timeOutInMiliSec.HasValue) ? timeOutInMiliSec.Value : DEFAULT_TIMEOUT;

      try
      {
        if (command == null)
        {
          return null;
        }

        string sCmd = command.GetTransmition();
        Trace.WriteLine("Sending   AT: " + command.GetTransmition());
        _connectionAccess.TWrite(sCmd, timeOut);
        sOut = new List<String>(0);

        while (true)
        {
          try
          {
            // The end check runs before each read, so the loop stops right after the line equal to
            // ExpectedEndResponse is added.
            if (sOut != null && sOut.Count > 0)
            {
              String lastLine = sOut[sOut.Count - 1];
              if (lastLine.Equals(command.ExpectedEndResponse))
              {
                break;
              }
            }

            Boolean cr = false;
            Boolean lf = false;
            List<Byte> chars = new List<Byte>(0);

            // A line ends once both a CR (13) and an LF (10) have been seen since the line began,
            // in either order.
            while (!cr || !lf)
            {
              Byte chr = _connectionAccess.ReadByte(timeOut);
              chars.Add(chr);

              if (chr == 13)
              {
                cr = true;
              }
              else if (chr == 10)
              {
                lf = true;
              }
            }

            StringBuilder sb = new StringBuilder(0);

            int count = chars.Count;
            for (int i = 0; i < count; ++i)
            {
              // Each byte becomes one char with the same code, with no text decoding.
              sb.Append((char)chars[i]);
            }

            String res = sb.ToString();
            // Backspaces and CRLF pairs are removed before trimming, so the end-response
            // comparison sees bare text.
            res = res.Replace("\b", "");
            res = res.Replace("\r\n", "");
            res = res.Trim();

            // Lines that contain the command body are skipped, which drops the echoed command but
            // also any reply line holding that text.
            if (!res.Contains(command.Body))
            {
              sOut.Add(res);
            }
          }
          catch (TimeoutException)
          {
            // A timeout means no more reply data, so what was gathered is returned.
            break;
          }
          catch (Exception)
          {
            // Any other read error (the link closed or failed) ends the reply as well; reading
            // again would fail again without end.
            break;
          }
        }
      }
      catch (Exception)
      {
      }

      return (sOut != null) ? sOut.ToArray() : null;
    }

    #endregion
  }
}
