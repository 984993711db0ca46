/*
 * Keeps process-wide clock offsets so that UtcNow reports the time of the content being watched
 * rather than wall-clock time. Two static deltas are added to DateTime.UtcNow. The channel-start
 * delta is set by OnChangeChannel and OnTimeShiftUpdate. The time-shift delta is set by
 * OnVodTimeShiftUpdate and cleared by OnChangeChannel. Failures while applying the offsets are
 * reported through the TimeError delegate instead of being thrown.
 */
namespace CrossPlatformCpp
{
    using System;

    public class ChannelTime
    {
        static TimeSpan g_ChannelStartDeltaTime = TimeSpan.Zero;
        static TimeSpan g_TimeShiftDeltaTime = TimeSpan.Zero;

        public delegate void TimeErrorHandler(string error);
        public static TimeErrorHandler TimeError = null;

        /// <summary>
        /// If an addition falls outside DateTime's range, the exception is caught and that offset
        /// is skipped. The result keeps the value from before the failed step.
        /// </summary>
        public static DateTime UtcNow()
        {
            DateTime dt = DateTime.UtcNow;
            try
            {
                // переводим в канальное время
                dt += g_ChannelStartDeltaTime;
            }
            catch (Exception ex)
            {
                TimeError?.Invoke("ChannelStartDeltaTime=" + g_ChannelStartDeltaTime.Seconds.ToString() + "\n" + ex.ToString());
            }
            try
            {
                // учитываем перемотку внухтри канального времени, если таковая задана
                dt += g_TimeShiftDeltaTime;
            }
            catch (Exception ex)
            {
                TimeError?.Invoke("TimeShiftDeltaTime=" + g_TimeShiftDeltaTime.Seconds.ToString() + "\n" + ex.ToString());
            }
            return dt;
        }

        public static TimeSpan GetDeltaTime()
        {
            return g_ChannelStartDeltaTime + g_TimeShiftDeltaTime;
        }

        /// <summary>
        /// Returns DateTime.MinValue as a marker when no channel-start offset is set. The
        /// time-shift delta is not applied here.
        /// </summary>
        public static DateTime GetTimeForOtt()
        {
            if (g_ChannelStartDeltaTime == TimeSpan.Zero)
                return DateTime.MinValue;
            else
                return DateTime.UtcNow + g_ChannelStartDeltaTime;
        }

        // при смене канала указываем utc-время старта канала
        public static void OnChangeChannel(DateTime utcStartTime)
        {
            // The offset is start minus now, so UtcNow returns the channel start at the moment of
            // switching and advances from there. A start ten minutes ago gives a delta of −10
            // minutes.
            g_ChannelStartDeltaTime = utcStartTime == DateTime.MinValue ? TimeSpan.Zero : utcStartTime-DateTime.UtcNow;
            g_TimeShiftDeltaTime = TimeSpan.Zero;
        }

        /// <summary>Обновление времент при перемотке или такстовом таймшифте
        /// при такстовом таймшифте и арвайвев нам нужно чтобы
        /// utcViewTime  - utcEngineStart - время в движке статтайм - нужно на движке получить utcViewTimeo на который перемотали
        /// </summary>
        public static void OnTimeShiftUpdate(DateTime utcViewTime, DateTime utcEngineStart, DateTime utcProviderStart)
        {
            // Replaces only the channel-start delta; any time-shift delta set earlier stays in
            // effect.
            TimeSpan ts = TimeSpan.Zero;
            // Перемотка 
            if (utcViewTime != DateTime.MinValue)
            {
                ts = utcViewTime - DateTime.UtcNow;
            }
            if (utcProviderStart != DateTime.MinValue)
            {
                ts += utcProviderStart - utcEngineStart;
            }
            g_ChannelStartDeltaTime = ts;
        }

        public static void OnVodTimeShiftUpdate(TimeSpan startTime, DateTime utcStartTime)
        {
            // Makes UtcNow equal today's local midnight, expressed in UTC, plus startTime, and
            // then plus any channel-start delta.
            g_TimeShiftDeltaTime = DateTime.Today.ToUniversalTime() - DateTime.UtcNow + startTime;
        }
    }
}
