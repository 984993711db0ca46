/*
 * Model for one row of the TV sources settings page: a device or provider shown with a check box,
 * a caption and a description. The constructor stores the device, looks up its tuner and fills a
 * view created through the page's creator from Caption, Description and IsChecked. caption_Click
 * runs when the row is toggled and chooses a path by the view's check state. A checked net
 * provider opens the add-provider dialog. An unchecked row shows the tuner's basic dialog. Any
 * other checked row enables the device, makes the page sync and rebuild, then shows the tuner
 * dialog. The nested action classes receive dialog results and update the view or rebuild the
 * page.
 */
using CPC;
using CPC.UI;
using ExchangeHub;
using Providers;
using Providers.Devices;
using Providers.Satellite;
using Providers.Satellite.Objects;
using Providers.Satellite.TranspondersBase;
using Providers.TvSourcesTemplates;
using System;
using System.Collections.Generic;
using UIC.LeftMenuPages;
using UIC.PopupDialogs;
using UIC.UIElemetModels;

namespace UIC.TVSources
{
    public class TvSourcesMenuPanelItem
    {
        private ITvSourcesMenuPanelItemView _View = null;
        internal Providers.DeviceInfoWrapper m_DeviceInfo = null;
        internal TvSourcesSettingsPage m_ParentPage = null;
        /// <summary>
        /// Tuner for the device, or null when the manager has none; it is looked up again in
        /// CreateView and in the enabling branch of caption_Click.
        /// </summary>
        internal Providers.ProviderType m_TunerOrNull = null;

        /// <summary>
        /// The page gives OneMoreIptvProvider to IPTV devices after the first that are not enabled;
        /// such a row shows a fixed caption instead of a device name.
        /// </summary>
        public enum EProviderMode
        {
            NormalProvider,
            OneMoreIptvProvider
        }

        private EProviderMode _ProviderMode = EProviderMode.NormalProvider;

        /// <summary>
        /// Internet TV and SAT&gt;IP devices are recognized by SubID and take their caption from
        /// their provider type. Any other device shows its tuner's caption, or the device name when
        /// no tuner exists.
        /// </summary>
        public string Caption
        {
            get
            {
                switch (_ProviderMode)
                {
                    case EProviderMode.NormalProvider:
                        if (m_DeviceInfo.m_ID.SubID == VirtualDevID.g_BaseInternetTVDeviceID.m_ID.SubID)
                        {
                            return InternetTVProvider.GetCaption(m_DeviceInfo.m_ID.m_ID);
                        }
                        else if (m_DeviceInfo.m_ID.SubID == NetProviders.SUB_SAT_IP)
                        {
                            return SatIpProviderType.stGetCaption();
                        }
                        return (m_TunerOrNull == null) ? m_DeviceInfo.Name : m_TunerOrNull.GetCaption();
                    case EProviderMode.OneMoreIptvProvider:
                        return CPC.Loc.GetString("One more m3u list");
                }
                return "";
            }
        }

        /// <summary>
        /// Chosen by the SubID of the device ID. Several net provider kinds have a localized hint
        /// or a text list from their provider type. Templates use the comment from the template
        /// manager, passed through Loc. Kinds that break out of the switch, unlisted kinds and a
        /// missing device all give an empty string.
        /// </summary>
        public string Description
        {
            get
            {
                switch (_ProviderMode)
                {
                    case EProviderMode.NormalProvider:
                        if (m_DeviceInfo is null)
                        {
                        }

                        else
                        {
                            switch (m_DeviceInfo.m_ID.m_ID.SubID)
                            {
                                case NetProviders.SUB_INTERNET_TV:
                                    {
                                        return Loc.GetString("InternetTVToolTip");
                                    }
                                case NetProviders.SUB_IPTV:
                                case NetProviders.SUB_PRESET_M3U_IPTV:
                                    {
                                        return Loc.GetString("CustomM3uList");
                                    }
                                case NetProviders.SUB_TEMPLATES:
                                    {
                                        var text = TvSourcesTemplateManager.GetProviderComment(m_DeviceInfo.m_ID.m_ID);
                                        return Loc.GetStringOrOregenal(text);
                                    }
                                case NetProviders.SUB_PROG_MEDIA_CLIENT:
                                    {
                                        return Loc.GetStringApp("MeldaTraClientHint");
                                    }
                                case NetProviders.SUB_TORRENT_TV:
                                    {
                                        return Loc.GetStringApp("TorrentTVClientHint");
                                    }
                                case NetProviders.SUB_CYDANOR_TV:
                                    {
                                        return Providers.CydanorTV.CydanorTvProviderType.GetProvidersTextList();
                                    }
                                case NetProviders.SUB_FILE_TELEPORT:
                                    {
                                        return FileTeleportProviderType.GetProvidersTextList();
                                    }
                                case NetProviders.SUB_NASCHE_TV:
                                    {
                                        break;
                                    }
                                case NetProviders.SUB_RODNOE_TV:
                                    {
                                        break;
                                    }
                                case NetProviders.SUB_RODINA_TV:
                                    {
                                        break;
                                    }
                                case NetProviders.SUB_SHURA_TV:
                                    {
                                        break;
                                    }
                                case NetProviders.SUB_SAT_IP:
                                    {
                                        break;
                                    }
                            }
                        }

                        break;
                }
                return "";
            }
        }

