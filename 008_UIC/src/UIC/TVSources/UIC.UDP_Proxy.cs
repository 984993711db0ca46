/*
 * Builds two left-menu settings pages for network TV sources. BlindSearchProperties edits the
 * multicast address and port range of a blind-search IPTV provider's first band, recounts the
 * search steps on each edit, and starts the scanner from its custom button. DvbOverIpProperties
 * edits the M3U list URL and caption of a DVB-over-IP provider; its Update button refreshes a
 * status line and its Scan button switches the UI to channel searching. Both keep the provider and
 * the dialog result action in static fields, so a page built without a new provider reuses the one
 * from the last page of that type. Both call the result action with true on OK or apply and false
 * on cancel, then clear it.
 */
using System;
using System.Net.Sockets;

using UIC.UIElemetModels;
using CPC;
using CPC.UI;
using Providers;

namespace UIC.TVSources
{
    //==============================================================================
    //  

    public class BlindSearchProperties : LeftMenuPages.LeftMenuPageModelContext
    {
        /// <summary>
        /// Upper step limit passed to the step counting function.
        /// </summary>
        public static int MAX_BLIND_STEPS = 65536;
        /// <summary>
        /// Static, so shared by every page of this type; it is replaced only when init params are
        /// given.
        /// </summary>
        static BlindSearchIPTVProvider _Provider;
        static ProvidersEngine.DialogResultAction _ResultAction;
        //
        private TextBoxModel _MulticastFrom;
        private TextBoxModel _MulticastTo;

        private TextBoxModel _PortFrom;
        private TextBoxModel _PortTo;

        private LabelModel _StepsText;
        private string _StepsFormat = null;

        private UDPProxySubPanel _IPTVProxySubPanel;

        public BlindSearchProperties(object parentView, MyBundle state, UIElemetModelsViewCreator cr, MenuPanelInitParams imps) : base (state, cr)
        {
            // Without init params the provider from an earlier page is used; the band access below
            // requires a provider with at least one band.
            if (imps != null)
            {
                _Provider = (BlindSearchIPTVProvider)imps.Provider;
                _ResultAction = imps.ResultAction;
            }

            var b = _Provider.Bands[0];
            this._MulticastFrom = new TextBoxModel(this, this.Creater.RootGroup, Loc.GetString("Scanner_Blind_FromAddr"), b.FromMulticast, "Blind_FromAddr");
            this._MulticastTo = new TextBoxModel(this, this.Creater.RootGroup, Loc.GetString("Scanner_Blind_ToAddr"), b.ToMulticast, "Blind_ToAddr");

            this._PortFrom = new TextBoxModel(this, this.Creater.RootGroup, Loc.GetString("Scanner_Blind_FromPort"), b.FromPort, "Blind_FromPort");
            this._PortTo = new TextBoxModel(this, this.Creater.RootGroup, Loc.GetString("Scanner_Blind_ToPort"), b.ToPort, "Blind_ToPort");

            this._StepsText = new LabelModel(this, this.Creater.RootGroup, "", false, false, false);

            // Every edit of any of the four boxes rewrites the provider and recounts the steps.
            this._MulticastFrom.TextChanged += this.P_TextChanged;
            this._MulticastTo.TextChanged += this.P_TextChanged;
            this._PortFrom.TextChanged += this.P_TextChanged;
            this._PortTo.TextChanged += this.P_TextChanged;

            this._MulticastFrom.EnabledChangedEvent();
            this._MulticastTo.EnabledChangedEvent();
            this._PortFrom.EnabledChangedEvent();
            this._PortTo.EnabledChangedEvent();


            //Creater     
            this.Creater.CreateDivLiveView(this.Creater.RootGroup);
            this._IPTVProxySubPanel = new UDPProxySubPanel(this, _Provider);
            this.Creater.CreateVerticalDivForButtonsView(this.Creater.RootGroup);
            new OptionsDisableTvSourceButton2(this, _Provider == null ?  null : _Provider.GetProviderType().DeviceInfo, _ResultAction);
        }

        public override string GetCaption()
        {
            return _Provider.GetCaption();
        }

        public override string GetCustomButtomCaptionOrNull()
        {
            return Loc.GetString("Button_Scan");
        }

        private void SetParameters()
        {
            if (_Provider == null) return;
            // An empty band list gets one default band, so Bands[0] exists for the writes below.
            if (_Provider.Bands.Count == 0) _Provider.Bands.Add(new BlindSearchIPTVProvider.Band());
            _IPTVProxySubPanel.SetParameters(_Provider);

            _Provider.Bands[0].FromMulticast = _MulticastFrom.GetValueFromUI();
            _Provider.Bands[0].ToMulticast = _MulticastTo.GetValueFromUI();
            _Provider.Bands[0].FromPort = _PortFrom.GetValueFromUI();
            _Provider.Bands[0].ToPort = _PortTo.GetValueFromUI();
        }
        private void P_TextChanged(TextBoxModel sender)
        {
            this.SetParameters();
            long cntr = 0;
            // Each call writes cntr through out, so the label shows the count from the last band
            // in the list.
            foreach (var b in _Provider.Bands)
            { 
                ProgDvbCommon.Scanner.BlindSearchFunctions.IPTV_UpdateStepsValue(null, out cntr, b.FromMulticast, b.ToMulticast, b.FromPort, b.ToPort, BlindSearchProperties.MAX_BLIND_STEPS, _Provider);
            }

            // The format is looked up once. A localized string without a {0} slot is replaced by a
            // default English one, so string.Format still shows the number.
            if (_StepsFormat == null)
            {
                _StepsFormat = Loc.GetString("Scanner_Blind_Steps request"); // support for old versions
                if (_StepsFormat.IndexOf("{0}") < 0) _StepsFormat = "Request {0} steps";
            }
            this._StepsText.SetText(string.Format(_StepsFormat, cntr));
        }

