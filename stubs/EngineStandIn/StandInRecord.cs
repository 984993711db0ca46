// Stands in for the native playback engine: one recording of a graph. The engine writes the
// clip file; the stand-in creates it (empty, nothing is received) and keeps its state.
using System;

namespace EngineStandIn
{
    public class StandInRecord
    {
        public int ID;
        public int GraphID;
        public string FileName;
        public DateTime UtcStart;
        /// <summary>
        /// Seconds until the recording ends by itself, or -1 for none.
        /// </summary>
        public int DurationSeconds;
        /// <summary>
        /// BaseEngineCP.ESchedulerCommand run when the recording ends.
        /// </summary>
        public int FinishAction;
        public System.Threading.Timer EndTimer;

        public long FileSize
        {
            get
            {
                try
                {
                    System.IO.FileInfo fi = new System.IO.FileInfo(FileName);
                    return fi.Exists ? fi.Length : 0;
                }
                catch
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// The record state in the engine's text form ("||" separated, two-letter keys).
        /// </summary>
        public string StateText()
        {
            return "st" + StandInTime.ToStateString(UtcStart) + "||sz" + FileSize + "||nm" + FileName;
        }
    }
}