        /// <summary>
        /// Both modes use the same rule: a row counts as checked when a tuner exists for it or the
        /// device is enabled.
        /// </summary>
        public bool IsChecked
        {
            get
            {
                switch (_ProviderMode)
                {
                    case EProviderMode.NormalProvider:
                    case EProviderMode.OneMoreIptvProvider:
                        {
                            return m_TunerOrNull != null || (m_DeviceInfo != null && m_DeviceInfo.Enabled);
                        }
                }
                return false;
            }
        }

        /// <summary>
        /// True only for a checked row whose tuner reports that it needs setup; rows without a
        /// tuner never get the error colour.
        /// </summary>
        public bool IsErrorTextColor
        {
            get
            {
                var isSatSetup = true;
                if (IsChecked && m_TunerOrNull != null)
                {
                    isSatSetup = !m_TunerOrNull.IsRequestSetup();
                }
                return !isSatSetup;
            }
        }

        /// <summary>
        /// Returns DeviceID.Empty() for rows without a device, such as those built with the
        /// mode-only constructor.
        /// </summary>
        public BaseTypes.DeviceID GetDeviceID()
        {
            return m_DeviceInfo == null ? BaseTypes.DeviceID.Empty() : m_DeviceInfo.m_ID.m_ID;
        }

        /// <summary>
        /// devInfo must not be null, since its ID is read for the tuner lookup before CreateView
        /// runs.
        /// </summary>
        public TvSourcesMenuPanelItem(TvSourcesSettingsPage a, Providers.DeviceInfoWrapper devInfo, EProviderMode mode = EProviderMode.NormalProvider)
        {
            m_ParentPage = a;
            m_DeviceInfo = devInfo;
            m_TunerOrNull = TvSourcesManager._m.GetTunerForDevice(devInfo.m_ID.m_ID);
            _ProviderMode = mode;
            CreateView(a);
        }

        /// <summary>
        /// Builds a row with no device and no tuner. In NormalProvider mode, CreateView then stops
        /// before filling the view, and caption_Click ignores clicks on it.
        /// </summary>
        public TvSourcesMenuPanelItem(TvSourcesSettingsPage a, EProviderMode pm)
        {
            _ProviderMode = pm;
            m_ParentPage = a;
            m_DeviceInfo = null;
            m_TunerOrNull = null;
            CreateView(a);
        }

        /// <summary>
        /// The view is created first and handed this item, then filled from the properties. The
        /// result is false only when a NormalProvider row has no device, in which case the view is
        /// left without caption, description or check state.
        /// </summary>
        private bool CreateView(LeftMenuPageModelContext context)
        {
            _View = context.Creater.CreateTvSourcesMenuPanelItemView(context.Creater.RootGroup, this);

            switch (_ProviderMode)
            {
                case EProviderMode.NormalProvider:
                    if (m_DeviceInfo is null)
                    {
                        return false;
                    }
                    else
                    {
                        m_TunerOrNull = TvSourcesManager._m.GetTunerForDevice(m_DeviceInfo.m_ID.m_ID);
                    }

                    break;
            }

            var prop = this.Description;

            _View.ITvSourcesMenuPanelItemView_SetDesription(Description);
            _View.ITvSourcesMenuPanelItemView_SetCaption(Caption);
            _View.ITvSourcesMenuPanelItemView_SetChecked(IsChecked);

            return true;
        }

        /// <summary>
        /// Marks the row checked in the view before calling caption_Click, so the click takes a
        /// checked branch. Net providers get the add-provider dialog; other devices are enabled.
        /// </summary>
        internal void DoEnableAndClick()
        {
            _View.ITvSourcesMenuPanelItemView_SetChecked(true);
            caption_Click();
        }

