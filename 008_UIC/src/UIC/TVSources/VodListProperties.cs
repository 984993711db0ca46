/*
 * Settings page for a VOD list source, with a URL field backed by input history, a caption box and
 * a disable button. The provider and result callback are static and are replaced only when the
 * init params carry a provider. Apply and the second button both run SetParameters, which writes
 * the URL and user caption into the provider. Apply then reports success once, while the second
 * button registers the provider and opens channel searching; Cancel reports failure once.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UIC.LeftMenuPages;
using UIC.Managers;

using UIC.UIElemetModels;

using CPC.UI;

using UIC.UIManager;

using CPC;

namespace UIC.TVSources
{
    public class VodListProperties : LeftMenuPageModelContext
    {
        static Providers.VodListProvider _Provider;
        static ProvidersEngine.DialogResultAction _ResultAction;
        UIElemetModels.UrlPanelModel _UrlBox;
        UIElemetModels.TextBoxModel _CaptionTextBox;

        public VodListProperties(Object parentView, MyBundle state, UIElemetModelsViewCreator cr, MenuPanelInitParams imps)
            : base(state, cr)
        {
            if (imps.Provider != null)
            {
                _Provider = (Providers.VodListProvider)imps.Provider;
                _ResultAction = imps.ResultAction;
            }

            var history = ProgDvbCommon.InputHistory._m.GetHistory(ProgDvbCommon.InputHistory.Aliases.VodListUrl);
            // When all OTT sources are forced, the built-in sample links are appended to the
            // history list that the URL box offers.
            if (Providers.ProvidersManager.g_bForceAllOtt)
            {
                history.AddRange(Providers.VodListProviderType.g_LinkSamples);
            }
            _UrlBox = new UrlPanelModel(this, Creater.RootGroup, Loc.GetString("UrlLabel"), _Provider.Url, Loc.GetVodLinkHint(), "Options_URL", history);

            _CaptionTextBox = new TextBoxModel(this, Creater.RootGroup, Loc.GetString("ListName"), _Provider.GetCaption(), "Options_Caption");
            Creater.CreateVerticalDivForButtonsView(Creater.RootGroup);
            new OptionsDisableTvSourceButton2(this, _Provider == null ? null : _Provider.GetProviderType().DeviceInfo, _ResultAction);
        }

        public override string GetCaption()
        {
            return _Provider.GetCaption();
        }

        void SetParameters()
        {
            var url = _UrlBox.GetValueFromUI();
            _Provider.SetUrl(url);
            _Provider.SetUserCaption(_CaptionTextBox.GetValueFromUI());
            // Sample links are kept out of saved history: a URL exactly equal to an entry of
            // g_LinkSamples is not added, while any other URL is.
            bool bNeedAdd = (Array.IndexOf(Providers.VodListProviderType.g_LinkSamples, url) < 0);

            if (bNeedAdd)
            {
                ProgDvbCommon.InputHistory._m.AddHistory(ProgDvbCommon.InputHistory.Aliases.VodListUrl, url);
            }

        }
        public override bool ApplyOptions()
        {
            SetParameters();
            if (_ResultAction != null)
                _ResultAction.Action(true);
            // Clearing the static callback keeps a later Apply or Cancel from reporting a second
            // time.
            _ResultAction = null;

            return true;
        }

        public override bool DoSecondCustomButton()
        {
            SetParameters();

            Providers.ProvidersManager.AddNewProviderTypeBeforeAction(_Provider, false);
            MenuPanelInitParams mpip = new MenuPanelInitParams();
            mpip.Provider = _Provider;

            MainUIManager._m.IUIMainApi_SwitchMode(ELeftPanelMode.ChannelSearching, CPC.UI.EVideoPanelMode.NoneNone, mpip);

            return true;
        }

        public override bool OnCancel()
        {
            if (_ResultAction != null)
                _ResultAction.Action(false);
            _ResultAction = null;
            return false;
        }

        public override void BeforeDestory()
        {
        }

    }
}
