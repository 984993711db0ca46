/*
 * Builds a left-menu settings page for an OTT provider type. It holds account fields, an API host
 * box or server combobox, session-settings comboboxes, EPG shift and an optional HLS checkbox. The
 * provider type, result action and last received session settings are static, so a page rebuilt
 * from a result or a saved state reuses them. After layout, AfterCreateLeftPanel either requests
 * session settings through the provider's extension API or reapplies the cached ones, and
 * OnReceiveSettings fills the comboboxes. The custom button logs in again, ApplyOptions writes
 * everything back and fires the result action, and _SkipNextApplyResults, set on OK and on
 * destroy, stops later applies and late replies.
 */
using Providers;
using Providers.Devices;
using Providers.OTTBase;
using System;

namespace UIC.TVSources
{
    public class OttProperties : LeftMenuPages.LeftMenuPageModelContext
    {
        /// <summary>
        /// Static, shared by every instance. An instance opened without a provider keeps the type
        /// set by an earlier one.
        /// </summary>
        private static OTTBaseProviderType _ProviderType = null;
        private static ProvidersEngine.DialogResultAction _ResultAction = null;
        /// <summary>
        /// Static cache of the last settings received. It is cleared in the constructor only on a
        /// fresh open, with neither a result nor a saved state.
        /// </summary>
        private static SessionSettings m_SessionSettings = null;
        private UIElemetModels.TextBoxModel _Login = null;
        private UIElemetModels.PasswordModel _Password = null;
        private UIElemetModels.PasswordModel _ParrentPassword = null;
        private UIElemetModels.TextBoxModel _HostBaseUrl = null;
        private UIElemetModels.ComboBox.OttApiServers _ApiServersCombobox = null;
        private UIElemetModels.TextBoxModel _CaptionTextBox = null;
        private UIElemetModels.ComboBox.OttServer _ServerCombobox = null;
        private UIElemetModels.ComboBox.OttBitrate _BitrateCombobox = null;
        private UIElemetModels.ComboBox.OttHttpCache _HttpCachingCombobox = null; // HTTP cache
        private UIElemetModels.ComboBox.OttTimeZone _TimeZoneCombobox = null;
        private UIElemetModels.ComboBox.ProviderEpgShift _ProviderEpgShift = null;
        private UIElemetModels.CheckBox.UseHLS2 _UseHLSCheckBoxPanel = null;
        private UIElemetModels.StatusLineModel _StatusLine = null;
        private UIElemetModels.DivLiveModel _OptionsDivLine = null;
        private CPC.UI.MenuPanelResult _Result = null;
        /// <summary>
        /// Decides the custom button caption and whether AfterCreateLeftPanel requests settings
        /// once a login is filled in.
        /// </summary>
        private bool _bNeedLogin = false;
        /// <summary>
        /// Once set, ApplyOptions returns at once and OnReceiveSettings ignores replies.
        /// </summary>
        private bool _SkipNextApplyResults = false;

