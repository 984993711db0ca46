/*
 * Turns a live stream URL into an archive URL for a programme start, with the end taken as the
 * current time. Gen converts both times to Unix seconds and fills placeholder templates when the
 * URL has them. Otherwise it picks a scheme-specific rewrite, which either adds query parameters
 * or replaces the last path part through the small string helpers.
 */
using System;
using System.Globalization;
using BaseTypes;

namespace Providers.IPTV
{
    /// <summary>
    /// Builds the archive (catch-up) URL of a channel for a start time, by the catch-up scheme of
    /// its provider.
    /// </summary>
    public class CatchupUrlGenerator
    {
        /// <summary>
        /// The archive URL for utcStart from the live url; the event runs up to now. A url with
        /// placeholders (${start}, ${timestamp}, ${duration}, {utc}, {lutc}, {duration},
        /// {duration_min}) gets them replaced whatever other scheme is set; TypeNone returns url
        /// unchanged.
        /// </summary>
        public static string Gen(string url, Channel ch, ECatchupType type, DateTime utcStart)
        {
            if (string.IsNullOrEmpty(url) || type == ECatchupType.TypeNone)
                return url;
            // Only Local kinds are converted; an Unspecified time is used as UTC as it stands.
            if (utcStart.Kind == DateTimeKind.Local)
                utcStart = utcStart.ToUniversalTime();
            DateTime utcNow = DateTime.UtcNow;
            long start = ToUnix(utcStart);
            long now = ToUnix(utcNow);
            // A start in the future gives a duration of 0, not a negative value; for example,
            // start 1700000000 with now 1700003600 gives 3600.
            long duration = Math.Max(0, now - start);

            if (url.IndexOf("${", StringComparison.Ordinal) >= 0 || url.IndexOf("{utc}", StringComparison.Ordinal) >= 0
                || url.IndexOf("{lutc}", StringComparison.Ordinal) >= 0 || url.IndexOf("{duration", StringComparison.Ordinal) >= 0)
            {
                // "${duration}" must be replaced before "{duration}", because the latter would
                // otherwise match inside it and leave "$3600". With the numbers above,
                // {duration_min} becomes 60.
                return url.Replace("${start}", Str(start)).Replace("${timestamp}", Str(start)).Replace("${end}", Str(now))
                    .Replace("${duration}", Str(duration)).Replace("{utc}", Str(start)).Replace("{lutc}", Str(now))
                    .Replace("{duration_min}", Str(duration / 60)).Replace("{duration}", Str(duration));
            }

            switch (type)
            {
                case ECatchupType.TypeUtcArchive:
                    return AddQuery(url, "utc=" + Str(start) + "&lutc=" + Str(now));
                case ECatchupType.TypePlanetaTC:
                    return AddQuery(url, "archive=" + Str(start) + "&archive_end=" + Str(now));
                case ECatchupType.TypeXCISDTransweb:
                    // The offset is the whole elapsed time as a negative number, for example
                    // offset=-3600.
                    return AddQuery(url, "offset=-" + Str(duration));
                case ECatchupType.TypeFlussonic:
                    {
                        // .../index.m3u8 -> .../index-<start>-<duration>.m3u8, .../mpegts ->
                        // .../timeshift_abs-<start>.ts, a bare stream name gets index-... added.
                        string name = LastSegment(url);
                        // The length check needs a stem before the extension; for example,
                        // ".../index.m3u8" becomes ".../index-1700000000-3600.m3u8".
                        if (name.EndsWith(".m3u8", StringComparison.OrdinalIgnoreCase) && name.Length > 5)
                            return ReplaceLastSegment(url, name.Substring(0, name.Length - 5) + "-" + Str(start) + "-" + Str(duration) + ".m3u8", false);
                        if (IsTsName(name))
                            return ReplaceLastSegment(url, "timeshift_abs-" + Str(start) + ".ts", false);
                        return ReplaceLastSegment(url, "index-" + Str(start) + "-" + Str(duration) + ".m3u8", true);
                    }
                case ECatchupType.TypeFlussonicTs:
                    {
                        string name = LastSegment(url);
                        // Any name with a dot counts as a file and is replaced. A bare name such
                        // as ".../ch1" is kept, giving ".../ch1/timeshift_abs-1700000000.ts".
                        bool file = IsTsName(name) || name.IndexOf('.') >= 0;
                        return ReplaceLastSegment(url, "timeshift_abs-" + Str(start) + ".ts", !file);
                    }
                case ECatchupType.TypeXtreamCodes:
                    return XtreamCodes(url, utcStart, duration);
                default:
                    return url;
            }
        }

