/*
 * Settings page for a Tricolor receiver source, with a host field, a status line and a disable
 * button. The provider and result callback are static and are replaced only when the init params
 * carry a provider, so a page opened without one reuses the earlier values. Every button first
 * copies the host into the provider. Apply then reports success to the callback once, Update
 * refreshes the status line, the second button registers the provider and switches to channel
 * searching, and Cancel reports failure once.
 */
using System;
using System.Text;
using UIC.LeftMenuPages;
using UIC.Managers;

using UIC.UIElemetModels;

using CPC.UI;

using UIC.UIManager;

using CPC;

namespace UIC.TVSources
{
    public class TricolorReceiverProperties : LeftMenuPageModelContext
    {
        static Providers.TricolorTVProvider _Provider;
        static ProvidersEngine.DialogResultAction _ResultAction;
        UIElemetModels.UrlPanelModel _UrlBox;

        UIElemetModels.StatusLineModel _StatusLine;

        public TricolorReceiverProperties(Object parentView, MyBundle state, UIElemetModelsViewCreator cr, MenuPanelInitParams imps)
            : base(state, cr)
        {
            if (imps.Provider != null)
            {
                _Provider = (Providers.TricolorTVProvider)imps.Provider;
                _ResultAction = imps.ResultAction;
            }
            // When the provider has no host yet, the field starts with 192.168.0.100.
            _UrlBox = new UrlPanelModel(this, Creater.RootGroup, Loc.GetString("Host"), string.IsNullOrEmpty(_Provider.m_Host) ? "192.168.0.100" : _Provider.m_Host, "", "Options_URL", null);

            _StatusLine = new UIElemetModels.StatusLineModel(this, Creater.RootGroup);
            Creater.CreateVerticalDivForButtonsView(Creater.RootGroup);
            // The disable button gets the provider type's device info only when a provider is set,
            // and null otherwise.
            new OptionsDisableTvSourceButton2(this, _Provider == null ? null : _Provider.GetProviderType().DeviceInfo, _ResultAction);
        }

        public override string GetCaption()
        {
            return _Provider.GetCaption();
        }

        void SetParameters()
        {
            var url = _UrlBox.GetValueFromUI();
            _Provider.m_Host = url;
        }

        public override bool ApplyOptions()
        {
            SetParameters();
            if (_ResultAction != null)
                _ResultAction.Action(true);
            // Because the field is static, clearing it stops any instance of this page from
            // reporting through the same callback again.
            _ResultAction = null;

            return true;
        }

        void DoUpdate()
        {
            SetParameters();
            _StatusLine.UpdateProvider(_Provider);
        }
        public override string GetCustomButtomCaptionOrNull()
        {
            return Loc.GetString("Button_Update");
        }

        public override bool DoCustomButton()
        {
            DoUpdate();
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