        public OttProperties(Object parentView, UIElemetModels.MyBundle state, UIElemetModels.UIElemetModelsViewCreator cr, CPC.UI.MenuPanelInitParams imps) :
            base(state, cr)
        {
            _Result = imps.Result;
            if (_Result == null && state == null) m_SessionSettings = null;

            if (_Result != null && _Result.PrevStateBundle != null)
            {
                _Result.PrevStateBundle = null;
            }
            if (imps.Provider != null)
            {
                if (imps.Provider != null) _ProviderType =(OTTBaseProviderType)  imps.Provider.GetProviderType();
                _ResultAction = imps.ResultAction;
            }

            // When false, the login box is labelled "Login_Key" and the password box is hidden.
            bool bNeedPassword = _ProviderType.GetProviderExtApi() != null && _ProviderType.GetProviderExtApi().ProviderExtApi_IsNeedPassword();
            // Login
            _Login = new UIElemetModels.TextBoxModel(this,
                                              Creater.RootGroup,                                    
                                              bNeedPassword?CPC.Loc.GetString("Login"):CPC.Loc.GetString("Login_Key"), _ProviderType.m_Login, "Options_Login");
            _Password = new UIElemetModels.PasswordModel(this, Creater.RootGroup, UIElemetModels.PasswordModel.EType.Single, _ProviderType.m_Password, "");
            _ParrentPassword = new UIElemetModels.PasswordModel(this, Creater.RootGroup, UIElemetModels.PasswordModel.EType.ParentSingle, _ProviderType.m_ParentPassword, "");
            if (!bNeedPassword)
            {
                _Password.SetVisible(false);
            }
            if (!_ProviderType.IsRequestParentPassword())
            {
                _ParrentPassword.SetVisible(false);
            }

            string url = _ProviderType.GetApiServerUrlOrNull();
            if (url == null) _HostBaseUrl = null;
            else
            {
                string[] arr = _ProviderType.GetApiServerUrlCasesOrNull();
                if (arr != null)
                {
                    _ApiServersCombobox = new UIElemetModels.ComboBox.OttApiServers(this, _ProviderType);
                }
                else
                {
                    _HostBaseUrl = new UIElemetModels.TextBoxModel(this, Creater.RootGroup, CPC.Loc.GetString("Host"), Tools.MyUrl.GetUrlWithoutProtocol(url), "Server_Host");
                }
            }

            // Starts hidden; UpdateOptionsDivVisible decides whether it shows.
            _OptionsDivLine = new UIElemetModels.DivLiveModel(this, Creater.RootGroup);
            _OptionsDivLine.SetVisible(false);

            // Built from the cached settings, which are null on a fresh open until
            // OnReceiveSettings fills them.
            _ServerCombobox = new UIElemetModels.ComboBox.OttServer(this, m_SessionSettings);
            _BitrateCombobox = new UIElemetModels.ComboBox.OttBitrate(this, m_SessionSettings);
            _HttpCachingCombobox = new UIElemetModels.ComboBox.OttHttpCache(this, m_SessionSettings);
            _TimeZoneCombobox = new UIElemetModels.ComboBox.OttTimeZone(this, m_SessionSettings);
            _ProviderEpgShift = new UIElemetModels.ComboBox.ProviderEpgShift(this, _ProviderType);

            // Only Stalker portal providers get an editable list name.
            if (_ProviderType.GetDeviceID().SubID == NetProviders.SUB_STALKER)
            {
                _CaptionTextBox = new UIElemetModels.TextBoxModel(this, 
                                              Creater.RootGroup, CPC.Loc.GetString("ListName"), _ProviderType.GetCaption(), 
                                              "Options_Caption");
                // Hidden when this type is the only one on its net base. The box still exists, so
                // ApplyOptions still passes its value to SetUserCaption.
                if (_ProviderType.GetTvProvider().IsOnlyOneProviderTypeWithSameNetBase())
                {
                    _CaptionTextBox.SetVisible(false);
                }
            }
            // EPG shift is shown only when there is no extension API or the API needs no login.
            // ApplyOptions saves it only while it is visible.
            _ProviderEpgShift.SetVisible(_ProviderType.GetProviderExtApi() == null || !_ProviderType.GetProviderExtApi().ProviderExtApi_IsNeedLogin());

            if (_ProviderType.IsNeedUseHLS())
            {
                _UseHLSCheckBoxPanel =  new UIElemetModels.CheckBox.UseHLS2(this, _ProviderType.m_bUseHLS);
            }
            UpdateOptionsDivVisible();
            Creater.CreateDivLiveView(Creater.RootGroup);

            string SiteUrl = _ProviderType.GetSiteUrl();
            if (!string.IsNullOrEmpty(SiteUrl))  new UIElemetModels.OptionsUrl(this, SiteUrl);
            _StatusLine = new UIElemetModels.StatusLineModel(this, Creater.RootGroup);


            // The disable-source button appears only when
            // XtreamCodesProviderType.g_DefaultRootHost is null or empty.
            if (string.IsNullOrEmpty(XtreamCodesProviderType.g_DefaultRootHost))
            {
                Creater.CreateVerticalDivForButtonsView(Creater.RootGroup);
                new UIElemetModels.OptionsDisableTvSourceButton2(this, _ProviderType.DeviceInfo, _ResultAction);
            }
            // Computed after the controls exist; GetCustomButtomCaptionOrNull reads it when the
            // page asks for the custom button caption.
            _bNeedLogin = _ProviderType.GetProviderExtApi() != null && _ProviderType.GetProviderExtApi().ProviderExtApi_IsNeedLogin();

        }

