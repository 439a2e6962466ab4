using System;
using System.Diagnostics;
using System.Text;

namespace BellaZa.Debug
{
    public class DebugConsole
    {
        #region Helpers
        /// <summary>
        /// Helper method to 'auto' build a command request string and write it out to the console.
        /// </summary>
        /// <param name="index"></param>
        /// <param name="opCode"></param>
        /// <param name="name"></param>
        /// <param name="action"></param>
        public static void WriteCommand(UInt16 index, UInt16 opCode, String name, String action)
        {
            WriteCommand(index, opCode, name, action, null);
        }

        /// <summary>
        /// Helper method to 'auto' build a command request string and write it out to the console.
        /// </summary>
        /// <param name="index"></param>
        /// <param name="opCode"></param>
        /// <param name="name"></param>
        /// <param name="action"></param>
        /// <param name="expectedResponseOpcode"></param>
        public static void WriteCommand(UInt16 index, UInt16 opCode, String name, String action, UInt16? expectedResponseOpcode)
        {
            // The clock is read once, so all four time fields come from the same instant.
            DateTime stamp = DateTime.Now;
            int hour = stamp.Hour;
            int min = stamp.Minute;
            int second = stamp.Second;
            int millsec = stamp.Millisecond;

            StringBuilder sb = new StringBuilder(0);
            // The milliseconds are padded to four digits, for example 09:05:03:0042.
            sb.Append("[" + String.Format("{0:00}:{1:00}:{2:00}:{3:0000}", hour, min, second, millsec) + "] ");
            // The index is zero-padded to eight digits, for example #00000017.
            sb.Append("#" + String.Format("{0:00000000}", index));
            sb.Append(" (Request) - ");
            sb.Append("(Code :");
            // The opcode is printed in decimal with four digits, for example 0007.
            sb.Append(String.Format("{0:0000}", opCode));
            sb.Append(") - ");
            sb.Append(name);
            sb.Append(" - ");
            sb.Append(action);
            sb.Append(" - [Rsp: ");
            // A null expected response shows as "None"; otherwise the value is written in decimal
            // with no padding.
            if (expectedResponseOpcode == null)
                sb.Append("None");
            else
            {
                try
                {
                    sb.Append(expectedResponseOpcode.Value);
                }
                catch (Exception)
                {
                }
            }
            sb.Append("]");

            WriteLine(sb.ToString());
        }

        /// <summary>
        /// Helper method to 'auto' build an 'answer' string and push it to the console.
        /// </summary>
        /// <param name="index"></param>
        /// <param name="opCode"></param>
        /// <param name="name"></param>
        /// <param name="action"></param>
        /// <param name="isPushed"></param>
        public static void WriteAnswer(UInt16 index, UInt16 opCode, String name, String action, bool isPushed)
        {
            DateTime stamp = DateTime.Now;
            int hour = stamp.Hour;
            int min = stamp.Minute;
            int second = stamp.Second;
            int millsec = stamp.Millisecond;

            StringBuilder sb = new StringBuilder(0);
            // The same stamp layout as WriteCommand is used, so request and answer lines line up
            // in the trace.
            sb.Append("[" + String.Format("{0:00}:{1:00}:{2:00}:{3:0000}", hour, min, second, millsec) + "] ");
            sb.Append("#" + String.Format("{0:00000000}", index));
            // Pushed marks a message the device sent without a request; otherwise the line is an
            // answer.
            if (isPushed)
            {
                sb.Append(" (Pushed) - ");
            }
            else
            {
                sb.Append(" (Answer) - ");
            }

            sb.Append("(Code :");
            sb.Append(String.Format("{0:0000}", opCode));
            sb.Append(") - ");
            sb.Append(name);
            sb.Append(" - ");
            sb.Append(action);

            WriteLine(sb.ToString());
        }
        #endregion

        /// <summary>
        /// Allows writing of a string to the actual debug console.
        /// </summary>
        /// <param name="strToWrite"></param>
        public static void Write(String strToWrite)
        {
            Trace.Write(strToWrite);
        }

        /// <summary>
        /// Allows writing of a line with a carriage return to the actual debug console.
        /// </summary>
        /// <param name="strToWrite"></param>
        public static void WriteLine(String strToWrite)
        {
            // Trace output goes to every listener that is configured, not only to the debugger.
            Trace.WriteLine(strToWrite);
        }
    }

}
