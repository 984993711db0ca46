/*
 * Keeps the settings of one user playlist provider and saves and loads them under a config key. It
 * turns an update request into a playlist download task plus one guide download task per filled
 * guide link. Applying a downloaded list imports the channels, rebuilds the header guide links in
 * the free slots, and queues guide downloads for header links that were not there before. There
 * are two kinds of guide link: links entered by the user are saved, while links marked bFromM3u
 * are never saved and are rebuilt on each apply.
 */
using System.Collections.Generic;
using BaseTypes;
using BaseTypes.ChannelsTreeFormat;
using NoPCL;

namespace Providers
{
    /// <summary>
    /// A provider whose channels come from a playlist URL set by the user (M3U/XSPF/W3U), with up
    /// to two guide links.
    /// </summary>
    public class CustomListProvider : BaseNetProvider, IAutoUpdateInterface
    {
        /// <summary>
        /// Set by a customization: guide links of the playlist header are not taken.
        /// </summary>
        public static bool g_Custom_SkipGuideLinksFromM3u = false;

        /// <summary>
        /// A guide link; bFromM3u marks a link taken from the playlist header, which the user does
        /// not edit.
        /// </summary>
        public class XmlTvLink
        {
            public string Url = "";
            public bool bFromM3u = false;
        }

        protected string m_Url = "";
        /// <summary>
        /// There are exactly two slots, and AddEpgSourceUrlIfNew and SetGuideLinksFromM3u fill
        /// whichever is empty first. SetGuideLinksFromM3u may swap in a new object, so a reference
        /// to a link taken earlier can go stale.
        /// </summary>
        public XmlTvLink m_XmlTvLink1 = new XmlTvLink();
        public XmlTvLink m_XmlTvLink2 = new XmlTvLink();
        /// <summary>
        /// Code page of the playlist, 0 = detect.
        /// </summary>
        public int m_Codepage = 0;
        public bool m_bImportChannelsAsRadio = false;
        /// <summary>
        /// Channels with the same name are joined into one channel with several links.
        /// </summary>
        public bool m_bOneChannelIfNameName = false;
        /// <summary>
        /// Guide links of the playlist header (url-tvg) are taken into the free links.
        /// </summary>
        public bool m_bImportXmlTVFromM3u = true;
        /// <summary>
        /// Archive scheme of the list's channels (for channels whose entry names none).
        /// </summary>
        public ECatchupType m_CatchupType = ECatchupType.TypeNone;
        /// <summary>
        /// 0 = the default interval of the task manager.
        /// </summary>
        public int m_IntervalBetweenUpdatesInMinutes = 0;
        /// <summary>
        /// UDP-to-HTTP proxy for multicast lists.
        /// </summary>
        public bool m_bProxyEnable = false;
        public string m_ProxyHost = "";
        public int m_ProxyPort = 0;
        protected ELogoSourceOfProvider m_LogoSource = ELogoSourceOfProvider.None;

        public CustomListProvider(DeviceIDWT devID, ProviderType pt)
            : base(devID, pt)
        {
        }

        public int M3uCodepage
        {
            get { return m_Codepage; }
            set { m_Codepage = value; }
        }

        public override ELogoSourceOfProvider GetLogoSourceOfProvider()
        {
            return m_LogoSource;
        }

        public void SetLogoSourceOfProvider(ELogoSourceOfProvider t)
        {
            m_LogoSource = t;
        }

        protected override int GetUpdateIntervalInMinutes()
        {
            // A zero or negative setting falls back to the base class interval; for example, 0
            // gives the base value and 30 gives 30 minutes.
            return m_IntervalBetweenUpdatesInMinutes > 0 ? m_IntervalBetweenUpdatesInMinutes : base.GetUpdateIntervalInMinutes();
        }

        public string GetChannelListM3uUrl()
        {
            return m_Url;
        }

        public void SetUrl(string url)
        {
            // Null becomes an empty string, so later IsNullOrEmpty checks and the config writer
            // see "" rather than null.
            m_Url = url ?? "";
        }

        /// <summary>
        /// Puts a guide URL into the first free link unless one of the links has it already.
        /// </summary>
        public void AddEpgSourceUrlIfNew(string url)
        {
            if (string.IsNullOrEmpty(url))
                return;
            // A URL already in either slot is ignored, and when both slots are full a new URL is
            // dropped silently. For example, links "a" and "b" plus "c" stay "a" and "b".
            if (m_XmlTvLink1.Url == url || m_XmlTvLink2.Url == url)
                return;
            if (string.IsNullOrEmpty(m_XmlTvLink1.Url))
                m_XmlTvLink1.Url = url;
            else if (string.IsNullOrEmpty(m_XmlTvLink2.Url))
                m_XmlTvLink2.Url = url;
        }