        public void caption_Click()
        {
            switch (_ProviderMode)
            {
                case EProviderMode.NormalProvider:
                case EProviderMode.OneMoreIptvProvider:
                    break;
                default:
                    return;
            }
            if (m_DeviceInfo is null)
            {
                return;
            }
            // A checked net provider goes through the add-provider dialog. MyAddNewProviderAction
            // rebuilds the page on success or unchecks the row on failure.
            if (_View.ITvSourcesMenuPanelItemView_GetChecked() && m_DeviceInfo.IsNetProvider)
            {
                ProvidersManager.ShowDialogForAddNewProvider(
                    new CPC.PEWrapper.DialogOwner(null), 
                    m_DeviceInfo, 
                    "", 
                    new MyAddNewProviderAction(this, _View),
                    false);
            }
            else if (!_View.ITvSourcesMenuPanelItemView_GetChecked())
            {
                // Unchecked row with a tuner: the tuner's basic dialog is shown, and when
                // ShowBasicDialog returns false the device is disabled through the disable-button
                // helper.
                if (m_TunerOrNull != null)
                {
                    if (!m_TunerOrNull.ShowBasicDialog(
                        new CPC.PEWrapper.DialogOwner(null), 
                        new MyProviderResultAction(this, _View,null)))
                    {
                        UIC.UIElemetModels.OptionsDisableTvSourceButton2.DisableDevice(m_DeviceInfo);
                    }
                }
            }
            else
            {
                // Checked non-net device. While the wait cursor shows, the device is enabled, the
                // page syncs with the engine and rebuilds, and the tuner is looked up again after
                // that sync.
                UicApi.Owner.GetOSDepended().SetWaitingMouseCursor(true);
                m_DeviceInfo.Enabled = _View.ITvSourcesMenuPanelItemView_GetChecked();
                m_ParentPage.SendEnabledList(true);
                var td = m_DeviceInfo.m_ID.m_TunerType;
                // A DVB-S tuner without a port 0 gets a new Lnb there, with its first position set
                // from an empty list and the value 130. The tree is then saved and its objects
                // updated.
                if (td == BaseTypes.ETunerTypes.DVBS)
                {
                    m_TunerOrNull = TvSourcesManager._m.GetTunerForDevice(m_DeviceInfo.m_ID.m_ID);
                    var lnb = new Lnb(m_TunerOrNull);
                    if (m_TunerOrNull != null && m_TunerOrNull.GetPort(0) is null)
                    {
                        lnb.SetFirstPosition(new List<int>(), 130);
                        m_TunerOrNull.SetPort(0, lnb);
                        TvSourcesManager._m.SaveTree(null, null);
                        TvSourcesManager._m.UpdateTreeObjects();
                    }
                }
                else
                {
                    m_TunerOrNull = TvSourcesManager._m.GetTunerForDevice(m_DeviceInfo.m_ID.m_ID);
                }
                if (m_TunerOrNull != null)
                {
                    m_TunerOrNull.ShowBasicDialog(
                        new CPC.PEWrapper.DialogOwner(null), 
                        new MyProviderResultAction(this, _View,null));
                }
                UicApi.Owner.GetOSDepended().SetWaitingMouseCursor(false);
            }
        }


        /// <summary>
        /// Receives the basic dialog's result. On success the caption is refreshed from the tuner.
        /// In both cases the text colour is recomputed from IsErrorTextColor before the base action
        /// runs with the same result.
        /// </summary>
        private class MyProviderResultAction : ProvidersEngine.DialogResultAction
        {
            private ITvSourcesMenuPanelItemView _View;
            private TvSourcesMenuPanelItem TvSourcesPanel;

            public MyProviderResultAction(TvSourcesMenuPanelItem p, ITvSourcesMenuPanelItemView c, ProvidersEngine.DialogResultAction prev): base(prev)
            {
                _View = c;
                TvSourcesPanel = p;
            }
            public override void Action(bool result)
            {
                if (result)
                {
                    if (TvSourcesPanel.m_TunerOrNull != null)
                    {
                        _View.ITvSourcesMenuPanelItemView_SetCaption(TvSourcesPanel.m_TunerOrNull.GetCaption());
                    }
                }
                _View.ITvSourcesMenuPanelItemView_SetTextColor(TvSourcesPanel.IsErrorTextColor);
                base.Action(result);
            }
        }
        /// <summary>
        /// Result of the add-provider dialog: success makes the page sync devices without setting
        /// the engine and rebuild, and failure unchecks the row.
        /// </summary>
        private class MyAddNewProviderAction : ProvidersManager.MyProviderResultAction
        {
            private ITvSourcesMenuPanelItemView _View;
            private TvSourcesMenuPanelItem TvSourcesPanel;

            public MyAddNewProviderAction(TvSourcesMenuPanelItem p, ITvSourcesMenuPanelItemView c): base(null,null)
            {
                TvSourcesPanel = p;
                _View = c;
            }
            public override void Action(bool result)
            {
                if (result)
                {
                    TvSourcesPanel.m_ParentPage.SendEnabledList(false);
                }
                else
                {
                    _View.ITvSourcesMenuPanelItemView_SetChecked(false);
                }
                base.Action(result);
            }
        }
        /// <summary>
        /// Works like the add-provider action, but also saves the tree on success and checks the
        /// view for null before unchecking.
        /// </summary>
        private class MyEnableInternetTVProviderAction : ProvidersManager.MyProviderResultAction
        {
            private ITvSourcesMenuPanelItemView _View;
            private TvSourcesMenuPanelItem TvSourcesPanel;

            public MyEnableInternetTVProviderAction(TvSourcesMenuPanelItem p, ITvSourcesMenuPanelItemView c):base(null,null)
            {
                TvSourcesPanel = p;
                _View = c;
            }
            public override void Action(bool result)
            {
                if (result)
                {
                    TvSourcesManager._m.SaveTree(null, null);
                    TvSourcesPanel.m_ParentPage.SendEnabledList(false);
                }
                else
                {
                    if (_View != null)
                        _View.ITvSourcesMenuPanelItemView_SetChecked(false);
                }
                base.Action(result);
            }
        }
    } 
}