        public override bool DoCustomButton()
        {
            // The values are written and the provider type registered before the scanner dialog
            // opens; the method returns false when the dialog does not start.
            this.SetParameters();
            ProvidersManager.AddNewProviderTypeBeforeAction(_Provider, false);
            if (!SatIpProperties.StartScannerDialog(_Provider))
            {
                return false;
            }
            else return true;
        }

        public override LeftMenuPages.LeftMenuPageModelContext.EResult DoSelfOK(bool isHardwareKey)
        {
            SetParameters();
            // OK reports success once and clears the action, so a later cancel does nothing.
            if (_ResultAction != null) _ResultAction.Action(true);
            _ResultAction = null;
            return EResult.Normal;
        }

        public override bool OnCancel()
        {
            if (_ResultAction != null) _ResultAction.Action(false);
            _ResultAction = null;
            return false;
        }

        public override void BeforeDestory()
        { }
    }

    //==============================================================================
    //  

    public class DvbOverIpProperties : LeftMenuPages.LeftMenuPageModelContext
    {
        /// <summary>
        /// Static like in BlindSearchProperties, so a page opened without a provider keeps the one
        /// from the previous page.
        /// </summary>
        static DvbOverIPProvider _Provider;
        static ProvidersEngine.DialogResultAction _ResultAction;

        private UrlPanelModel _UrlBox;
        private TextBoxModel _CaptionTextBox;
        private StatusLineModel _StatusLine;

        public DvbOverIpProperties(object parentView, MyBundle state, UIElemetModelsViewCreator cr, MenuPanelInitParams imps) : base(state, cr)
        {
            // Unlike BlindSearchProperties, imps is dereferenced here without a null check; only a
            // non-null provider replaces the static one.
            if (imps.Provider != null)
            {
                _Provider = (DvbOverIPProvider)imps.Provider;
                _ResultAction = imps.ResultAction;
            }

            this._UrlBox = new UrlPanelModel(this, this.Creater.RootGroup, Loc.GetString("UrlLabel"), _Provider.GetChannelListM3uUrl(), Loc.GetM3uLinkHint(), "Options_URL", ProgDvbCommon.InputHistory._m.GetHistory(ProgDvbCommon.InputHistory.Aliases.M3uUrl));
            this._CaptionTextBox = new TextBoxModel(this, this.Creater.RootGroup, Loc.GetString("ListName"), _Provider.GetCaption(), "Options_Caption");
            // The caption box is hidden when this provider is the only one of its type with the
            // same net base.
            if (_Provider.IsOnlyOneProviderTypeWithSameNetBase())
            {
                _CaptionTextBox.SetVisible(false);
            }
            
            this._StatusLine = new StatusLineModel(this, this.Creater.RootGroup);

            this.Creater.CreateVerticalDivForButtonsView(this.Creater.RootGroup);
            new OptionsDisableTvSourceButton2(this, _Provider == null ? null : _Provider.GetProviderType().DeviceInfo, _ResultAction);
        }

        public override string GetCaption()
        {
            return _Provider.GetCaption();
        }

        public override string GetCustomButtomCaptionOrNull()
        {
            return Loc.GetString("Button_Update");
        }

        public override string GetSecondCustomButtomCaptionOrNull()
        {
            return Loc.GetString("Button_Scan");
        }


        private void SetParameters()
        {
            string url = this._UrlBox.GetValueFromUI();
            _Provider.SetUrl(url);
            _Provider.GetBaseNetProviderType().SetUserCaption(this._CaptionTextBox.GetValueFromUI());
            // Each save also records the URL in the M3U input history offered by the URL box.
            ProgDvbCommon.InputHistory._m.AddHistory(ProgDvbCommon.InputHistory.Aliases.M3uUrl, url);
        }

        public override bool ApplyOptions()
        {
            this.SetParameters();

            var p = _Provider;
            if (p != null)
            {
                ChList.ChannelTree tree = ChList.ChannelList._m.FindTreeForProvider(p);
                // The channel tree is renamed and saved only when its caption differs from the
                // provider's new caption.
                if (tree != null && tree.GetTreeCaption() != p.GetCaption())// memo: not changed now from UIC.Options.cs ResetChannels
                {
                    tree.SetTreeCaption(p.GetCaption());
                    tree.Save(null);
                }
            }

            if (_ResultAction != null) _ResultAction.Action(true);
            _ResultAction = null;
            return true;
        }

        public override bool DoCustomButton()
        {
            this.SetParameters();
            // Update writes the fields and refreshes the status line for the provider without
            // closing the page.
            this._StatusLine.UpdateProvider(_Provider);
            return true;
        }

        public override bool DoSecondCustomButton()
        {
            this.SetParameters();
            MenuPanelInitParams imps = new MenuPanelInitParams();
            imps.Provider = _Provider;
            // The provider type is registered before the UI switches to channel searching with
            // this provider as the init param.
            ProvidersManager.AddNewProviderTypeBeforeAction(_Provider, false);
            UIC.UIManager.MainUIManager._m.IUIMainApi_SwitchMode(CPC.UI.ELeftPanelMode.ChannelSearching, CPC.UI.EVideoPanelMode.NoneNone, imps);

            return true;
        }

        public override bool OnCancel()
        {
            if (_ResultAction != null) _ResultAction.Action(false);
            _ResultAction = null;
            return false;
        }

        public override void BeforeDestory()
        {
            // Releases the status line before the page goes away.
            this._StatusLine.OnDestroy();
        }
    }
}
