/*
 * Converts strings and numbers using the en-US culture, so results do not depend on the device's
 * locale. The culture is looked up on first use by any of the three methods and then cached in one
 * shared static field.
 */
using System;

namespace Tools
{
    public class CfgString
    {
        public static string ToLower(string s)
        {
            if (s == null)
            {
                return s;
            }
            if (_EngCultureInfo == null)
            {
                _EngCultureInfo = System.Globalization.CultureInfo.GetCultureInfo("en-US");
            }
            return s.ToLower(_EngCultureInfo);

        }
        public static string ToUpper(string s)
        {
            if (_EngCultureInfo == null)
            {
                _EngCultureInfo = System.Globalization.CultureInfo.GetCultureInfo("en-US");
            }
            return s.ToUpper(_EngCultureInfo);
        }
        static System.Globalization.CultureInfo? _EngCultureInfo;
        public static double ToDouble(string s)
        {
            if (_EngCultureInfo == null)
            {
                _EngCultureInfo = System.Globalization.CultureInfo.GetCultureInfo("en-US");
            }
            // For example, "1.5" always parses as 1.5, because the decimal separator comes from
            // en-US.
            return Convert.ToDouble(s, _EngCultureInfo);
        }


    }
}
