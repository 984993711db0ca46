/*
 * Formats clock times and durations in 24-hour or 12-hour style, chosen by one static mode flag
 * shared by every method. The AM/PM designators are taken from the current culture when the mode
 * changes. IsDefault24Mode inspects the culture's short time pattern so a caller can choose the
 * initial mode.
 */
using System;

namespace Tools
{
    public class TimeFormat
    {
        static bool _b24HTimeMode = true;
        static string _AM = "AM";
        static string _PM = "PM";

        public static bool b24HTimeMode
        {
            get { return _b24HTimeMode; }
            set
            {
                // InitPmAm runs only on a real change, so until the mode first changes the
                // designators stay "AM" and "PM".
                if (_b24HTimeMode == value) return;
                _b24HTimeMode = value;
                InitPmAm();
            }
        }

        static void InitPmAm()
        {
            try
            {
                // Formatting a fixed evening and morning time with "tt" yields the culture's
                // designators. Cultures without them give empty strings, which fall back to "PM"
                // and "AM" below.
                _PM = new DateTime(2000, 1, 1, 18, 00, 00).ToString("tt");
                _AM = new DateTime(2000, 1, 1, 06, 00, 00).ToString("tt");
            }
            catch
            {
            }
            if (string.IsNullOrEmpty(_PM))
                _PM = "PM";
            if (string.IsNullOrEmpty(_AM))
                _AM = "AM";
        }

        public static string ShortTimeStringUtc(DateTime t)
        {
            // ToLocalTime treats t as UTC unless its Kind is already Local. In 12-hour mode, hour
            // 0 becomes 12 AM and hour 13 becomes 1 PM.
            t = t.ToLocalTime();
            if (_b24HTimeMode)
                return string.Format("{0}:{1:d2}", t.Hour, t.Minute);
            try
            {
                int h = t.Hour;
                int h2 = h % 12;
                return string.Format("{0}:{1:d2} {2}", h2 == 0 ? 12 : h2, t.Minute, h >= 12 ? _PM : _AM);
            }
            catch
            {
                return string.Format("{0}:{1:d2}", t.Hour, t.Minute);
            }
        }
        public static string ShortTimeStringUtcFixedSize(DateTime t)
        {
            t = t.ToLocalTime();
            if (_b24HTimeMode)
                return (t.Hour > 9 ? "" : "  ") + string.Format("{0}:{1:d2}", t.Hour, t.Minute);
            try
            {
                int h = t.Hour;
                int h2 = h % 12;
                int h3 = h2 == 0 ? 12 : h2;
                return (h3 > 9 ? "" : "  ") + string.Format("{0}:{1:d2} {2}", h3, t.Minute, h >= 12 ? _PM : _AM);
            }
            catch
            {
                return string.Format("{0}:{1:d2}", t.Hour, t.Minute);
            }
        }
        public static string ShortTimeStringUtc3(DateTime t)
        {
            t = t.ToLocalTime();
            if (_b24HTimeMode)
                return string.Format("{0}:{1:d2}:{2:d2}", t.Hour, t.Minute, t.Second);
            try
            {
                int h = t.Hour;
                int h2 = h % 12;
                return string.Format("{0}:{1:d2}:{2:d2} {3}",
                    h2 == 0 ? 12 : h2,
                    t.Minute, t.Second, h >= 12 ? _PM : _AM);
            }
            catch
            {
                return string.Format("{0}:{1:d2}:{2:d2}", t.Hour, t.Minute, t.Second);
            }
        }
        public static string LongTimeStringLocal24(TimeSpan t)
        {
            return string.Format("{0}:{1:d2}:{2:d2}", t.Hours, t.Minutes, t.Seconds);
        }

        public static string LongTimeStringLocal(TimeSpan t)
        {
            if (_b24HTimeMode)
                return string.Format("{0}:{1:d2}:{2:d2}", t.Hours, t.Minutes, t.Seconds);
            try
            {
                int h = t.Hours;
                int h2 = h % 12;
                // A duration of zero hours stays 0 rather than 12, while hour 12 shows as 12 PM.
                return string.Format("{0}:{1:d2}:{2:d2} {3}",
                    (h2 == 0 && h > 0) ? 12 : h2,
                    t.Minutes, t.Seconds,
                    h >= 12 ? _PM : _AM);
            }
            catch
            {
                return
                    string.Format("{0}:{1:d2}:{2:d2}",
                    t.Hours, t.Minutes, t.Seconds
                    );
            }
        }
        public static string FlexTimeStringLocal(TimeSpan t)
        {
            // Under one hour, only zero-padded minutes and seconds are shown, so 5 minutes 7
            // seconds gives "05:07".
            if (t.TotalHours < 1)
                return string.Format("{0:d2}:{1:d2}", t.Minutes, t.Seconds);
            if (_b24HTimeMode)
                return string.Format("{0}:{1:d2}:{2:d2}", t.Hours, t.Minutes, t.Seconds);
            try
            {
                int h = t.Hours;
                int h2 = h % 12;
                return string.Format("{0}:{1:d2}:{2:d2} {3}",
                    (h2 == 0 && h > 0) ? 12 : h2,
                    t.Minutes, t.Seconds,
                    h >= 12 ? _PM : _AM);
            }
            catch
            {
                return
                    string.Format("{0}:{1:d2}:{2:d2}",
                    t.Hours, t.Minutes, t.Seconds
                    );
            }
        }
        public static bool IsDefault24Mode()
        {
            try
            {
                string sp = System.Globalization.CultureInfo.CurrentUICulture.DateTimeFormat.ShortTimePattern;
                // A pattern containing " tt" after its first character marks a 12-hour culture.
                // Any failure reading the culture defaults to 24-hour mode.
                return sp.IndexOf(" tt") <= 0;
            }
            catch
            {
            }
            return true;
        }


    }
}
