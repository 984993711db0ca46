/*
 * Builds the options page for a custom IPTV channel list and writes the edited values back into
 * that list's provider. The constructor fills the page from the provider: M3U link, list name and
 * codepage, two guide links, a relations button, extra IPTV options, a UDP proxy panel and a
 * status line. On Astra media players the name, codepage and proxy rows are left out. Every action
 * first runs SetParameters, which copies the UI values into the provider and the input history.
 * Apply and Cancel then report to the pending result action once and clear it.
 */
using System;
using System.Text;

using CPC;
using CPC.Customization;
using CPC.UI;

using UIC.UIElemetModels;
using UIC.LeftMenuPages;

namespace UIC.TVSources
{
    public class IPTVProviderProperties : LeftMenuPageModelContext
    {
        /// <summary>
        /// Static, so it outlives the page: an instance built with a null provider in its init
        /// params reuses the provider from the last page that was given one.
        /// </summary>
        static Providers.Provider _Provider;

        /// <summary>
        /// Told once whether the dialog was accepted, then set to null, so a second Apply or Cancel
        /// reports nothing.
        /// </summary>
        static ProvidersEngine.DialogResultAction _ResultAction;

        /// <summary>
        /// Casts on every access, so the stored provider must be a CustomListProvider or each use
        /// throws InvalidCastException.
        /// </summary>
        Providers.CustomListProvider CustomListProvider { get { return (Providers.CustomListProvider)_Provider; } }

        UrlPanelModel _M3uUrl;
        /// <summary>
        /// Null on Astra players, so every later use checks for null first.
        /// </summary>
        TextBoxModel _CaptionTextBox = null;

        UrlPanelModel _GuideUrl1;
        UrlPanelModel _GuideUrl2;

        UIElemetModels.ComboBox.Codepage _CodepageComboBox = null;

        ButtonModel _RelationButton;
        /// <summary>
        /// Also null on Astra players, which get no proxy settings.
        /// </summary>
        UDPProxySubPanel _IPTVProxySubPanel = null;

        AdditionIptvOptionsPanel _AdditionIptvOptionsPanel;

        StatusLineModel _StatusLine;