        public override string GetCaption()
        {
            return _ProviderType.GetCaption();
        }

        public override string GetCustomButtomCaptionOrNull()
        {
            // A null caption is returned when no login is needed.
            return _bNeedLogin?CPC.Loc.GetString("Button_Login") : null;
        }
        

        public override void AfterCreateLeftPanel()
        {
            if (_Login != null) _Login.SetMinWidthID(UIElemetModels.ESetMinWidthIDParam.TextBoxWidth);
            if (_Password != null) _Password.SetMinWidthID(UIElemetModels.ESetMinWidthIDParam.TextBoxWidthMinusPswImage);
            if (_ParrentPassword != null) _ParrentPassword.SetMinWidthID(UIElemetModels.ESetMinWidthIDParam.TextBoxWidthMinusPswImage);
            if (_HostBaseUrl != null) _HostBaseUrl.SetMinWidthID(UIElemetModels.ESetMinWidthIDParam.TextBoxWidth);
            if (_CaptionTextBox != null) _CaptionTextBox.SetMinWidthID(UIElemetModels.ESetMinWidthIDParam.TextBoxWidth);
          

            if (_ServerCombobox != null) _ServerCombobox.SetMinWidthID(UIElemetModels.ESetMinWidthIDParam.TextBoxWidth);
            if (_BitrateCombobox != null) _BitrateCombobox.SetMinWidthID(UIElemetModels.ESetMinWidthIDParam.TextBoxWidth);
            if (_HttpCachingCombobox != null) _HttpCachingCombobox.SetMinWidthID(UIElemetModels.ESetMinWidthIDParam.TextBoxWidth);
            if (_TimeZoneCombobox != null) _TimeZoneCombobox.SetMinWidthID(UIElemetModels.ESetMinWidthIDParam.TextBoxWidth);
            if (_ProviderEpgShift != null) _ProviderEpgShift.SetMinWidthID(UIElemetModels.ESetMinWidthIDParam.TextBoxWidth);
            if (_ApiServersCombobox != null) _ApiServersCombobox.SetMinWidthID(UIElemetModels.ESetMinWidthIDParam.TextBoxWidth);

            // On a fresh open, a provider that needs login requests settings only if the login box
            // is non-empty. Otherwise the static-way settings are used when available and the
            // status line is hidden. When reopened with a result, the cached settings are
            // reapplied only if there is no state bundle.
            if (State == null && _Result == null)
            {     
                if (_ProviderType.GetProviderExtApi() != null)
                {
                    if (_bNeedLogin)
                    {               
                        if(!string.IsNullOrEmpty(_Login.GetValueFromUI()))
                        {
                            RequestSettings();
                        }
                    }
                    else
                    {
                        SessionSettings ss = _ProviderType.GetProviderExtApi().ProviderExtApi_GetStaticWayServerSettings();
                        if (ss != null)
                        {
                            OnReceiveSettings(ss);
                        }
                        _StatusLine.Hide();
                    }
                }
            }
            else
            {
                if (m_SessionSettings != null && State == null)
                {
                    OnReceiveSettings(m_SessionSettings);
                }
            }
        }

