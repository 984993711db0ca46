/*
 * Resolves a Stalker portal stream URL, using one request for live channels and a short sequence
 * of requests for VOD. For live channels, a create_link call is sent and the reply's cmd or url is
 * turned into a playable address. For VOD, m_Step drives a create_link call followed by a
 * get_ordered_list call, and isNeedRepeat asks the caller to run the command again. m_NextUrl lets
 * a reply replace the command sent in the next request. All of this state lives in the instance
 * fields and is never reset.
 */
using System;
using System.Collections.Generic;
using System.IO;
using BaseTypes;
using Tools;

namespace Providers.Stalker.API
{
    class GetUrlCommand : OTTBase.GetUrlBaseCommand
    {
        private StalkerApiManager ApiManager
        {
            get { return (StalkerApiManager)ApiManagerBase; }
        }

        /// <summary>
        /// Counts the replies handled so far and reaches 2 once the ordered-list reply has produced
        /// a URL. GetNewUrlFromResultText moves it and MakeUrl reads it.
        /// </summary>
        private int m_Step = 0;
        /// <summary>
        /// URL from the first create_link reply; when the VOD sequence ends, it wins over
        /// m_Step3Url whenever it is not empty.
        /// </summary>
        private string m_Step1Url = "";
        private string m_Step2Url = "";
        private string m_Step3Url = "";
        /// <summary>
        /// Command taken from an earlier reply. When it is set, it replaces the channel's own
        /// command and is not split for a series number.
        /// </summary>
        private string m_NextUrl = "";

        internal GetUrlCommand(OTTBase.ApiManagerBase m, OTTBase.GetUrlBaseParams prms, OTTBase.IGetUrlBaseCommandResult resultApi)
            : base(m, prms, resultApi)
        {
        }

        public override Dictionary<string, string> GetExtHeaders()
        {
            return ApiManager.GetExtHeaders(false);
        }

        protected override string MakeUrl()
        {
            Channel channel = m_Params.OriginalChannel;
            // The first character of the channel URL is dropped before use.
            string cmd = m_NextUrl == "" ? channel.m_Url.Substring(1) : m_NextUrl;
            // An episode of a series goes as its season's command and its number ("cmd|episode").
            string series = "";
            // For example, "movie|4" sends cmd "movie" with series=4.
            int bar = m_NextUrl == "" ? cmd.LastIndexOf('|') : -1;
            if (bar >= 0)
            {
                series = cmd.Substring(bar + 1);
                cmd = cmd.Substring(0, bar);
            }
            if (cmd.Length > 7 && cmd.Substring(0, 7) == "ffmpeg ")
            {
                cmd = "ffmpeg " + cmd.Substring(7).Replace(" ", "");
            }
            else if (cmd.Length > 4 && cmd.Substring(0, 5) == "ffrt ")
            {
                cmd = "ffrt " + cmd.Substring(5).Replace(" ", "");
            }
            cmd = System.Web.HttpUtility.UrlEncode(cmd);

            string url = "";
            switch (m_OttID.Type)
            {
                case EOttIdType.Ch_number:
                    url = string.Format(@"{0}/server/load.php?type=itv&action=create_link&cmd={1}&JsHttpRequest=1-xml", ApiManager.GetStalkerAPIUrl(), cmd);
                    break;
                case EOttIdType.Ch_id:
                    // Step 0 asks for a link, and so does step 2, which is reached only when the
                    // ordered-list reply gave no URL. Step 1 asks for the movie's ordered list by
                    // its id.
                    if (m_Step == 0 || m_Step == 2)
                    {
                        url = string.Format(@"{0}/server/load.php?type=vod&action=create_link&cmd={1}&series={2}&forced_storage=&disable_ad=0&download=0&force_ch_link_check=0&JsHttpRequest=1-xml", ApiManager.GetStalkerAPIUrl(), cmd, series);
                    }
                    else
                    {
                        url = string.Format(@"{0}/server/load.php?type=vod&action=get_ordered_list&movie_id={1}&JsHttpRequest=1-xml", ApiManager.GetStalkerAPIUrl(), channel.m_ID.OttID.AsString());
                    }
                    break;
            }
            ApiManagerBase.m_Log.WriteLine("req URL :" + url);
            return url;
        }

