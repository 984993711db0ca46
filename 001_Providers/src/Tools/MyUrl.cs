/*
 * Classifies and normalizes stream locations: network URLs, local files, IPTV multicast addresses
 * and Ace content IDs. TryGetUrlFlexy handles loosely typed input by calling the strict checks and
 * then IsAceConnendID in turn to decide what the text is. The other methods split or join URLs
 * with plain "://" and '/' searches, not a URI parser.
 */
using BaseTypes;
using NoPCL;
using System;

namespace Tools
{
    public class MyUrl
    {
        public static string ACE_ID = "aceid://";

        public static bool IsUrlStrict(string s)
        {
            if (string.IsNullOrEmpty(s))
                return false;
            if (s.Length >= 8 && s.Substring(0, 7) == "file://")
                return false;
            return s.IndexOf("://") > 0;
        }

        public static bool IsLocalStrict(string s)
        {
            if (string.IsNullOrEmpty(s))
                return false;
            if (!Channel.IsReadableUrl(s))
                return false;
            if (s.Length >= 8 && s.Substring(0, 7) == "file://")
                return true;
            return s[0] == API.DirectorySeparatorChar;
        }

        public static bool IsLocalFile(string url)
        {
            if (string.IsNullOrEmpty(url))
                return false;
            if (!Channel.IsReadableUrl(url))
                return false;
            if (url.Length >= 8 && url.Substring(0, 7) == "file://")
                return true;
            // Unlike IsLocalStrict, anything without a scheme separator counts as a local file,
            // including relative names.
            return url.IndexOf("://") < 0;
        }

        public static string TryGetUrlFlexy(string s)
        {
            s = s.Trim();
            if (IsLocalStrict(s))
                return s;
            if (IsUrlStrict(s))
            {
                int dspos = s.IndexOf("://");
                if (dspos >= 0)
                {
                    int dspos2 = s.IndexOf("://", dspos + 2);
                    while (dspos2 >= 0 && dspos2 - dspos < 9)
                    {
                        s = s.Substring(dspos + 3);
                        dspos = s.IndexOf("://");
                        if (dspos < 0)
                        {
                            break;
                        }
                        dspos2 = s.IndexOf("://", dspos + 2);
                        if (dspos2 < 0)
                        {
                            break;
                        }
                    }
                }
                if (s.IndexOf("youtube") > 0 && s.IndexOf("https://") >= 0)
                {
                    s = s.Replace("https://", "http://");
                }
                return s;
            }
            string ss;
            if (IsAceConnendID(s, out ss))
                return ss;
            int r = 0;
            if (s.IndexOf('.') >= 0)
                r++;
            if (s.IndexOf(':') >= 0)
                r++;
            if (s.IndexOf('/') >= 0)
                r++;

            if (r >= 2)
                return "http://" + s;
            return null;
        }

        public static string? GetUrlWithoutLoginAndPassword(string? url)
        {
            if (url == null)
                return null;

            int dspos = url.IndexOf("://");
            int start = (dspos >= 0) ? dspos + 3 : 0;
            int endpos = url.IndexOfAny(new char[] { '/', '?', '#' }, start);
            int atpos = url.IndexOf("@", start);
            if (atpos >= 0 && (endpos < 0 || atpos < endpos))
            {
                if (dspos >= 0)
                {
                    return url.Substring(0, dspos + 3) + url.Substring(atpos + 1);
                }
                else
                {
                    return url.Substring(atpos + 1);
                }
            }
            return url;
        }

        public static string GetUrlWithoutProtocol(string url)
        {
            int dspos = url.IndexOf("://");
            return (dspos >= 0) ? url.Substring(dspos + 3) : url;
        }

        public static string GetUrlWithoutDirectory(string url)
        {
            int dspos = url.IndexOf("://");
            if (dspos < 0)
                return url;
            dspos = url.IndexOf('/', dspos + 3);
            if (dspos < 0)
                return url;
            return url.Substring(0, dspos);
        }

        public static string CombineUrl(string baseUrl, string newUrl)
        {
            if (string.IsNullOrEmpty(newUrl))
                return baseUrl;
            if (string.IsNullOrEmpty(baseUrl))
                return newUrl;
            if (newUrl.IndexOf("://") >= 0)
                return newUrl;
            if (newUrl[0] == '/')
                return GetUrlWithoutDirectory(baseUrl) + newUrl;
            if (baseUrl[baseUrl.Length - 1] == '/')
                return baseUrl + newUrl;
            return baseUrl + "/" + newUrl;
        }

        public static bool IsIptvUrl(string s)
        {
            s = CfgString.ToLower(s);
            return (s.Length > 6 && s.Substring(0, 6) == "rtp://")
                || (s.Length > 6 && s.Substring(0, 6) == "udp://")
                || (s.Length > 12 && s.Substring(0, 12) == "multicast://");
        }

        static string g_HEXChars = "0123456789abcdef";
        public static bool IsAceConnendID(string s, out string fixedUrl)
        {
            fixedUrl = "";
            s = CfgString.ToLower(s.Trim());
            if (s.IndexOf("torrent") >= 0)
            {
                int lastSlash = s.LastIndexOf('/');
                if (lastSlash >= 0)
                {
                    s = s.Substring(lastSlash + 1);
                }
                else
                    return false;

            }
            if (s.Length == 40)
            {
                bool ok = true;
                foreach (char c in s)
                {
                    if (g_HEXChars.IndexOf(c) < 0)
                    {
                        ok = false;
                        break;
                    }
                }
                if (ok)
                {
                    fixedUrl = ACE_ID + s;
                    return true;
                }
            }
            return false;
        }
        public static bool IsTorrentTvUrl(string s)
        {
            string ss;
            if (IsAceConnendID(s, out ss))
                return true;

            s = CfgString.ToLower(s);
            int len = s.Length;
            // The 15-character minimum keeps every Substring below within range.
            if (len < 15)
                return false;
            return (s.Substring(0, 12) == "acestream://")
                || (s.Substring(0, 6) == "ace://")
                || (s.Substring(0, 8) == "aceid://")
                || (s.Substring(len - 8, 8) == ".acelive")
                || (s.Substring(len - 10, 10) == ".acestream");
        }

        /// <summary>
        /// True only when an '@' follows the scheme separator and comes before the first '/' after
        /// it, as in a URL that carries credentials.
        /// </summary>
        public static bool IsAuthorizationUrl(string url)
        {
            int dspos = url.IndexOf("://");
            if (dspos < 0)
                return false;
            int dspos2 = url.IndexOf('/', dspos + 3);
            int atpos = url.IndexOf('@', dspos + 3);
            if (atpos < 0)
                return false;
            return (dspos2 < 0) ? atpos >= 0 : atpos < dspos2;
        }

    }

}