        public override AvailableFunctions GetAvailableFunctions()
        {
            return AvailableFunctions.SubChannels | AvailableFunctions.SavePlaylist | AvailableFunctions.TsDemux | AvailableFunctions.Guide;
        }

        public override void SetDefaultChannelTreeParams(TreeParams p)
        {
            // Base defaults are applied first, then this provider's overrides: network grouping,
            // ordinary sort, and channel numbers taken from the playlist file.
            base.SetDefaultChannelTreeParams(p);
            p.m_GroupType = EGroupType.Net;
            p.m_SortType = ESortType.Ordinary;
            p.m_ChannelNumberMode = EChannelNumberMode.FromListFile;
        }

        public override bool IsRequestEpgAliases()
        {
            return true;
        }

        internal override void Save(ProvidersConfigFile ini, string key)
        {
            base.Save(ini, key);
            ini.WriteString(key, "Url", m_Url);
            // Header links are written as empty strings, so only user-entered guide links persist.
            // After Load, header links come back only when a later applied playlist supplies them.
            ini.WriteString(key, "Guide1", m_XmlTvLink1.bFromM3u ? "" : m_XmlTvLink1.Url);
            ini.WriteString(key, "Guide2", m_XmlTvLink2.bFromM3u ? "" : m_XmlTvLink2.Url);
            ini.WriteInt(key, "Codepage", m_Codepage);
            ini.WriteBool(key, "AsRadio", m_bImportChannelsAsRadio);
            ini.WriteBool(key, "OneChannelIfSameName", m_bOneChannelIfNameName);
            ini.WriteBool(key, "GuideFromM3u", m_bImportXmlTVFromM3u);
            ini.WriteInt(key, "Catchup", (int)m_CatchupType);
            ini.WriteInt(key, "UpdateInterval", m_IntervalBetweenUpdatesInMinutes);
            ini.WriteBool(key, "ProxyEnable", m_bProxyEnable);
            ini.WriteString(key, "ProxyHost", m_ProxyHost);
            ini.WriteInt(key, "ProxyPort", m_ProxyPort);
            ini.WriteInt(key, "LogoSource", (int)m_LogoSource);
            ini.WriteString(key, "UserAgent", ProviderParams.m_UserAgent);
        }

        internal override void Load(ProvidersConfigFile ini, string key)
        {
            base.Load(ini, key);
            m_Url = ini.ReadString(key, "Url", m_Url);
            // Guide links are read into locals and copied only when non-empty, so an empty stored
            // value leaves the current link. Loaded links keep bFromM3u false, because only user
            // links were saved.
            string g1 = ini.ReadString(key, "Guide1", "");
            string g2 = ini.ReadString(key, "Guide2", "");
            if (!string.IsNullOrEmpty(g1)) m_XmlTvLink1.Url = g1;
            if (!string.IsNullOrEmpty(g2)) m_XmlTvLink2.Url = g2;
            m_Codepage = ini.ReadInt(key, "Codepage", m_Codepage);
            m_bImportChannelsAsRadio = ini.ReadBool(key, "AsRadio", m_bImportChannelsAsRadio);
            m_bOneChannelIfNameName = ini.ReadBool(key, "OneChannelIfSameName", m_bOneChannelIfNameName);
            m_bImportXmlTVFromM3u = ini.ReadBool(key, "GuideFromM3u", m_bImportXmlTVFromM3u);
            m_CatchupType = (ECatchupType)ini.ReadInt(key, "Catchup", (int)m_CatchupType);
            m_IntervalBetweenUpdatesInMinutes = ini.ReadInt(key, "UpdateInterval", m_IntervalBetweenUpdatesInMinutes);
            m_bProxyEnable = ini.ReadBool(key, "ProxyEnable", m_bProxyEnable);
            m_ProxyHost = ini.ReadString(key, "ProxyHost", m_ProxyHost);
            m_ProxyPort = ini.ReadInt(key, "ProxyPort", m_ProxyPort);
            m_LogoSource = (ELogoSourceOfProvider)ini.ReadInt(key, "LogoSource", (int)m_LogoSource);
            ProviderParams.m_UserAgent = ini.ReadString(key, "UserAgent", ProviderParams.m_UserAgent);
        }

