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
        /// A channel was set: the statistics start again.
        /// </summary>
        public static void OnSetChannel()
        {
            // FILL: caller ProgDvbEngine.cs:119 after every Engine_SetChannel. Reset the samples
            // kept by OnUpdate (last traffic counter, time of the last sample, slow-count).
            throw new System.NotImplementedException("FILL");
        }

        /// <summary>
        /// A state sample of the engine (null when it has none); force marks a sample read for
        /// the timer.
        /// </summary>
        public static void OnUpdate(SignalInfo signal, bool force)
        {
            // FILL: callers ProgDvbEngineGraph.cs:283,290 (every state read, about once a second).
            // While an archive plays (Main.GetCurrentPlaybackParams().utcTime != MinValue), compute
            // the traffic speed from signal.m_TrafficCounter deltas over time and, when it stays
            // under the stream's bitrate for several samples while buffering, log it
            // (CPC.Engines.Log) so the buffering cause shows in the engine log.
            throw new System.NotImplementedException("FILL");
        }
    }
}