        void UpdateOptionsDivVisible()
        {
            // The divider shows if the HLS checkbox exists or any combobox or the EPG shift is
            // visible.
            bool b = (_UseHLSCheckBoxPanel != null || _ServerCombobox.IsVisible() || _BitrateCombobox.IsVisible() || _TimeZoneCombobox.IsVisible() || _HttpCachingCombobox.IsVisible()) || _ProviderEpgShift.IsVisible();
            _OptionsDivLine.SetVisible(b);
        }

        void OnReceiveSettings(SessionSettings ss)
        {
            // After OK or destroy, a late reply from the asynchronous request is dropped, so it
            // neither updates the closing page nor replaces the static cache.
            if (_SkipNextApplyResults) return;
            // Cached statically so a rebuilt page can show the same settings again without a new
            // request.
            m_SessionSettings = ss;
            _StatusLine.SetNormalText(CPC.Loc.GetString("state_Connected"));
            _ServerCombobox.UpdateSettings(ss);
            _BitrateCombobox.UpdateSettings(ss);
            _HttpCachingCombobox.UpdateSettings(ss);
            _TimeZoneCombobox.UpdateSettings(ss);
            UpdateOptionsDivVisible();
        }

        // метод, используемый, если вызов диалога на уровне провайдера, и может быть два и более одновременно
        public override void OnUpdateOfParameter(CPC.UI.MenuPanelInitParams imps)
        {
            // Updates that carry no provider are ignored. Otherwise the provider type is replaced,
            // and a different result action is chained through ApplyActionChain onto the one held.
            if (imps.Provider == null) return;
            _ProviderType =(OTTBaseProviderType) imps.Provider.GetProviderType();
            if (imps.ResultAction != _ResultAction)
            {
                if (_ResultAction == null) _ResultAction = imps.ResultAction;
                _ResultAction.ApplyActionChain(imps.ResultAction);
            }

            // An empty error text hides the status line; any other text is shown as an error.
            if (string.IsNullOrEmpty(imps.ErrorText))
            {
                _StatusLine.Hide();
            }
            else
            {
                _StatusLine.SetErrorText(imps.ErrorText);
            }
        }

   
        // ---------------------------------------------------
        void DoLogin()
        {
            // Account fields are written first. The bitrate, time-zone and cache comboboxes are
            // hidden until new settings arrive, and the server combobox stays visible. The divider
            // stays only if the HLS checkbox exists.
            ApplyAcountParams();
            _StatusLine.SetNormalText(CPC.Loc.GetString("state_Connecting"));
            _BitrateCombobox.SetVisible(false);
            _TimeZoneCombobox.SetVisible(false);
            _HttpCachingCombobox.SetVisible(false); // HTTP cache
            if (_UseHLSCheckBoxPanel == null)
            {
                _OptionsDivLine.SetVisible(false);
            }

            if (_ProviderType.GetProviderExtApi() != null)
            {
                _ProviderType.GetProviderExtApi().ProviderExtApi_Logout();
                RequestSettings();
            }
        }

        void RequestSettings()
        {
            // Static-way settings are preferred. Otherwise an asynchronous request is made with
            // OnReceiveSettings as the callback. Both callers check beforehand that the extension
            // API exists.
            SessionSettings ss = _ProviderType.GetProviderExtApi().ProviderExtApi_GetStaticWayServerSettings();
            if (ss != null)
            {
                OnReceiveSettings(ss);
            }
            else
            {
                _StatusLine.SetNormalText(CPC.Loc.GetString("state_Connecting"));
                _ProviderType.GetProviderExtApi().ProviderExtApi_RequestSettings(OnReceiveSettings);
            }
        }


