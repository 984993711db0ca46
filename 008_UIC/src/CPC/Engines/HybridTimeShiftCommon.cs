using System;

namespace CPC.Engines
{
    /// <summary>
    /// Timeshift values shared by the timeshift bar and the actions.
    /// </summary>
    public static class HybridTimeShiftCommon
    {
        /// <summary>
        /// One step of the left/right keys on the timeshift bar.
        /// </summary>
        public static TimeSpan m_TimeshiftStep = TimeSpan.FromSeconds(10);
    }
}
