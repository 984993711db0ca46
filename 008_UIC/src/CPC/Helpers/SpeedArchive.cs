using System;
using BaseEngine;

namespace CPC.Helpers
{
    /// <summary>
    /// Watches the traffic of archive (catch-up) playback, so a slow source can be told from a
    /// slow engine.
    /// </summary>
    public static class SpeedArchive
    {
        /// <summary>
        /// Samples in a row that buffer slower than the stream's own average before it is logged.
        /// </summary>
        const int SLOW_SAMPLES = 3;

        static readonly object _Sync = new object();
        static long _LastCounter = -1;
        static DateTime _LastTime = DateTime.MinValue;
        static int _SlowCount = 0;

        /// <summary>
        /// A channel was set: the statistics start again.
        /// </summary>
        public static void OnSetChannel()
        {
            lock (_Sync)
            {
                _LastCounter = -1;
                _LastTime = DateTime.MinValue;
                _SlowCount = 0;
            }
        }

        /// <summary>
        /// A state sample of the engine (null when it has none); force marks a sample read for
        /// the timer.
        /// </summary>
        public static void OnUpdate(SignalInfo signal, bool force)
        {
            Engines.SetChannelParams p = Engines.Main.GetCurrentPlaybackParams();
            if (signal == null || p == null || p.utcTime == DateTime.MinValue)
            {
                OnSetChannel();
                return;
            }
            DateTime now = DateTime.UtcNow;
            lock (_Sync)
            {
                if (_LastCounter < 0 || signal.m_TrafficCounter < _LastCounter)
                {
                    _LastCounter = signal.m_TrafficCounter;
                    _LastTime = now;
                    return;
                }
                double sec = (now - _LastTime).TotalSeconds;
                if (sec < 0.5)
                    return;
                long speed = (long)((signal.m_TrafficCounter - _LastCounter) / sec);
                _LastCounter = signal.m_TrafficCounter;
                _LastTime = now;
                if (signal.m_NetworkStatus == ENetworkConnectionStatus.Buffering && speed < signal.m_TrafficSpeedMiddle)
                {
                    _SlowCount++;
                    if (_SlowCount == SLOW_SAMPLES)
                        Engines.Log.WriteLine(string.Format("Archive: source slower than the stream: {0} B/s (stream {1} B/s), buffering {2}%",
                            speed, signal.m_TrafficSpeedMiddle, signal.m_LevelOrBufferingPercent));
                }
                else
                    _SlowCount = 0;
            }
        }
    }
}
