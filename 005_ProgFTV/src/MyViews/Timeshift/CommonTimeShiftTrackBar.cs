/*
 * Maps instants in a timeshift window to horizontal pixel positions on a track bar, and maps
 * positions back to instants. Both conversions read the begin and end times, the buffer level and
 * the horizontal padding while holding a lock on _csTime. Code that writes those fields needs to
 * take the same lock if the conversions are to see a consistent set. When the buffer level lies
 * strictly between 0 and 1, the window is stretched so that the end time lands at that fraction of
 * the usable width.
 */
using System;
using Xamarin.Forms;

namespace ProgFTV.MyViews.Timeshift
{
    public class CommonTimeShiftTrackBar
    {
        public static TimeSpan _MinStep = TimeSpan.FromSeconds(3);
        private static long _HalfSecondsTick = TimeSpan.FromMilliseconds(500).Ticks;

        public DateTime _UtcBeginTime;
        public DateTime _UtcEndTime;
        public DateTime _UtcCurrentTime;
        public DateTime _UtcLastViewTime;
        public float _BufferLevel;

        public enum EState
        {
            Normal,
            Touch,
            RemoteControl
        }
        public EState _State;
        public float _HorPadding;       // Horizontal padding
        public float _VertPadding;      // Vertical padding
        public float _CursorWidth;       // Cursor width when not active
        public float _CursorActiveWidth; // Cursor width when active
        public bool _Enabled = true;

        public object _csTime = 1;

        public CommonTimeShiftTrackBar()
        {
            _CursorWidth = Dimentions.ToolBarVolumeHeight;
            _CursorActiveWidth = Dimentions.TimeshiftCursorActiveWidth;
            // Padding is half the idle cursor width, so a cursor centred on either end of the
            // range stays inside the control.
            _HorPadding = _CursorWidth / 2;
        }

        /// <summary>
        /// Converts timestamp to horizontal coordinate without boundary check
        /// </summary>
        public float TimeToInt(DateTime t, double Width)                   // Converts timestamp to horizontal coordinate (without boundary check)
        {
            lock (_csTime)
            {
                // Before begin time
                if (t <= _UtcBeginTime)
                {
                    return _HorPadding;
                }

                double realWidth = (float)(Width - _HorPadding * 2);
                if (realWidth <= 0)
                    return 0;

                // Example: a 60 s range with buffer level 0.5 gives a 120 s duration, so
                // _UtcEndTime is drawn at the middle of the usable width. Times after the end are
                // not clamped and can map past the right padding.
                double duration = this._UtcEndTime.Ticks - this._UtcBeginTime.Ticks;
                if (_BufferLevel > 0.0001f && _BufferLevel < 0.999f)
                {
                    duration = (float)(duration / this._BufferLevel);
                }
                // A range shorter than half a second yields 0 rather than a position.
                if (duration < _HalfSecondsTick)
                    return 0;

                return (float)(_HorPadding + (t - this._UtcBeginTime).Ticks * realWidth / duration);
            }
        }

        /// <summary>
        /// Converts horizontal coordinate to timestamp without boundary check
        /// </summary>
        /// <param name="left"></param>
        /// <returns></returns>
        public DateTime IntToTime(float left, float Width)                      // Converts horizonlal coordinate to timestamp (without boundary check)
        {
            lock (_csTime)
            {
                left -= _HorPadding;
                if (left <= 0)
                {
                    return this._UtcBeginTime;
                }

                // Usable width is truncated to whole pixels. Positions at or past it return
                // _UtcEndTime without the buffer-level stretch.
                int realWidth = (int)(Width - _HorPadding * 2);
                if (left >= realWidth)
                {
                    return this._UtcEndTime;
                }

                if (realWidth <= 0)
                {
                    return this._UtcBeginTime;
                }

                DateTime utcEndTime = _BufferLevel < 0.001f ? this._UtcEndTime :
                    _BufferLevel < 0.99f ? this._UtcBeginTime + TimeSpan.FromTicks((long)((this._UtcEndTime.Ticks - this._UtcBeginTime.Ticks) / this._BufferLevel))
                    : this._UtcEndTime;
                // Example: Width 220 and padding 10 give 200 usable pixels, and left 110 becomes
                // 100 of them. With a buffer level of 1 the result is halfway between begin and
                // end.
                return this._UtcBeginTime + TimeSpan.FromTicks((long)((utcEndTime - this._UtcBeginTime).Ticks * (float)left / realWidth));
            }
        }
    }
}
