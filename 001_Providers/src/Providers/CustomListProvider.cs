using System.Collections.Generic;
using BaseTypes;
using BaseTypes.ChannelsTreeFormat;

namespace Providers
{
    /// <summary>
    /// A provider whose channels come from a playlist URL set by the user (M3U/XSPF/W3U), with up
    /// to two guide links.
    /// </summary>
    public class CustomListProvider : BaseNetProvider
    {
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
        public XmlTvLink m_XmlTvLink1 = new XmlTvLink();
        public XmlTvLink m_XmlTvLink2 = new XmlTvLink();
        /// <summary>
        /// Code page of the playlist, 0 = detect.
        /// </summary>
        public int m_Codepage = 0;
        public bool m_bImportChannelsAsRadio = false;

        public CustomListProvider(DeviceIDWT devID, ProviderType pt)
            : base(devID, pt)
        {
        }

        public string GetChannelListM3uUrl()
        {
            return m_Url;
        }

        public void SetUrl(string url)
        {
            m_Url = url ?? "";
        }

        /// <summary>
        /// Puts a guide URL into the first free link unless one of the links has it already.
        /// </summary>
        public void AddEpgSourceUrlIfNew(string url)
        {
            if (string.IsNullOrEmpty(url))
                return;
            if (m_XmlTvLink1.Url == url || m_XmlTvLink2.Url == url)
                return;
            if (string.IsNullOrEmpty(m_XmlTvLink1.Url))
                m_XmlTvLink1.Url = url;
            else if (string.IsNullOrEmpty(m_XmlTvLink2.Url))
                m_XmlTvLink2.Url = url;
        }

        /// <summary>
        /// True when no other tuner of the tree shares this provider's network base.
        /// </summary>
        public bool IsOnlyOneProviderTypeWithSameNetBase()
        {
            int n = 0;
            foreach (ProviderType pt in TvSourcesManager._m.GetProvidersForDeviceOptions())
            {
                if (pt.GetDeviceID().IsSameNetBase(GetDeviceID()))
                    n++;
            }
            return n <= 1;
        }

        public override AvailableFunctions GetAvailableFunctions()
        {
            return AvailableFunctions.SubChannels | AvailableFunctions.SavePlaylist | AvailableFunctions.TsDemux | AvailableFunctions.Guide;
        }

        public override void SetDefaultChannelTreeParams(TreeParams p)
        {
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
            ini.WriteString(key, "Guide1", m_XmlTvLink1.bFromM3u ? "" : m_XmlTvLink1.Url);
            ini.WriteString(key, "Guide2", m_XmlTvLink2.bFromM3u ? "" : m_XmlTvLink2.Url);
            ini.WriteInt(key, "Codepage", m_Codepage);
            ini.WriteBool(key, "AsRadio", m_bImportChannelsAsRadio);
        }

        internal override void Load(ProvidersConfigFile ini, string key)
        {
            base.Load(ini, key);
            m_Url = ini.ReadString(key, "Url", m_Url);
            string g1 = ini.ReadString(key, "Guide1", "");
            string g2 = ini.ReadString(key, "Guide2", "");
            if (!string.IsNullOrEmpty(g1)) m_XmlTvLink1.Url = g1;
            if (!string.IsNullOrEmpty(g2)) m_XmlTvLink2.Url = g2;
            m_Codepage = ini.ReadInt(key, "Codepage", m_Codepage);
            m_bImportChannelsAsRadio = ini.ReadBool(key, "AsRadio", m_bImportChannelsAsRadio);
        }

        public override void GetTaskListForProviderUpdate(ExchangeHub.UpdateProviderRequestParams p)
        {
            // FILL: when CheckUpdateInterval(p, "ch") and p.bNeedChannelList and m_Url is set, add
            // a download task for the playlist (to Providers.IPTV.M3uLocalCopes.GetLocalFileName(
            // GetTranponderListID())) whose OnFinish imports it with
            // ChList.Import.ListFormatsManager.Import (ImportParams: DevID = GetDeviceIDWT(),
            // Codepage = m_Codepage, bIsRadioChannels = m_bImportChannelsAsRadio, EpgUrl = m_Url,
            // EpgShiftFromProvider = GetBaseNetProviderType().ProviderEpgShift) and
            // ChList.ChannelList._m.ImportChannels; header guide URLs go to the links with
            // bFromM3u. With p.bNeedEpg add an ExchangeHub.GuideDownloaderTask per guide link.
            // Callers: ProvidersManager.GetTaskListForUpdateAllProviders, ScanOrUpdate.
            throw new System.NotImplementedException("FILL");
        }

        public override bool ScanOrUpdate(ProvidersEngine.MyDialogOwner parent, List<ExchangeHub.Task> tasks, bool forscan)
        {
            ExchangeHub.UpdateProviderRequestParams p = new ExchangeHub.UpdateProviderRequestParams(tasks, ExchangeHub.Task.EForceMode.ShowError | ExchangeHub.Task.EForceMode.UpdateIfSame);
            p.bNeedChannelList = true;
            p.bNeedEpg = true;
            p.IntervalMode = ExchangeHub.UpdateProviderRequestParams.EIntervalMode.FromSettings;
            GetTaskListForProviderUpdate(p);
            return true;
        }

        public override Satellite.CTransponderListID GetTranponderListID()
        {
            return new Satellite.CTransponderListID(GetTunerType(), GetDeviceID().All.ToString("X8"));
        }

        public override void ShowDialog(ProvidersEngine.MyDialogOwner owner, ProvidersEngine.DialogResultAction result_action)
        {
            PEMain.st.Dialogs.IptvOptionsDlg(owner, this, result_action);
        }
    }
}
