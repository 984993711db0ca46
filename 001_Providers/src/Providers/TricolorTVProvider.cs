using System.Collections.Generic;
using BaseTypes;
using ExchangeHub;
using Providers.Devices;
using Providers.OTTBase;

namespace Providers
{
    /// <summary>
    /// Channels of a satellite receiver on the local network: its channel list comes from the
    /// receiver's web service (m_Host, option "Host"; port 50000 unless m_Host names one), and
    /// opening a channel switches the receiver to it and plays its live stream.
    /// </summary>
    public class TricolorTVProvider : BaseNetProvider
    {
        static readonly Tools.Log g_NoLog = new Tools.Log(null, null, false);

        public static Tools.Log g_Log => ProvidersManager._m.g_Log ?? g_NoLog;

        /// <summary>
        /// Address of the receiver ("192.168.0.100" or "host:port").
        /// </summary>
        public string m_Host = "";

        private Tricolor.TricolorPutCommand m_PutCommand = new Tricolor.TricolorPutCommand();

        public TricolorTVProvider(ProviderType pt)
            : base(NetProviders.g_Tricolor.m_BaseDeviceID, pt)
        {
        }

        private string GetBaseUrl()
        {
            string host = (m_Host ?? "").Trim();
            return "http://" + host + (host.IndexOf(':') >= 0 ? "" : ":50000");
        }

        /// <summary>
        /// Address of the live stream session of the receiver.
        /// </summary>
        public string GetLiveUrl()
        {
            return GetBaseUrl() + "/v1.3/streaming/sessions/live";
        }

        internal string GetChannelListUrl()
        {
            return GetBaseUrl() + "/v1.3/channels";
        }

        /// <summary>
        /// The receiver's page (TricolorReceiverProperties): its host.
        /// </summary>
        public override void ShowDialog(ProvidersEngine.MyDialogOwner owner, ProvidersEngine.DialogResultAction result_action)
        {
            PEMain.st.Dialogs.TricolorOptionsDlg(owner, this, result_action);
        }

        public override bool IsRequestSetup()
        {
            return string.IsNullOrEmpty(m_Host);
        }

        public override void GetTaskListForProviderUpdate(UpdateProviderRequestParams p)
        {
            if (p.bNeedChannelList && CheckUpdateInterval(p, "ch"))
                p.Result.Add(new Tricolor.TricolorChannelListTask(this, p.ForceMode));
        }

        public override bool ScanOrUpdate(ProvidersEngine.MyDialogOwner parent, List<Task> tasks, bool forscan)
        {
            tasks.Add(new Tricolor.TricolorChannelListTask(this, Task.EForceMode.ShowError | Task.EForceMode.UpdateIfSame));
            return true;
        }

        /// <summary>
        /// Switches the receiver to the channel; the live URL goes to resultApi (null on failure).
        /// </summary>
        public override bool UpdateDynamicUrlBeforeOpenChannel(GetUrlBaseParams prms, IGetUrlBaseCommandResult resultApi, bool forceNewSession)
        {
            return m_PutCommand.PostSwitchChannel(GetBaseUrl() + "/v1.3/channels/current", prms, resultApi, this);
        }

        internal override void Save(ProvidersConfigFile ini, string key)
        {
            base.Save(ini, key);
            ini.WriteString(key, "Host", m_Host);
        }

        internal override void Load(ProvidersConfigFile ini, string key)
        {
            m_Host = ini.ReadString(key, "Host", m_Host);
            base.Load(ini, key);
        }
    }
}
