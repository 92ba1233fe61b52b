using System.Diagnostics;

namespace RalvoNia
{
    /// <summary>
    /// A timing trace of the pages' slower steps, written to the debug trace. One trace runs at a
    /// time; LogEnd with none running does nothing.
    /// </summary>
    public static class TimeLogger
    {
        private static Stopwatch _Watch;
        private static string _Title;

        public static void LogStart(string title)
        {
            _Title = title;
            _Watch = Stopwatch.StartNew();
            Trace.WriteLine(title);
        }

        /// <summary>
        /// With showTime, the milliseconds since the last step follow the message, and the next
        /// step is timed from here.
        /// </summary>
        public static void Log(string message, bool showTime)
        {
            if (_Watch == null)
            {
                return;
            }
            if (showTime)
            {
                message += " " + _Watch.ElapsedMilliseconds + " ms";
                _Watch.Restart();
            }
            Trace.WriteLine("  " + message);
        }

        public static void LogEnd()
        {
            if (_Watch == null)
            {
                return;
            }
            Trace.WriteLine(_Title + " done");
            _Watch = null;
        }
    }
}
