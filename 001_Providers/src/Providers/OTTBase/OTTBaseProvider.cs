using System.Collections.Generic;
using BaseTypes;

namespace Providers.OTTBase
{
    /// <summary>
    /// Provider of an OTT service (login, channel list, guide and stream URLs through the service
    /// API of its ApiManagerBase).
    /// </summary>
    public class OTTBaseProvider : BaseNetProvider
    {
        /// <summary>
        /// Receives the account settings the service sent.
        /// </summary>
        public delegate void OnReceiveSettinsEventHandler(SessionSettings ss);

        public OTTBaseProvider(DeviceIDWT devID, ProviderType pt)
            : base(devID, pt)
        {
        }

        public OTTBaseProviderType GetOTTBaseProviderType()
        {
            return GetProviderType() as OTTBaseProviderType;
        }

        public ApiManagerBase GetApiManager()
        {
            OTTBaseProviderType pt = GetOTTBaseProviderType();
            return pt == null ? null : pt.GetApiManager();
        }

        public override bool IsDymanicEpgRequest()
        {
            return true;
        }

        public override bool IsRequestSetup()
        {
            OTTBaseProviderType pt = GetOTTBaseProviderType();
            ApiManagerBase api = GetApiManager();
            return pt != null && api != null && api.ProviderExtApi_IsNeedLogin() && string.IsNullOrEmpty(pt.m_Login);
        }

        public override void ShowDialog(ProvidersEngine.MyDialogOwner owner, ProvidersEngine.DialogResultAction result_action)
        {
            PEMain.st.Dialogs.CydanorOptionsTvDlg(owner, GetOTTBaseProviderType(), null, result_action);
        }

        /// <summary>
        /// The stream URL comes from the service: the API manager asks for it and reports to
        /// resultApi.
        /// </summary>
        public override bool UpdateDynamicUrlBeforeOpenChannel(GetUrlBaseParams prms, IGetUrlBaseCommandResult resultApi, bool forceNewSession)
        {
            ApiManagerBase api = GetApiManager();
            return api != null && api.RequestUrl(this, prms, resultApi, forceNewSession);
        }

        /// <summary>
        /// The command that downloads the channel list of this provider; null when the service
        /// has none.
        /// </summary>
        protected internal virtual ChannelListBaseCommand MakeChannelListCommand()
        {
            return null;
        }

        /// <summary>
        /// The command that downloads the guide of this provider; null when the service has none.
        /// </summary>
        protected internal virtual GuideBaseCommand MakeGuideCommand()
        {
            return null;
        }

        /// <summary>
        /// Queues the channel list ("ch") and the guide ("epg") of the service as custom update
        /// tasks when they are asked for and due; the queue runs the channel list first.
        /// </summary>
        public override void GetTaskListForProviderUpdate(ExchangeHub.UpdateProviderRequestParams p)
        {
            if (p.bNeedChannelList && CheckUpdateInterval(p, "ch"))
            {
                ChannelListBaseCommand cmd = MakeChannelListCommand();
                if (cmd != null)
                    p.Result.Add(new CustomByProviderTask(cmd, p.ForceMode));
            }
            if (p.bNeedEpg && CheckUpdateInterval(p, "epg"))
            {
                GuideBaseCommand cmd = MakeGuideCommand();
                if (cmd != null)
                    p.Result.Add(new CustomByProviderTask(cmd, p.ForceMode));
            }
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
    }
}