        static long ToUnix(DateTime utc)
        {
            return (long)(utc - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
        }

        static string Str(long v)
        {
            return v.ToString(CultureInfo.InvariantCulture);
        }

        static string AddQuery(string url, string query)
        {
            return url + (url.IndexOf('?') >= 0 ? "&" : "?") + query;
        }

        static void SplitQuery(string url, out string path, out string query)
        {
            int q = url.IndexOf('?');
            path = q < 0 ? url : url.Substring(0, q);
            // The query part keeps its leading '?', so callers can append it back unchanged.
            query = q < 0 ? "" : url.Substring(q);
        }

        static bool IsTsName(string name)
        {
            return string.Equals(name, "mpegts", StringComparison.OrdinalIgnoreCase) || name.EndsWith(".ts", StringComparison.OrdinalIgnoreCase);
        }

        static string LastSegment(string url)
        {
            string path, query;
            SplitQuery(url, out path, out query);
            int s = path.LastIndexOf('/');
            // The query is cut off first, so a slash inside it is never taken as a path separator;
            // a path without a slash is returned whole.
            return s < 0 ? path : path.Substring(s + 1);
        }

        /// <summary>
        /// Puts name in place of the last path part of url, or after it when keepLast (a stream
        /// name without file part); the query stays.
        /// </summary>
        static string ReplaceLastSegment(string url, string name, bool keepLast)
        {
            string path, query;
            SplitQuery(url, out path, out query);
            // Trailing slashes are trimmed so that exactly one separator goes before the name.
            if (keepLast)
                return path.TrimEnd('/') + "/" + name + query;
            int s = path.LastIndexOf('/');
            return (s < 0 ? "" : path.Substring(0, s + 1)) + name + query;
        }

        /// <summary>
        /// http://host[:port]/[live/]user/pass/id[.ext] becomes
        /// http://host[:port]/timeshift/user/pass/minutes/yyyy-MM-dd:HH-mm/id.ts.
        /// </summary>
        static string XtreamCodes(string url, DateTime utcStart, long duration)
        {
            string path, query;
            SplitQuery(url, out path, out query);
            int p = path.IndexOf("://", StringComparison.Ordinal);
            // The host ends at the first slash after the scheme; with no scheme or no path, the
            // URL is returned unchanged.
            int hostEnd = p < 0 ? -1 : path.IndexOf('/', p + 3);
            if (hostEnd < 0)
                return url;
            string root = path.Substring(0, hostEnd);
            string[] parts = path.Substring(hostEnd + 1).Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            // Fewer than three path parts cannot hold a user, password and id, so the URL is
            // returned unchanged. A leading part such as "live" is ignored, because only the last
            // three parts are used.
            if (parts.Length < 3)
                return url;
            string id = parts[parts.Length - 1];
            int dot = id.LastIndexOf('.');
            if (dot > 0)
                id = id.Substring(0, dot);
            string user = parts[parts.Length - 3];
            string pass = parts[parts.Length - 2];
            // Minutes are rounded up with a floor of 1; for example, a duration of 3601 gives 61
            // and 0 gives 1.
            long minutes = Math.Max(1, (duration + 59) / 60);
            return root + "/timeshift/" + user + "/" + pass + "/" + Str(minutes) + "/"
                + utcStart.ToString("yyyy-MM-dd:HH-mm", CultureInfo.InvariantCulture) + "/" + id + ".ts" + query;
        }
    }
}
