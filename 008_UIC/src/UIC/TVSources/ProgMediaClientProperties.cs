/*
 * Builds a settings page for a ProgMediaClientProvider. It holds host, port and password boxes, a
 * tooltip label, a status line and a disable-source button. The provider and result action are
 * static, kept from the last instance that received a provider. SetParameters copies the boxes
 * into the provider. The "Button_Update" custom button applies them and refreshes the status line
 * without closing the page. ApplyOptions applies them and fires the result action with true, and
 * OnCancel fires it with false.
 */
using Providers;
using System;

namespace UIC.TVSources
{
    public class ProgMediaClientProperties : LeftMenuPages.LeftMenuPageModelContext
    {
        /// <summary>
        /// Static, so an instance built without a provider edits the one from the previous
        /// instance.
        /// </summary>
        private static ProgMediaClientProvider _Provider = null;
        private static ProvidersEngine.DialogResultAction _ResultAction = null;
        private UIElemetModels.TextBoxModel _Host = null;
        private UIElemetModels.TextBoxModel _Port = null;
        private UIElemetModels.PasswordModel _Password = null;

        private UIElemetModels.StatusLineModel _StatusLine = null;
        public ProgMediaClientProperties(Object parentView, UIElemetModels.MyBundle state, UIElemetModels.UIElemetModelsViewCreator cr, CPC.UI.MenuPanelInitParams imps) :
            base(state, cr)
        {
            if (imps.Provider != null)
            {
                _Provider = (ProgMediaClientProvider)imps.Provider;
                _ResultAction = imps.ResultAction;
            }

            _Host = new UIElemetModels.TextBoxModel(this,
                                         Creater.RootGroup,
                                         CPC.Loc.GetString("Host"), _Provider.m_Url, "Options_Host");
            // The port is shown as text; SetParameters turns it back into a number with SafeToInt.
            _Port = new UIElemetModels.TextBoxModel(this,
                                         Creater.RootGroup,
                                         CPC.Loc.GetString("Port"), _Provider.m_Port.ToString(), "Options_Port");

            _Password = new UIElemetModels.PasswordModel(this, Creater.RootGroup,  UIElemetModels.PasswordModel.EType.Single, _Provider.m_Password, "");


            new UIElemetModels.LabelModel(this, Creater.RootGroup, CPC.Loc.GetString("Media client TooltipText"), false, false, false);

            _StatusLine = new UIElemetModels.StatusLineModel(this, Creater.RootGroup);

            Creater.CreateVerticalDivForButtonsView(Creater.RootGroup);
            new UIElemetModels.OptionsDisableTvSourceButton2(this, _Provider == null ? null : _Provider.GetProviderType().DeviceInfo, _ResultAction);
        }

        public override void AfterCreateLeftPanel()
        {
            // Minimum width is set for the password and port boxes; the host box keeps its
            // default.
            if (_Password != null) _Password.SetMinWidthID(UIElemetModels.ESetMinWidthIDParam.TextBoxWidth);
            if (_Port != null) _Port.SetMinWidthID(UIElemetModels.ESetMinWidthIDParam.TextBoxWidth);
        }

        public override string GetCaption()
        {
            return _Provider.GetCaption();
        }

        public override string GetCustomButtomCaptionOrNull()
        {
            return CPC.Loc.GetString("Button_Update") ;
        }
        void SetParameters()
        {
            _Provider.m_Url= _Host.GetValueFromUI();
            // Pairs with the ToString used to fill the box.
            _Provider.m_Port= Tools.MyStrings.SafeToInt( _Port.GetValueFromUI());
            _Provider.m_Password = _Password.GetValueFromUI(); 
        }

        public override bool ApplyOptions()
        {
            SetParameters();
            // The result action fires at most once per provider hand-over, because it is cleared
            // afterwards.
            if (_ResultAction != null) _ResultAction.Action(true);
            _ResultAction = null;
            return true;
        }
        public override bool DoCustomButton()
        {
            SetParameters();
            // Values are saved before the status line queries the provider, so the check uses the
            // just-entered host, port and password. The result action does not fire.
            _StatusLine.UpdateProvider( _Provider);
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
            _StatusLine.OnDestroy();
        }
    }
}
