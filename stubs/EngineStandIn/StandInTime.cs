// Stands in for the native playback engine: times in the engine's state strings are FILETIME
// values shifted right by 20 bits (JniTextConvertor.DateTimeFromStateString reads them back).
using System;

namespace EngineStandIn
{
    public static class StandInTime
    {
        public static string ToStateString(DateTime utc)
        {
            if (utc == DateTime.MinValue)
                return "0";
            return (utc.ToFileTimeUtc() >> 20).ToString();
        }
    }
}
