/*
 * Checks the BellaZa helpers: SWVersion parsing, formatting and ordering; SEThread running,
 * pausing, counting iterations and starting on demand; the number, time and IP conversions in
 * Utils; and the lines DebugConsole writes to Trace. SEThread calls its callback on its own
 * thread, so those tests count calls with Interlocked and poll them through WaitFor.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using BellaZa.Common;
using BellaZa.Debug;
using Xunit;

namespace Tests
{
    public class BellaZaTests
    {
        /// <summary>
        /// Waits until the condition holds, for at most ten seconds.
        /// </summary>
        internal static bool WaitFor(Func<bool> condition)
        {
            // Polls every 10 ms and returns true as soon as the condition holds, even on the first
            // check, or false once more than ten seconds have passed.
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition())
            {
                if (watch.ElapsedMilliseconds > 10000)
                    return false;
                Thread.Sleep(10);
            }
            return true;
        }

        [Fact]
        public void SWVersionParsedFromTextFormatsAndCompares()
        {
            // The text carries major, minor and build, a hexadecimal checksum in parentheses (0x1F
            // = 31) and a Beta flag. ToString drops the fourth part, which is 0 here.
            SWVersion version = new SWVersion("2.38.4.0 (0x1F) (Beta)");
            Assert.Equal(2u, version.Major);
            Assert.Equal(38u, version.Minor);
            Assert.Equal(4u, version.Build);
            Assert.Equal(31u, version.CheckSum);
            Assert.True(version.Beta);
            Assert.Equal("2.38.4 (0x1F) (Beta)", version.ToString());

            // Ordering goes by major, then minor, then build, so 3 ranks above 2.99.99. With the
            // sixth constructor argument true, a beta ranks below the release with the same
            // number.
            Assert.True(new SWVersion(2, 38) < new SWVersion(2, 39));
            Assert.True(new SWVersion(3) > new SWVersion(2, 99, 99));
            Assert.True(new SWVersion("1.2.3") == new SWVersion(1, 2, 3));
            Assert.True(new SWVersion(1, 2, 3, 0, null, true) < new SWVersion(1, 2, 3));
        }

        [Fact]
        public void SEThreadRunsItsCallbackAndStops()
        {
            int calls = 0;
            // Interlocked is used because the callback runs on the SEThread's own thread while the
            // test reads the count.
            SEThread thread = new SEThread("test", () => Interlocked.Increment(ref calls), 1);
            Assert.True(WaitFor(() => calls >= 3));
            // Setting Stop lets the thread end, which Join then waits for.
            thread.Stop = true;
            Assert.True(thread.Thread.Join(10000));
        }

        /// <summary>
        /// Tells whether the worker is paused and blocked.
        /// </summary>
        private static bool IsWaiting(SEThread thread)
        {
            // Both conditions are needed, since Pause may already be set before the thread has
            // reached its wait.
            return thread.Pause && (thread.Thread.ThreadState & System.Threading.ThreadState.WaitSleepJoin) != 0;
        }

        [Fact]
        public void SEThreadPausesAndResumesForItsIterations()
        {
            int calls = 0;
            // Starts paused with 3 iterations: no calls until Pause is cleared, then exactly 3
            // calls and back to the paused wait.
            SEThread thread = new SEThread("test", () => Interlocked.Increment(ref calls), 1, SEThread.TICK_TIME_NONE, 3,
                SEThread.PRIORITY_BACKGROUND, SEThread.RUN_NOW, SEThread.THREAD_PAUSE);
            Assert.True(WaitFor(() => IsWaiting(thread)));
            Assert.Equal(0, calls);
            thread.Pause = false;
            Assert.True(WaitFor(() => calls == 3 && IsWaiting(thread)));
            // Setting Iterations to 2 and resuming gives two more calls, so the total becomes 3 +
            // 2 = 5.
            thread.Iterations = 2;
            thread.Pause = false;
            Assert.True(WaitFor(() => calls == 5 && IsWaiting(thread)));
            thread.Dispose();
        }

        [Fact]
        public void SEThreadOnDemandWaitsUntilStartedAndAnInterruptPausesIt()
        {
            int calls = 0;
            SEThread thread = null;
            // The callback interrupts its own thread on the first call only; the test expects this
            // to leave it paused after that single call.
            thread = new SEThread("test", () => { if (Interlocked.Increment(ref calls) == 1) thread.Interrupt(); }, 1,
                SEThread.TICK_TIME_NONE, SEThread.ITERATION_INFINITE, SEThread.PRIORITY_BACKGROUND, SEThread.RUN_ON_DEMAND);
            // RUN_ON_DEMAND leaves the thread unstarted until Start is called.
            Assert.True((thread.Thread.ThreadState & System.Threading.ThreadState.Unstarted) != 0);
            thread.Thread.Start();
            Assert.True(WaitFor(() => calls == 1 && IsWaiting(thread)));
            thread.Pause = false;
            Assert.True(WaitFor(() => calls >= 3));
            thread.Dispose();
        }

        [Fact]
        public void UtilsCountsOccurrencesOfTheWholeString()
        {
            // "ab" occurs once in "aab" and three times in "abcabab".
            Assert.Equal(1, Utils.GetNumOfOccurencesInString("aab", "ab"));
            Assert.Equal(3, Utils.GetNumOfOccurencesInString("abcabab", "ab"));
        }

        [Fact]
        public void UtilsConvertsBitsTimestampsAndIPText()
        {
            // These reinterpret bits rather than convert values: 1.5f has the bit pattern
            // 0x3FC00000, -1 is all bits set, and 0xFFFFFFFE reads back as -2.
            Assert.Equal(0x3FC00000u, Utils.FloatAsUInt32(1.5f));
            Assert.Equal(1.5f, Utils.UInt32AsFloat(0x3FC00000u));
            Assert.Equal(0xFFFFFFFFu, Utils.Int32AsUInt32(-1));
            Assert.Equal(-2, Utils.UInt32AsInt32(0xFFFFFFFEu));

            // DateToTimestamp1970 counts seconds from the Unix epoch, and the round trip returns
            // the same date. DateToTimestamp counts from a later base, so a date one day after
            // that base gives 86400.
            DateTime date = new DateTime(2020, 5, 17, 10, 30, 15);
            Assert.Equal(1589711415u, Utils.DateToTimestamp1970(date));
            Assert.Equal(date, Utils.Timestamp1970ToDate(1589711415u));
            Assert.Equal(86400u, Utils.DateToTimestamp(new DateTime(2000, 1, 2)));
            Assert.Equal(new DateTime(2000, 1, 2), Utils.TimestampToDate(86400u));

            // Each dotted part fills one byte, the first in the top byte; text with only three
            // parts gives 0.
            Assert.Equal(0xC0A8010Au, Utils.ConvertToIP("192.168.1.10"));
            Assert.Equal("192.168.1.10", Utils.ConvertToIPString(0xC0A8010Au));
            Assert.Equal(0u, Utils.ConvertToIP("1.2.3"));
        }

        /// <summary>
        /// Collects the WriteLine messages that reach Trace; Write calls are dropped.
        /// </summary>
        private class LinesListener : TraceListener
        {
            public readonly List<string> Lines = new List<string>();
            public override void Write(string message) { }
            // Other tests write to Trace at the same time: only the console's lines are kept.
            public override void WriteLine(string message) { if (message.Contains(" - Venus - ")) lock (Lines) Lines.Add(message); }
        }

        [Fact]
        public void DebugConsoleWritesRequestAndAnswerLinesToTrace()
        {
            LinesListener listener = new LinesListener();
            Trace.Listeners.Add(listener);
            try
            {
                // A request with a response code shows it as [Rsp: 8], one without shows [Rsp:
                // None]. Sequence numbers are padded to eight digits and codes to four.
                DebugConsole.WriteCommand(17, 7, "Venus", "Get", 8);
                DebugConsole.WriteCommand(18, 9, "Venus", "Set");
                DebugConsole.WriteAnswer(17, 8, "Venus", "Value", false);
                // An answer with sequence 0 and the flag set is labelled Pushed instead of Answer.
                DebugConsole.WriteAnswer(0, 12, "Venus", "Event", true);
            }
            finally
            {
                // Removed in finally so the listener does not stay attached when a write throws.
                Trace.Listeners.Remove(listener);
            }
            Assert.Equal(4, listener.Lines.Count);
            Assert.Matches(@"^\[\d\d:\d\d:\d\d:\d{4}\] #00000017 \(Request\) - \(Code :0007\) - Venus - Get - \[Rsp: 8\]$", listener.Lines[0]);
            Assert.EndsWith("#00000018 (Request) - (Code :0009) - Venus - Set - [Rsp: None]", listener.Lines[1]);
            Assert.EndsWith("#00000017 (Answer) - (Code :0008) - Venus - Value", listener.Lines[2]);
            Assert.EndsWith("#00000000 (Pushed) - (Code :0012) - Venus - Event", listener.Lines[3]);
        }
    }
}
