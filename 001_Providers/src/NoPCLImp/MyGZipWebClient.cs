/*
 * Extends WebClient by overriding GetWebRequest, the hook that every WebClient call goes through.
 * The timeout, decompression, user agent and custom headers set on the instance therefore apply to
 * each request it creates, including those of asynchronous downloads.
 */
using System;
using System.Collections.Generic;
using System.Net;

namespace NoPCLImp
{
    /// <summary>
    /// WebClient that accepts gzip and deflate answers and applies a timeout, a user agent and
    /// extra headers to every request it makes.
    /// </summary>
    public class MyGZipWebClient : WebClient
    {
        public Dictionary<string, string> m_CustomHeaders { get; set; }
        public string m_CustomUserAgent { get; set; }
        /// <summary>
        /// Zero or less keeps the request's own timeout.
        /// </summary>
        public TimeSpan Timeout { get; set; }

        public MyGZipWebClient()
        {
            // The default is 100 seconds; a later change affects only requests created after it.
            Timeout = TimeSpan.FromSeconds(100);
        }

        protected override WebRequest GetWebRequest(Uri address)
        {
            WebRequest request = base.GetWebRequest(address);
            if (Timeout > TimeSpan.Zero)
                request.Timeout = (int)Math.Min(Timeout.TotalMilliseconds, int.MaxValue);
            HttpWebRequest http = request as HttpWebRequest;
            if (http != null)
            {
                http.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
                if (m_CustomUserAgent != null)
                    http.UserAgent = m_CustomUserAgent;
                if (m_CustomHeaders != null)
                {
                    foreach (KeyValuePair<string, string> h in m_CustomHeaders)
                    {
                        // Keys are matched without regard to case. User-Agent, Accept, Referer and
                        // Content-Type go through properties, because HttpWebRequest refuses them
                        // in its Headers collection. A User-Agent header is applied after
                        // m_CustomUserAgent and overrides it.
                        switch (h.Key.ToLowerInvariant())
                        {
                            case "user-agent": http.UserAgent = h.Value; break;
                            case "accept": http.Accept = h.Value; break;
                            case "referer": http.Referer = h.Value; break;
                            case "content-type": http.ContentType = h.Value; break;
                            default: http.Headers[h.Key] = h.Value; break;
                        }
                    }
                }
            }
            return request;
        }
    }
}
