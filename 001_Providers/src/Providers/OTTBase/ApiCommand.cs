using System;
using System.Collections.Generic;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;

namespace Providers.OTTBase
{
    /// <summary>
    /// Base of the HTTP commands of the OTT services. A command builds its URL (MakeUrl), the
    /// command router of its ApiManagerBase downloads it (DownloadRouter) and hands the answer to
    /// ApplyResult, or the failure to OnError; either may ask for the command to run again
    /// (repeat), for example for the next step of a multi-step command.
    /// </summary>
    public class ApiCommand
    {
        /// <summary>
        /// Error text of a command that needs a session when there is none (login failed or was
        /// cancelled).
        /// </summary>
        public const string ERROR_NOT_SESSION = "No session";

        private ApiManagerBase m_ApiManagerBase;

        public ApiCommand(ApiManagerBase api)
        {
            m_ApiManagerBase = api;
        }

        public ApiManagerBase ApiManagerBase => m_ApiManagerBase;

        /// <summary>
        /// Login commands run before there is a session; every other command needs one, and the
        /// router logs in first.
        /// </summary>
        internal virtual bool IsSessionRequired()
        {
            return true;
        }

        protected virtual string MakeUrl()
        {
            return "";
        }

        /// <summary>
        /// Starts the request; false when nothing was started (no session or nothing to ask), in
        /// which case the command has already reported.
        /// </summary>
        public virtual bool Do()
        {
            if (IsSessionRequired() && !ApiManagerBase.IsSessionReady)
            {
                ApiManagerBase.m_Log.WriteLine(GetApiCommandCaption() + " skiped. No Session");
                bool f = false;
                OnError(ERROR_NOT_SESSION, ref f);
                return false;
            }
            string url = MakeUrl();
            if (string.IsNullOrEmpty(url))
            {
                OnNoRequest();
                return false;
            }
            ApiManagerBase.DownloadRouter(url, this);
            return true;
        }

        /// <summary>
        /// MakeUrl gave no address: there is nothing to ask (the command is finished).
        /// </summary>
        protected virtual void OnNoRequest()
        {
            bool f = false;
            OnError("Nothing to request", ref f);
        }

        /// <summary>
        /// Handles the answer text; false when the answer was not usable. repeat asks the router to
        /// run the command again.
        /// </summary>
        public virtual bool ApplyResult(string text, out bool repeat)
        {
            repeat = false;
            return true;
        }

        /// <summary>
        /// The request failed (network, server or no session); repeat asks the router to run the
        /// command again.
        /// </summary>
        public virtual void OnError(string err, ref bool repeat)
        {
            ApiManagerBase.m_Log.WriteLine(GetUiCaption() + " error: " + err);
        }

        /// <summary>
        /// The command left the queue of the router (done, failed or dropped).
        /// </summary>
        internal virtual void OnRouterFinish()
        {
        }

        /// <summary>
        /// Extra HTTP headers of the request, or null.
        /// </summary>
        public virtual Dictionary<string, string> GetExtHeaders()
        {
            return null;
        }

        /// <summary>
        /// Content type of a POST request; null sends a GET.
        /// </summary>
        public virtual string GetPostRequestContextType()
        {
            return null;
        }

        internal virtual string GetApiCommandCaption()
        {
            return GetType().Name;
        }

        /// <summary>
        /// Caption for the task list and reports: the service and the command.
        /// </summary>
        public string GetUiCaption()
        {
            OTTBaseProviderType pt = ApiManagerBase.GetProviderType();
            string p = pt == null ? "" : pt.GetCaption();
            return string.IsNullOrEmpty(p) ? GetApiCommandCaption() : p + " - " + GetApiCommandCaption();
        }

        /// <summary>
        /// Answer used instead of the network in the offline mode of the manager.
        /// </summary>
        protected virtual string GetDebugXmlText()
        {
            return "";
        }

        internal string GetDebugXmlTextForRouter()
        {
            return GetDebugXmlText();
        }

        /// <summary>
        /// With the log switched on, keeps the last answer of the kind in a file of the logs
        /// folder.
        /// </summary>
        protected void SaveForDebug(string name, string text)
        {
            if (!ApiManagerBase.m_Log.IsLogEnabled || PEMain.st.InitParameters == null || PEMain.st.InitParameters.LogsPath == null)
                return;
            try
            {
                string fn = System.IO.Path.Combine(PEMain.st.InitParameters.LogsPath.GetPath(), "OTT " + name + ".txt");
                System.IO.File.WriteAllText(fn, text ?? "");
            }
            catch (Exception e)
            {
                ApiManagerBase.m_Log.WriteLine("SaveForDebug " + e.Message);
            }
        }

        /// <summary>
        /// Text of an XML element with the entities that the services escape a second time (for
        /// example "&amp;quot;") decoded.
        /// </summary>
        public static string DecodeFromXml(string s)
        {
            if (string.IsNullOrEmpty(s))
                return s ?? "";
            return System.Net.WebUtility.HtmlDecode(s);
        }

        /// <summary>
        /// UTC time of a Unix time stamp in seconds.
        /// </summary>
        public static DateTime ConvertFromUnixTimestamp(long timestamp)
        {
            return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(timestamp);
        }

        public static DateTime ConvertFromUnixTimestamp(ulong timestamp)
        {
            return ConvertFromUnixTimestamp((long)timestamp);
        }

        /// <summary>
        /// Unix seconds of a time as text; local times are converted, other times count as UTC.
        /// </summary>
        public static string ConvertToUnixTimestampS(DateTime dt)
        {
            if (dt.Kind == DateTimeKind.Local)
                dt = dt.ToUniversalTime();
            long s = (long)Math.Floor((dt - new DateTime(1970, 1, 1)).TotalSeconds);
            return s.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// MD5 of the UTF-8 text as lower-case hex.
        /// </summary>
        public static string CalculateMD5Hash(string input)
        {
            using (MD5 md5 = MD5.Create())
            {
                byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(input ?? ""));
                StringBuilder sb = new StringBuilder(hash.Length * 2);
                foreach (byte b in hash)
                    sb.Append(b.ToString("x2"));
                return sb.ToString();
            }
        }
    }
}