        public IPTVProviderProperties(object parentView, MyBundle state, UIElemetModelsViewCreator cr, MenuPanelInitParams imps)
            : base(state, cr)
        {
            // With no provider in imps, both statics keep their earlier values.
            if (imps.Provider != null)
            {
                _Provider = imps.Provider;
                _ResultAction = imps.ResultAction;
            }

            bool isAstra = (_Provider.GetDeviceID().SubID == (int)DevSubID.E_ASTRA_IXVANEX_MEDIA_PLAYER);

            _M3uUrl = new UrlPanelModel(this, Creater.RootGroup, Loc.GetString("UrlLabel"), CustomListProvider.GetChannelListM3uUrl(), Loc.GetM3uLinkHint(), "Options_URL", ProgDvbCommon.InputHistory._m.GetHistory(ProgDvbCommon.InputHistory.Aliases.M3uUrl));

            if (!isAstra)
            {
                _CodepageComboBox = new UIElemetModels.ComboBox.Codepage(this, CustomListProvider);
                _CaptionTextBox = new TextBoxModel(this, Creater.RootGroup, Loc.GetString("ListName"), _Provider.GetCaption(), "Options_Caption");

                // The name box is only hidden, not removed, so SetParameters still writes its
                // value as the user caption.
                if (CustomListProvider.IsOnlyOneProviderTypeWithSameNetBase())
                {
                    _CaptionTextBox.SetVisible(false);
                }
            }

            Creater.CreateDivLiveView(Creater.RootGroup);

            var guideUrlHistory = ProgDvbCommon.InputHistory._m.GetHistory(ProgDvbCommon.InputHistory.Aliases.GuideUrl);
            _GuideUrl1 = new UrlPanelModel(this, Creater.RootGroup, Loc.GetString("GuideUrlLabel"), CustomListProvider.m_XmlTvLink1.Url, "", "Options_Guide1", guideUrlHistory);
            // A guide link that came from the M3U file is shown read-only, and SetParameters does
            // not overwrite it.
            _GuideUrl1.Enable(!CustomListProvider.m_XmlTvLink1.bFromM3u);

            _GuideUrl2 = new UrlPanelModel(this, Creater.RootGroup, "", CustomListProvider.m_XmlTvLink2.Url, Loc.GetString("GuideLinkHint"), "Options_Guide1", guideUrlHistory);
            _GuideUrl2.Enable(!CustomListProvider.m_XmlTvLink2.bFromM3u);

            // Both guide panels share one handler, which tells them apart by reference.
            _GuideUrl1.TextChanged += new UrlPanelModel.TextChangedEventHandler(GuidUrl_TextChanged);
            _GuideUrl2.TextChanged += new UrlPanelModel.TextChangedEventHandler(GuidUrl_TextChanged);

             _RelationButton = new ButtonModel(this, Creater.RootGroup, Loc.GetString("Relations channels with guide channels"), Loc.GetString("Please wait updating process"), RelationsButton_Click);
            // The "please wait" tooltip starts hidden and is shown only from GuidUrl_TextChanged.
            _RelationButton.SetToolTipVisible(false);

            Creater.CreateDivLiveView(Creater.RootGroup);

            _AdditionIptvOptionsPanel = new AdditionIptvOptionsPanel(this, CustomListProvider, isAstra);

            if (!isAstra)
            {
                _IPTVProxySubPanel = new UDPProxySubPanel(this, CustomListProvider);
            }

            _StatusLine = new StatusLineModel(this, Creater.RootGroup);

            Creater.CreateVerticalDivForButtonsView(Creater.RootGroup);
            // Gets the result action so that disabling the source can also report back.
            new OptionsDisableTvSourceButton2(this, _Provider.GetProviderType().DeviceInfo, _ResultAction);
        }

        public override void AfterCreateLeftPanel()
        {
            // Only runs when the name box exists, which it does not on Astra players.
            if (_CaptionTextBox != null) _CaptionTextBox.SetMinWidthID(ESetMinWidthIDParam.TextBoxWidth);
        }

        public override string GetCaption()
        {
            return _Provider.GetCaption();
        }

        public override string GetCustomButtomCaptionOrNull()
        {
            return Loc.GetString("Button_Update");
        }

        /// <summary>
        /// Compares the edited text with the stored URL of the other guide slot and shows the
        /// relations tooltip when they differ; nothing here hides it again.
        /// </summary>
        void GuidUrl_TextChanged(UrlPanelModel sender, string text)
        {
            bool isGuide1 = _GuideUrl1 == sender;

            bool change = false;

            if (isGuide1)
            {
                change = text != CustomListProvider.m_XmlTvLink2.Url;
            }
            else
            {
                change = text != CustomListProvider.m_XmlTvLink1.Url;
            }

            if (change)
            {
                _RelationButton.SetToolTipVisible(true);
            }
        }

        /// <summary>
        /// Same switch to the relations view as DoSecondCustomButton, except that the provider type
        /// is first registered through AddNewProviderTypeBeforeAction.
        /// </summary>
        private void RelationsButton_Click(object sender, EventArgs e)
        {
            SetParameters();

            Providers.ProvidersManager.AddNewProviderTypeBeforeAction(_Provider, false);

            MenuPanelInitParams prms = new MenuPanelInitParams();
            prms.Provider = CustomListProvider;
            UIC.UIManager.MainUIManager._m.IUIMainApi_SwitchMode(ELeftPanelMode.ChannelsRelationsCommandMenu, EVideoPanelMode.ChannelsRelations, prms);
        }

