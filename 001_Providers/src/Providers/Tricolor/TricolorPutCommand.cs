/*
 * Switches the channel on the provider's host and gets its live stream URL, which it reports
 * through IGetUrlBaseCommandResult. PostSwitchChannel stores the caller, params and provider in
 * fields that every later callback reads. It then either sends a JSON PUT with the shared web
 * client or, when a TCP client is present, writes raw HTTP requests on the socket. On the web
 * client path, the upload handler opens the provider's live URL and the read handler parses the
 * href from the reply and reports it. Failures set LastErrorText and report a null URL.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using NoPCLImp;
using ProvidersEngine;


namespace Providers.Tricolor
{
    class TricolorPutCommand
    {
        public delegate void OnAsyncOnFinishHandler(string url);

        public static event OnAsyncOnFinishHandler OnAsyncOnFinish = null;

        /// <summary>
        /// Fixed User-Agent values: the playback one is set on the web client and used for the
        /// live-session request, and the list one is used for the channel requests.
        /// </summary>
        internal const string PLAYBACK_USER_AGENT =
            "Apache-HttpClient/UNAVAILABLE (java 1.4)";

        internal const string RTSP_USER_AGENT =
            "LibVLC/3.0.0-git (LIVE555 Streaming Media v2014.07.25)";

        internal const string LIST_USER_AGENT =
            "Dalvik/2.1.0 (Linux; U; Android 5.1.1; Lenovo TB2-X30L Build/LenovoTB2-X30L)";

        /// <summary>
        /// Cleared at the start of each switch and set to a message when a step fails.
        /// </summary>
        internal string LastErrorText = "";
        private NoPCLImp.MyGZipWebClient m_WebClient = null;
        /// <summary>
        /// A boxed value used only as a lock; it guards the creation and checks of m_WebClient and
        /// _TcpClient.
        /// </summary>
        private object m_WebClientLock = 10;
        private Providers.OTTBase.IGetUrlBaseCommandResult _ResultAPi = null;
        private Providers.OTTBase.GetUrlBaseParams _prms = null;
        private TricolorTVProvider _Provider = null;

        /// <summary>
        /// Creates the shared web client on first use only. Its handlers and headers are attached
        /// once here, so the same client serves every switch.
        /// </summary>
        private void TryInitWebClient(string host, int port)
        {
            lock (m_WebClientLock)
            {
                if (m_WebClient == null)
                {
                    m_WebClient = new MyGZipWebClient();
                    m_WebClient.UploadStringCompleted += M_WebClient_UploadStringCompleted;
                    m_WebClient.DownloadStringCompleted += M_WebClient_DownloadStringCompleted;
                    m_WebClient.OpenReadCompleted += M_WebClient_OpenReadCompleted;
                    m_WebClient.OpenWriteCompleted += M_WebClient_OpenWriteCompleted;

                    m_WebClient.m_CustomHeaders = new System.Collections.Generic.Dictionary<string, string>();
                    m_WebClient.Headers["Content-Type"] = "application/json";
                    m_WebClient.m_CustomUserAgent = PLAYBACK_USER_AGENT;
                    m_WebClient.Timeout = TimeSpan.FromSeconds(15);
                }
            }
        }

        /// <summary>
        /// Second step of the web client path. After the PUT succeeds, the provider's live URL is
        /// opened for reading, and the chain continues in M_WebClient_OpenReadCompleted. On error
        /// the caller gets a null URL.
        /// </summary>
        private void M_WebClient_UploadStringCompleted(object sender, UploadStringCompletedEventArgs e)
        {
            try
            {
                if (e.Error == null)
                {
                    TricolorTVProvider.g_Log.WriteLine("TricolorPutCommand upload OK");
                    m_WebClient.OpenReadAsync(new Uri(_Provider.GetLiveUrl()), this);
                }
                else
                {
                    TricolorTVProvider.g_Log.WriteLine("TricolorPutCommand upload error! :" + e.Error);
                    LastErrorText = e.Error.Message;
                    _ResultAPi.IGetUrlBaseCommandResult_OnFinish(_Provider, _prms, null);
                }
            }
            catch (Exception Ex)
            {
                TricolorTVProvider.g_Log.WriteLine("TricolorPutCommand upload crash! :" + Ex);
            }
        }

        private void M_WebClient_DownloadStringCompleted(object sender, DownloadStringCompletedEventArgs e)
        {
        }

        /// <summary>
        /// Writes a hand-built PUT request to the opened stream: headers, an empty line, then the
        /// JSON body taken from UserState. It then reads one line of the reply and reports the URL
        /// parsed from it.
        /// </summary>
        private void M_WebClient_OpenWriteCompleted(object sender, OpenWriteCompletedEventArgs e)
        {
            try
            {
                if (e.Error == null)
                {
                    using (StreamWriter sw = new StreamWriter(e.Result))
                    {
                        // UserState must be the JSON body string.
                        string s = (string)e.UserState;
                        StringBuilder sb = new StringBuilder();

                        // The request text uses LF line endings, not CRLF.
                        sb.Append("PUT /v1.3/channels/current HTTP/1.1\n");
                        sb.Append("Content-Type: application/json\n");
                        sb.Append("Accept-Language: ru\n");
                        sb.Append(String.Format("User-Agent: {0}\n", LIST_USER_AGENT));
                        sb.Append("Accept-Language: ru\n");
                        sb.Append(String.Format("Content - Length: {0}\n", s.Length));
                        sb.Append(String.Format("Host: {0}:50000\n", this._Provider.m_Host));
                        sb.Append("\n");
                        sb.Append(s);
                        sw.Write(sb.ToString());

                    }
                    using (StreamReader sr = new StreamReader(e.Result))
                    {
                        string json = sr.ReadLine();
                        TricolorTVProvider.g_Log.WriteLine("TricolorPutCommand readed :" + json);
                        string url = TricolorParsers.ParseJsonWithUrl(json);
                        TricolorTVProvider.g_Log.WriteLine("result link: " + (url == null ? "NULL" : url));
                        _ResultAPi.IGetUrlBaseCommandResult_OnFinish(_Provider, _prms, url);
                        if (url == null)
                        {
                            LastErrorText = PEMain.st.GetString(EStrings.Network_State_AnswerNotRecognized);
                        }
                    }
                }
                else
                {
                    TricolorTVProvider.g_Log.WriteLine("TricolorPutCommand dwn error! :" + e.Error);
                    LastErrorText = PEMain.st.GetString(EStrings.Network_State_AnswerNotRecognized);
                    _ResultAPi.IGetUrlBaseCommandResult_OnFinish(_Provider, _prms, null);
                }
            }
            catch (Exception Ex)
            {

                TricolorTVProvider.g_Log.WriteLine("TricolorPutCommand dwn crash! :" + Ex);
            }
        }

        /// <summary>
        /// Last step of the web client path: it parses the stream href from the reply and reports
        /// it through AsyncOnFinish.
        /// </summary>
        private void M_WebClient_OpenReadCompleted(object sender, OpenReadCompletedEventArgs e)
        {
            try
            {
                if (e.Error == null)
                {
                    string json;
                    using (var sr = new StreamReader(e.Result))
                    {
                        // Only the first line is read, so the JSON must arrive on a single line.
                        json = sr.ReadLine();
                    }
                    TricolorTVProvider.g_Log.WriteLine("TricolorPutCommand readed :" + json);
                    string url = TricolorParsers.ParseJsonWithUrl(json);
                    TricolorTVProvider.g_Log.WriteLine("result link: " + (url == null ? "NULL" : url));

                    AsyncOnFinish(url);
                }
                else
                {
                    TricolorTVProvider.g_Log.WriteLine("TricolorPutCommand dwn error! :" + e.Error);
                    LastErrorText = e.Error.Message;
                    _ResultAPi.IGetUrlBaseCommandResult_OnFinish(_Provider, _prms, null);
                }
            }
            catch (Exception Ex)
            {

                TricolorTVProvider.g_Log.WriteLine("TricolorPutCommand dwn crash! :" + Ex);
            }
        }
        /// <summary>
        /// Reports the URL to the caller; a null URL also sets the message that the answer was not
        /// recognized.
        /// </summary>
        private void AsyncOnFinish(string url)
        {
            _ResultAPi.IGetUrlBaseCommandResult_OnFinish(_Provider, _prms, url);
            if (url == null)
            {
                LastErrorText = PEMain.st.GetString(EStrings.Network_State_AnswerNotRecognized);
            }
        }

        private TcpClient _TcpClient = null;

        /// <summary>
        /// Reports busy only for the web client. When a TCP client is present it returns false,
        /// because the socket path runs synchronously inside PostSwitchChannel.
        /// </summary>
        internal bool IsAnyProcesses()
        {
            lock (m_WebClientLock)
            {
                if (_TcpClient != null) return false;
                return m_WebClient != null && m_WebClient.IsBusy;
            }
        }

        /// <summary>
        /// Closes the socket and cancels any pending web request. Any exception is swallowed.
        /// </summary>
        internal void Stop()
        {
            try
            {
                lock (m_WebClientLock)
                {
                    if (_TcpClient != null) _TcpClient.Close();
                    if (m_WebClient != null) m_WebClient.CancelAsync();
                }
            }
            catch { }
        }

        /// <summary>
        /// Entry point for one channel switch. The fields set here are read by the async callbacks,
        /// so a second call before the first one finishes replaces them. Always returns true; the
        /// outcome arrives only through the result callback.
        /// </summary>
        internal bool PostSwitchChannel(string url, Providers.OTTBase.GetUrlBaseParams prms, Providers.OTTBase.IGetUrlBaseCommandResult resultApi, TricolorTVProvider prov)
        {
            _ResultAPi = resultApi;
            _prms = prms;
            _Provider = prov;

            LastErrorText = "";

            TryInitWebClient(_Provider.m_Host, 50000);


            // The body carries the channel list name and a zero-based channel number sent as an
            // unquoted JSON number: m_OrigenalChannelNumber 5 is sent as 4. It ends with CRLF.
            string json_data = "{" + String.Format("\"channelListId\":\"{0}\",\"channelNumber\":{1}", prms.CopyOfChannel.m_ProviderName, prms.CopyOfChannel.m_OrigenalChannelNumber - 1) +
                             "}" + "\r\n";
            TricolorTVProvider.g_Log.WriteLine(String.Format("TricolorPutCommand set channel {0} ({1})", prms.CopyOfChannel.m_Caption, json_data));
            try
            {
                if (_TcpClient != null)
                {
                    // Socket path: PUT the channel, wait half a second, request the live session,
                    // then wait again. The waits block the calling thread.
                    if (SendTcpPutCommand(json_data))
                    {
                        Thread.Sleep(500);
                        SendTcpGetRtsp();
                        Thread.Sleep(500);
                    }
                }
                else
                {
                    // Web client path: the PUT goes to url, and the chain continues in
                    // M_WebClient_UploadStringCompleted.
                    m_WebClient.UploadStringAsync(new Uri(url), "PUT", json_data);
                }
            }
            catch (Exception Ex)
            {
                // Only failures while starting the request land here; failures inside callbacks
                // are logged by their own handlers.
                TricolorTVProvider.g_Log.WriteLine("TricolorPutCommand sart error! :" + Ex);
                LastErrorText = Ex.Message;
                _ResultAPi.IGetUrlBaseCommandResult_OnFinish(_Provider, _prms, null);
            }


            return true;
        }

        /// <summary>
        /// Reads from the socket until a complete answer is seen or five seconds pass, collecting
        /// ASCII text in bufStr. Receive blocks, so the time limit is only checked between reads.
        /// Once the blank line that ends the headers arrives, the body is taken. For a chunked
        /// reply that is the second body line, the data after the first size line; otherwise it is
        /// the whole trimmed body. Returns the raw text if the status line contains 200, otherwise
        /// null.
        /// </summary>
        private string ReadTcpAnswer(out string answer_body)
        {
            answer_body = "";
            byte[] rd = new byte[1000];
            string bufStr = "";

            DateTime startTime = DateTime.UtcNow;
            do
            {

                int sz = _TcpClient.Client.Receive(rd);
                if (sz > 0)
                {
                    bufStr += Encoding.ASCII.GetString(rd, 0, sz);
                    int headerEndPos = bufStr.IndexOf("\r\n\r\n");
                    if (headerEndPos > 0) //If have header
                    {
                        string header = bufStr.Substring(0, headerEndPos);
                        string[] header_rows = header.Split(new char[] {'\n'});
                        if (header.Length < 1)
                        {
                            break; //его нет, т.к. формат неизвестен
                        }

                        // Chunked transfer is detected by the text ": chunked" appearing after the
                        // start of the header.
                        bool isChunked = header.IndexOf(": chunked") > 0;
                        if (header_rows.Length < 1)
                        {
                            break; //нет ответа
                        }
                        bool haveBodyLen = header.IndexOf("Content-Length") > 0;
                        string buf_body = bufStr.Substring(headerEndPos + 4);
                        if (buf_body.Length > 0)
                        {
                            if (isChunked) //если заголовок описывает разбитость ответа на фрагменты
                            {
                                var cl_rows = buf_body.Split(new char[] {'\n'});
                                // A chunked body with only one line so far means only the size
                                // line has arrived, so the loop waits and reads more.
                                if (cl_rows.Length > 1)
                                    answer_body = cl_rows[1].Trim();
                                else
                                {
                                    Thread.Sleep(2);
                                    continue; //ждем остальные фрагменты
                                }
                            }
                            else
                            {
                                answer_body = buf_body.Trim();
                            }
                            TricolorTVProvider.g_Log.WriteLine("TricolorPutCommand readed :" +
                                                               bufStr.ToString());
                            // Success is judged only by " 200" in the status line, as in "HTTP/1.1
                            // 200 OK".
                            return header_rows[0].IndexOf(" 200") >= 0 ? bufStr.ToString() : null;
                        }
                        else
                        {
                            // With no body, and with neither Content-Length nor chunked in the
                            // header, the answer is treated as complete and null is returned.
                            if (!haveBodyLen && !isChunked) break; //у GET запросов може и не быть тела
                        }
                    }

                }
                else
                {
                    if (sz < 0) break; //поток закрывают? это чтобы остановить цикл, т.к. ниже подразумевается жестким

                    Thread.Sleep(2); //или возможно еще придут данные. Иначе ReadBytes прочитает пустую строку
                }

            } while (DateTime.UtcNow - startTime < TimeSpan.FromSeconds(5));

            TricolorTVProvider.g_Log.WriteLine("TricolorPutCommand readed :" + bufStr);

            return null;
        }


        /// <summary>
        /// Sends a GET for the channel list on the socket. Returns true when the whole request was
        /// written, whatever the answer.
        /// </summary>
        private bool SendTcpGetChannelList()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("GET /v1.3/channels HTTP/1.1");
            sb.Append("Accept-Language: ru\n");
            sb.AppendLine(String.Format("User-Agent: {0}", LIST_USER_AGENT));
            sb.AppendLine(String.Format("Host: {0}:50000", _Provider.m_Host));
            sb.AppendLine("Connection: Keep-Alive");
            sb.AppendLine();
            byte[] rd = Encoding.ASCII.GetBytes(sb.ToString());
            int n = _TcpClient.Client.Send(rd);
            if (n == rd.Length)
            {
                string body;
                string result = ReadTcpAnswer(out body);
                return true;
            }
            else return false;
        }

        /// <summary>
        /// Sends the channel PUT on the socket. Content-Length is the string length, which equals
        /// the byte count because the text is encoded as ASCII. Returns true when the whole request
        /// was written; the reply is read, but its status does not change the result.
        /// </summary>
        private bool SendTcpPutCommand(string json_text)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("PUT /v1.3/channels/current HTTP/1.1");
            sb.AppendLine("Content-Type: application/json");
            sb.AppendLine(String.Format("User-Agent: {0}", LIST_USER_AGENT));
            sb.AppendLine(String.Format("Content-Length: {0}", json_text.Length));
            sb.AppendLine(String.Format("Host: {0}:50000", _Provider.m_Host));

            sb.AppendLine("Connection: Keep-Alive");
            sb.AppendLine();
            sb.Append(json_text);
            byte[] rd = Encoding.ASCII.GetBytes(sb.ToString());
            int n = _TcpClient.Client.Send(rd);
            if (n == rd.Length)
            {
                string body;
                string result = ReadTcpAnswer(out body);

                return true;
            }
            else return false;
        }

        /// <summary>
        /// Requests the live streaming session and reports the href parsed from the reply body. A
        /// non-200 or missing reply reports null and adds the body to the error text.
        /// </summary>
        private void SendTcpGetRtsp()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("GET /v1.3/streaming/sessions/live HTTP/1.1");
            sb.AppendLine("Connection: Keep-Alive");
            sb.AppendLine(String.Format("User-Agent: {0}", PLAYBACK_USER_AGENT));
            sb.AppendLine(String.Format("Host: {0}:50000", _Provider.m_Host));
            sb.AppendLine();
            byte[] rd = Encoding.ASCII.GetBytes(sb.ToString());
            int n = _TcpClient.Client.Send(rd);
            if (n == rd.Length)
            {
                string body;
                string result = ReadTcpAnswer(out body);
                if (result != null)
                {
                    string url = TricolorParsers.ParseJsonWithUrl(body);
                    TricolorTVProvider.g_Log.WriteLine("result link: " + (url == null ? "NULL" : url));
                    _ResultAPi.IGetUrlBaseCommandResult_OnFinish(_Provider, _prms, url);
                    if (url == null)
                    {
                        LastErrorText = PEMain.st.GetString(EStrings.Network_State_AnswerNotRecognized);
                    }
                }
                else
                {
                    LastErrorText = PEMain.st.GetString(EStrings.Network_State_AnswerNotRecognized) + " " + body;
                    _ResultAPi.IGetUrlBaseCommandResult_OnFinish(_Provider, _prms, null);
                }
            }
        }
    }
}