        protected override OTTBase.GetUrlBaseCommand.ENewUrlResult GetNewUrlFromResultText(string text, out string url, out string err, out bool isNeedRepeat)
        {
            err = "";
            url = null;
            // With logging on, each raw reply is saved to a file named after the current UTC tick
            // count.
            if (ApiManagerBase.m_Log.IsLogEnabled)
            {
                string fileName = Path.Combine(PEMain.st.InitParameters.LogsPath.GetPath(), string.Format("GetURL {0}.json", DateTime.UtcNow.Ticks));
                File.WriteAllText(fileName, text);
            }

            OTTBase.GetUrlBaseCommand.ENewUrlResult result = OTTBase.GetUrlBaseCommand.ENewUrlResult.Error;
            try
            {
                string id = "";
                string videoId = "";
                bool needFileUrl = false;
                JsonReader reader = new JsonReader(text);
                while (reader.Read())
                {
                    if (reader.Token != JsonReader.EToken.String)
                        continue;

                    switch (CfgString.ToLower(reader.PropertyName))
                    {
                        case "error":
                            err = reader.Value;
                            break;
                        case "video_id":
                            videoId = reader.Value;
                            break;
                        case "id":
                            id = reader.Value;
                            break;
                        case "url":
                        case "cmd":
                            url = reader.Value;
                            if (url == "")
                                break;

                            // For VOD, an ffrt reply is not returned as the stream; the text after
                            // the prefix becomes the command for the next create_link request.
                            if (m_OttID.Type != EOttIdType.Ch_number && url.Length > 4 && url.Substring(0, 5) == "ffrt ")
                            {
                                m_NextUrl = url.Substring(5);
                            }
                            else
                            {
                                if (url.Length > 6 && url.Substring(0, 7) == "ffmpeg ")
                                {
                                    // A URL that ends exactly in variant.m3u8 before step 2 means
                                    // the file form of the link is requested instead, once id and
                                    // video_id are known.
                                    int variantPos = url.IndexOf("variant.m3u8");
                                    if (variantPos > 0 && m_Step < 2 && url.Length == variantPos + 12)
                                        needFileUrl = true;
                                    url = url.Substring(7);
                                    m_Step2Url = url;
                                }
                                // Only a URL from the ordered-list reply moves step 1 on to 2.
                                if (m_Step == 1)
                                    m_Step++;

                                int hostPos = url.IndexOf("://:/");
                                if (hostPos >= 0)
                                {
                                    url = MyUrl.CombineUrl(ApiManager.GetStalkerAPIUrl(), url.Substring(hostPos + 4));
                                }
                                else if (m_Params.UtcStartTime != DateTime.MinValue && m_Params.OriginalChannel.m_CatchupType != 0)
                                {
                                    if (ApiManagerBase.m_Log.IsLogEnabled)
                                        ApiManagerBase.m_Log.WriteLine("Archive: " + m_Params.OriginalChannel.m_CatchupType.ToString());
                                    // With a start time and a catchup type set, the address is
                                    // rewritten for archive playback.
                                    url = IPTV.CatchupUrlGenerator.Gen(url, m_Params.OriginalChannel, m_Params.OriginalChannel.m_CatchupType, m_Params.UtcStartTime);
                                }
                            }
                            result = OTTBase.GetUrlBaseCommand.ENewUrlResult.OK;
                            break;
                    }
                }

                // The channel command gets its video_id replaced by "file_" plus id and is sent
                // next. Stepping back means the final increment leaves m_Step at its old value, so
                // the same step repeats and m_Step1Url is not recorded for this reply.
                if (needFileUrl && !string.IsNullOrEmpty(id) && !string.IsNullOrEmpty(videoId))
                {
                    m_NextUrl = m_Params.OriginalChannel.m_Url.Substring(1).Replace(videoId, "file_" + id);
                    url = m_NextUrl;
                    m_Step--;
                }
            }
            catch (Exception ex)
            {
                err = "Crash in GetUrlCommand json parser";
                ApiManagerBase.m_Log.WriteLine(err + ex.ToString());
            }

            // Step 0 records the link reply and step 2 records the ordered-list reply.
            if (m_Step == 0)
                m_Step1Url = url;
            if (m_Step == 2)
                m_Step3Url = url;

            // VOD repeats until step 2 is reached, and at the end the first link replaces the
            // ordered-list URL whenever it is not empty. Live channels never repeat.
            isNeedRepeat = m_OttID.Type != EOttIdType.Ch_number && m_Step < 2;
            if (m_OttID.Type != EOttIdType.Ch_number && m_Step >= 2)
            {
                if (!string.IsNullOrEmpty(m_Step3Url))
                    url = m_Step3Url;
                if (!string.IsNullOrEmpty(m_Step1Url))
                    url = m_Step1Url;
            }
            m_Step++;
            return result;
        }
    }
}