        /// <summary>
        /// Steps run in this order: M3U link, name, M3U history, proxy, extra options, both guide
        /// links, and finally the codepage. Both guide links go into the same GuideUrl history.
        /// </summary>
        void SetParameters()
        {
            string m3uString = _M3uUrl.GetValueFromUI();
            CustomListProvider.SetUrl(m3uString);

            if (_CaptionTextBox != null) CustomListProvider.GetBaseNetProviderType().SetUserCaption(_CaptionTextBox.GetValueFromUI());

            ProgDvbCommon.InputHistory._m.AddHistory(ProgDvbCommon.InputHistory.Aliases.M3uUrl, m3uString);

            if (_IPTVProxySubPanel != null) _IPTVProxySubPanel.SetParameters(CustomListProvider);
            _AdditionIptvOptionsPanel.SetParameters(CustomListProvider);

            // Skipped for a link taken from the M3U file, so the disabled panel's text never
            // replaces it.
            if (!CustomListProvider.m_XmlTvLink1.bFromM3u)
            {
                CustomListProvider.m_XmlTvLink1.Url = _GuideUrl1.GetValueFromUI();
                ProgDvbCommon.InputHistory._m.AddHistory(ProgDvbCommon.InputHistory.Aliases.GuideUrl, CustomListProvider.m_XmlTvLink1.Url);
            }

            if (!CustomListProvider.m_XmlTvLink2.bFromM3u)
            {
                CustomListProvider.m_XmlTvLink2.Url = _GuideUrl2.GetValueFromUI();
                ProgDvbCommon.InputHistory._m.AddHistory(ProgDvbCommon.InputHistory.Aliases.GuideUrl, CustomListProvider.m_XmlTvLink2.Url);
            }
            
            if (_CodepageComboBox != null) _CodepageComboBox.OnOK();
        }

        /// <summary>
        /// Saves the UI values first, so the status line refreshes the provider with the new
        /// settings.
        /// </summary>
        void DoUpdate()
        {
            SetParameters();

            _StatusLine.UpdateProvider(CustomListProvider);
        }

        /// <summary>
        /// After an M3U import, each guide slot whose link now comes from the file shows that URL
        /// and is locked.
        /// </summary>
        void task_OnAfterInportM3uFile()
        {
            if (CustomListProvider.m_XmlTvLink1.bFromM3u)
            {
                _GuideUrl1.SetUIValue(CustomListProvider.m_XmlTvLink1.Url);
                _GuideUrl1.Enable(false);
            }
            if (CustomListProvider.m_XmlTvLink2.bFromM3u)
            {
                _GuideUrl2.SetUIValue(CustomListProvider.m_XmlTvLink2.Url);
                _GuideUrl2.Enable(false);
            }
        }

        public override bool ApplyOptions()
        {
            SetParameters();

            { //new tree caption
                var prs = CustomListProvider;
                if (prs != null)
                {
                    // Renames the provider's channel tree to the provider's current caption, and
                    // saves it only when the caption actually changed.
                    var t = ChList.ChannelList._m.FindTreeForProvider(prs);
                    if (t != null && t.GetTreeCaption() != prs.GetCaption())
                    {
                        t.SetTreeCaption(prs.GetCaption());
                        t.Save(null);
                    }
                }
            }

            if (_ResultAction != null) _ResultAction.Action(true);
            _ResultAction = null;

            return true;
        }

        public override bool DoCustomButton()
        {
            DoUpdate();
            return true;
        }

        /// <summary>
        /// Hands the saved provider to the relations view through the init params.
        /// </summary>
        public override bool DoSecondCustomButton()
        {
            SetParameters();

            MenuPanelInitParams prms = new MenuPanelInitParams();
            prms.Provider = CustomListProvider;
            UIC.UIManager.MainUIManager._m.IUIMainApi_SwitchMode(ELeftPanelMode.ChannelsRelationsCommandMenu, EVideoPanelMode.ChannelsRelations, prms);

            return true;
        }

        public override bool OnCancel()
        {
            // Cancel reports false and returns false, while the other actions return true.
            if (_ResultAction != null) _ResultAction.Action(false);
            _ResultAction = null;

            return false;
        }
        public override void BeforeDestory()
        {
            // Lets the status line release its resources before the page goes away.
            _StatusLine.OnDestroy();
        }
    }
}