        /// <summary>
        /// The playlist download (M3uDownloaderTask, applied by IAutoUpdateInterface) and, with
        /// p.bNeedEpg, one guide download per guide link.
        /// </summary>
        public override void GetTaskListForProviderUpdate(ExchangeHub.UpdateProviderRequestParams p)
        {
            // When CheckUpdateInterval returns false for the "ch" key, nothing is queued, neither
            // playlist nor guide.
            if (!CheckUpdateInterval(p, "ch"))
                return;
            // This is true only for the Manual interval mode, and it is passed on to every task
            // made here.
            bool manual = p.IntervalMode == ExchangeHub.UpdateProviderRequestParams.EIntervalMode.Manual;
            // An empty URL queues no playlist task even when a channel list is requested; guide
            // links are handled independently below.
            if (p.bNeedChannelList && !string.IsNullOrEmpty(m_Url))
            {
                p.Result.Add(new ExchangeHub.M3uDownloaderTask(this, p.ForceMode, m_Url, manual));
            }
            if (p.bNeedEpg)
            {
                // Each non-empty link, whether user or header, gets its own guide task, whose
                // alias comes from XmlTvSource.GetAlias for that URL.
                foreach (XmlTvLink link in new XmlTvLink[] { m_XmlTvLink1, m_XmlTvLink2 })
                {
                    if (string.IsNullOrEmpty(link.Url))
                        continue;
                    ExchangeHub.XmlTvSource src = new ExchangeHub.XmlTvSource();
                    src.Url = link.Url;
                    p.Result.Add(new ExchangeHub.GuideDownloaderTask(src, this, p.ForceMode, src.GetAlias(), manual, GetCaption()));
                }
            }
        }

        #region IAutoUpdateInterface
        public string IAutoUpdateInterface_GetCaption() { return GetCaption(); }
        public string IAutoUpdateInterface_GetChannelListUrlForDownload() { return m_Url; }
        public string IAutoUpdateInterface_GetChannelListUrlAsUserEnter() { return m_Url; }
        /// <summary>
        /// The local copy is named from GetTranponderListID, so the name follows this provider's
        /// device ID.
        /// </summary>
        public PclFile IAutoUpdateInterface_GetLocalFileName() { return IPTV.M3uLocalCopes.GetLocalFileName(GetTranponderListID()); }

        /// <summary>
        /// Reads the playlist (M3U, XSPF or W3U) and imports its channels; guide links of the
        /// playlist header go to the free links (marked bFromM3u).
        /// </summary>
        public bool IAutoUpdateInterface_ApplyChannelListFile(PclFile local_file, List<ExchangeHub.Task> newTasks, ExchangeHub.Task.EForceMode fm, bool fileIsSame, ref string errorOrNull, bool isManual)
        {
            ChList.Import.ImportParams pr = new ChList.Import.ImportParams();
            pr.File = local_file ?? IAutoUpdateInterface_GetLocalFileName();
            pr.DevID = GetDeviceIDWT();
            pr.Codepage = m_Codepage;
            pr.bIsRadioChannels = m_bImportChannelsAsRadio;
            pr.bToOneChannelIfSameName = m_bOneChannelIfNameName;
            pr.bImportEpgAlias = true;
            pr.EpgUrl = m_Url;
            BaseNetProviderType bt = GetBaseNetProviderType();
            // The provider type's guide shift is passed only when a base type exists; otherwise
            // ImportParams keeps its own value.
            if (bt != null)
                pr.EpgShiftFromProvider = bt.ProviderEpgShift;
            ChList.Import.M3uFormat.M3uFileInfo info = new ChList.Import.M3uFormat.M3uFileInfo();
            List<Channel> channels = ChList.Import.ListFormatsManager.Import(pr, info);
            // A null result and the no-file flag both end with the same message and false, before
            // any setting or guide link changes.
            if (channels == null || pr.bNoFileError)
            {
                errorOrNull = "File not found: " + pr.File.GetLongFileName();
                return false;
            }
            // An empty list is also a failure, so ImportChannels is never called with zero
            // channels.
            if (channels.Count == 0)
            {
                errorOrNull = "No channels in the list";
                return false;
            }
            // The list-wide scheme is only a default: channels whose entry set their own scheme
            // keep it, and TypeNone here leaves every channel as parsed.
            if (m_CatchupType != ECatchupType.TypeNone)
            {
                foreach (Channel ch in channels)
                {
                    if (ch.m_CatchupType == ECatchupType.TypeNone)
                        ch.m_CatchupType = m_CatchupType;
                }
            }
            if (m_bImportXmlTVFromM3u && !g_Custom_SkipGuideLinksFromM3u)
            {
                // known is captured before the header is applied, so it holds the links from
                // before this apply. For example, a header that repeats link "h1" finds it in
                // known, and no second task is queued.
                List<string> known = new List<string>() { m_XmlTvLink1.Url, m_XmlTvLink2.Url };
                SetGuideLinksFromM3u(info.EpgUrl);
                // a link the header gives for the first time was not known when the update was
                // queued: its guide is downloaded now
                foreach (XmlTvLink link in new XmlTvLink[] { m_XmlTvLink1, m_XmlTvLink2 })
                {
                    // User links are skipped here because GetTaskListForProviderUpdate queues them
                    // whenever a guide is requested.
                    if (!link.bFromM3u || known.Contains(link.Url))
                        continue;
                    ExchangeHub.XmlTvSource src = new ExchangeHub.XmlTvSource();
                    src.Url = link.Url;
                    newTasks.Add(new ExchangeHub.GuideDownloaderTask(src, this, fm, src.GetAlias(), isManual, GetCaption()));
                }
            }

            // Channels are imported without a dialog, only after every failure check and the guide
            // link update have passed.
            ChList.ImportChannelsParams ip = new ChList.ImportChannelsParams(channels, this, ChList.EUpdateChannelsMode.UpdateWithoutDialog);
            ChList.ChannelList._m.ImportChannels(ip, true);
            ExchangeHub.TaskReportManager._m.AddImportChannelsReportIfNeed(GetCaption(), ip);
            return true;
        }