        bool ApplyAcountParams()
        {
            OTTBaseProviderType tmpPt = _ProviderType;
            // когда логинимся, мы всегда переинициализируем ключи доступа ОТТ, потому что возможна комбинация с неактивным родительским контролем
            bool clearAuth = tmpPt.m_Login != _Login.GetValueFromUI() || tmpPt.m_Password != _Password.GetValueFromUI() || tmpPt.m_ParentPassword != _ParrentPassword.GetValueFromUI();
            tmpPt.m_Login = _Login.GetValueFromUI();
            tmpPt.m_Password = _Password.GetValueFromUI();
            tmpPt.m_ParentPassword = _ParrentPassword.GetValueFromUI();
            if (_UseHLSCheckBoxPanel != null)
            {
                _ProviderType.m_bUseHLS = _UseHLSCheckBoxPanel.GetValueFromUI();
            }
            if (_HostBaseUrl != null)
            {
                string host = _HostBaseUrl.GetValueFromUI();
                int pos = host.IndexOf("://");
                if (pos < 0) host = "http://" + host;
                _ProviderType.SetApiServerUrl(host);
            }
            if (_ApiServersCombobox != null)
            {
                _ApiServersCombobox.OnOK();
            }
            return clearAuth;
        }


        public override bool ApplyOptions()
        {
            // After DoSelfOK has applied once, later calls return true without applying again.
            if (_SkipNextApplyResults) return true;
            OTTBaseProviderType pt = _ProviderType;
            // Logout happens only when credentials changed and an extension API exists.
            bool bNeedLogout = ApplyAcountParams() && pt.GetProviderExtApi() != null;
            if (bNeedLogout)
            {
                pt.GetProviderExtApi().ProviderExtApi_Logout();
            }
            if (m_SessionSettings != null)
            {
                // Settings are sent only if some were received and at least one combobox is
                // visible. The values go into a copy, so the cached m_SessionSettings stays as
                // received.
                bool vis = _ServerCombobox.IsVisible() || _BitrateCombobox.IsVisible() || _TimeZoneCombobox.IsVisible() || _HttpCachingCombobox.IsVisible();
                if (vis)
                {
                    SessionSettings ss = new SessionSettings();
                    ss.SetSettingsFrom(m_SessionSettings);

                    if (_TimeZoneCombobox.IsVisible()) _TimeZoneCombobox.OnOK(ss);
                    if (_BitrateCombobox.IsVisible()) _BitrateCombobox.OnOK(ss);
                    if (_ServerCombobox.IsVisible()) _ServerCombobox.OnOK(ss);
                    if (_HttpCachingCombobox.IsVisible()) _HttpCachingCombobox.OnOK(ss); // HTTP cache

                    if (_ProviderType.GetProviderExtApi() != null)
                    {
                        _ProviderType.GetProviderExtApi().ProviderExtApi_ChangeServerSettingsIfNeed(ss);
                    }
                }
            }
            if (_CaptionTextBox != null) _ProviderType.SetUserCaption(_CaptionTextBox.GetValueFromUI());
            if (_ProviderEpgShift.IsVisible()) _ProviderEpgShift.OnOK();
            if (_ResultAction != null)
            {
                // Fired once with true and then dropped, so a later OnCancel does nothing.
                _ResultAction.Action(true);
                _ResultAction = null;
            }
            return true;
        }

        public override bool DoCustomButton()
        {
            DoLogin();
            return true;
        }

        public override EResult DoSelfOK(bool isHardwareKey)
        {
            if(!ApplyOptions()) return EResult.NoClose;
            // Applied before the flag is set, because the flag makes ApplyOptions return early.
            _SkipNextApplyResults = true;
            return EResult.Normal;
        }

        public override bool OnCancel()
        {
            // Reports false to the result action once, then drops it.
            if (_ResultAction != null) _ResultAction.Action(false);
            _ResultAction = null;
            return false;
        }

        public override void BeforeDestory()
        {
            // Blocks pending settings replies and further applies before the status line is torn
            // down.
            _SkipNextApplyResults = true;
            _StatusLine.OnDestroy();
        }
    } // class OttProperties : LeftMenuPageModelContext
}
