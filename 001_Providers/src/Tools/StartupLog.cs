/*
 * A log that prefixes each line with the time since start and the milliseconds since the previous
 * line. One shared instance is set through _mWR and read through _m2. stWriteLine writes to that
 * instance and does nothing while it is unset.
 */
using BaseTypes;
using NoPCL;
using System;

namespace Tools
{
    public class StartupLog : Log
    {
        private static StartupLog? __m;
        public static StartupLog? _m2 { get => __m; }
        public static StartupLog? _mWR { set => __m = value; }
        public static void stWriteLine(string s)
        {
            if (__m != null)
                __m.WriteLine(s);
        }

        DateTime m_StartTime = MyStrings.SafeDateTimeNow();
        DateTime m_LastLineTime = MyStrings.SafeDateTimeNow();
        public StartupLog(PclFolder logFolder, string fname, bool enable) : base(logFolder, fname, enable)
        {
            try
            {
                // Timing starts at process start, so the first lines include time spent before
                // this log existed. UtcNow is used when the process start time is unavailable.
                m_StartTime = System.Diagnostics.Process.GetCurrentProcess().StartTime;
            }
            catch
            {
                m_StartTime = DateTime.UtcNow;
            }
            m_LastLineTime = m_StartTime;
            base.WriteLine(string.Format("{0} --------------------- {1}\r\n", TimeSpan.Zero, "Start of application"));
        }
        public override void WriteLine(string s)
        {
            try
            {
                DateTime now = MyStrings.SafeDateTimeNow();
                string nos = string.Format("{0} - {1:0000}ms- {2}", now - m_StartTime, (now - m_LastLineTime).TotalMilliseconds, s);
                m_LastLineTime = now;
                base.WriteLine(nos);
            }
            catch
            {
            }
        }
        /// <summary>
        /// Restarts both clocks on the shared instance, so later lines measure from this call.
        /// </summary>
        public static void ResetTime()
        {
            if (__m!=null)
            {
                __m.m_StartTime = MyStrings.SafeDateTimeNow();
                __m.m_LastLineTime = __m.m_StartTime;
            }
        }

    }
}