        /// <summary>
        /// Header guide URLs (comma separated) replace the links taken from the header before;
        /// links entered by the user stay.
        /// </summary>
        void SetGuideLinksFromM3u(string epgUrls)
        {
            // Header links are replaced by fresh empty objects first, so a link dropped from the
            // header disappears. User links stay and still block duplicates.
            if (m_XmlTvLink1.bFromM3u) m_XmlTvLink1 = new XmlTvLink();
            if (m_XmlTvLink2.bFromM3u) m_XmlTvLink2 = new XmlTvLink();
            if (string.IsNullOrEmpty(epgUrls))
                return;
            // For example, take user link1 "u1", header link2 "h1" and header text "h2, u1 ,h3".
            // Link2 is reset and "h2" fills it, marked as a header link. "u1" is skipped as a
            // duplicate, and "h3" finds no free slot, so the loop stops.
            foreach (string u in epgUrls.Split(','))
            {
                string url = u.Trim();
                if (url.Length == 0 || m_XmlTvLink1.Url == url || m_XmlTvLink2.Url == url)
                    continue;
                // Picks the first empty slot, link1 before link2; null means both are taken, so no
                // later URL can fit.
                XmlTvLink link = string.IsNullOrEmpty(m_XmlTvLink1.Url) ? m_XmlTvLink1 : string.IsNullOrEmpty(m_XmlTvLink2.Url) ? m_XmlTvLink2 : null;
                if (link == null)
                    break;
                link.Url = url;
                link.bFromM3u = true;
            }
        }

        public void IAutoUpdateInterface_OnSkipSameFile(PclFile localFile) { }
        public void IAutoUpdateInterface_OnError(ExchangeHub.Task.EResult result) { }

        public void IAutoUpdateInterface_ShowOptionsDialogAfterError()
        {
            ShowDialog(null, null);
        }

        /// <summary>
        /// The remote time is checked only when an earlier copy exists and the update is not forced.
        /// </summary>
        public bool IAutoUpdateInterface_IsRequestCheckTime(ExchangeHub.Task.EForceMode force)
        {
            // Either force flag alone turns the remote time check off. Otherwise the check is
            // requested only when a local copy exists to compare with.
            if ((force & (ExchangeHub.Task.EForceMode.UpdateIfSame | ExchangeHub.Task.EForceMode.ShowNoResult)) != 0)
                return false;
            return IAutoUpdateInterface_GetLocalFileName().IsExists();
        }

        public DeviceID IAutoUpdateInterface_GetProviderDeviceID() { return GetDeviceID(); }
        #endregion

        public override bool ScanOrUpdate(ProvidersEngine.MyDialogOwner parent, List<ExchangeHub.Task> tasks, bool forscan)
        {
            // The request always forces ShowError and UpdateIfSame, asks for both the list and the
            // guide, and still passes through the interval check in GetTaskListForProviderUpdate.
            // Parent and forscan do not change it, and true is returned even when nothing is
            // queued.
            ExchangeHub.UpdateProviderRequestParams p = new ExchangeHub.UpdateProviderRequestParams(tasks, ExchangeHub.Task.EForceMode.ShowError | ExchangeHub.Task.EForceMode.UpdateIfSame);
            p.bNeedChannelList = true;
            p.bNeedEpg = true;
            p.IntervalMode = ExchangeHub.UpdateProviderRequestParams.EIntervalMode.FromSettings;
            GetTaskListForProviderUpdate(p);
            return true;
        }

        public override Satellite.CTransponderListID GetTranponderListID()
        {
            // The ID text is the full device ID as eight upper-case hex digits; for example,
            // 0x1A2B gives "00001A2B".
            return new Satellite.CTransponderListID(GetTunerType(), GetDeviceID().All.ToString("X8"));
        }

        public override void ShowDialog(ProvidersEngine.MyDialogOwner owner, ProvidersEngine.DialogResultAction result_action)
        {
            PEMain.st.Dialogs.IptvOptionsDlg(owner, this, result_action);
        }
    }
}
