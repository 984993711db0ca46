/*
 * Options page for a login-based provider that also has server and quality choices. The
 * constructor builds the login and password fields, the server and quality selectors, a status
 * line and the disable-source button. The provider and the result action are kept in static
 * fields. ApplyAcountParams copies the credentials into the provider and lets both selectors store
 * their choice. Update then refreshes the status line, while Apply saves the source tree and
 * reports whether the credentials changed.
 */
using System;
using System.Linq;
using System.Text;

using CPC;
using CPC.UI;

using UIC.UIElemetModels;
using UIC.LeftMenuPages;


namespace UIC.TVSources
{
    public class PelroFenProperties : LeftMenuPageModelContext
    {
        /// <summary>
        /// Static: reused by a later instance whose init params carry no provider.
        /// </summary>
        static Providers.PelroFenProvider _Provider;

        static ProvidersEngine.DialogResultAction _ResultAction;

        TextBoxModel _Login;
        PasswordModel _Password;

        PelroFen.Server _Server;
        PelroFen.Quality _Quality;
        StatusLineModel _StatusLine;


        public PelroFenProperties(object parentView, MyBundle state, UIElemetModelsViewCreator cr, MenuPanelInitParams imps)
            : base(state, cr)
        {
            if (imps.Provider != null)
            {
                _Provider = (Providers.PelroFenProvider)imps.Provider;
                _ResultAction = imps.ResultAction;
            }

            {
                var provider = _Provider;

                _Login = new TextBoxModel(this, Creater.RootGroup, Loc.GetString("Login"), provider._Login, "Options_Login");
                _Password = new PasswordModel(this, Creater.RootGroup, PasswordModel.EType.Single, provider._Password, "");

                Creater.CreateDivLiveView(Creater.RootGroup);

                _Server = new PelroFen.Server(this, _Provider);
                _Quality = new PelroFen.Quality(this, _Provider);

                {
                    // Exactly one disable-source button is created. Under PelroFenCustom it goes
                    // below the status line; under any other customization it goes above it.
                    bool mustShowOptionsDisableTvSourceButton = !(CPC.Customization.Manager.Current is Customization.PelroFenCustom);

                    if (mustShowOptionsDisableTvSourceButton)
                    {
                        Creater.CreateVerticalDivForButtonsView(Creater.RootGroup);
                        new OptionsDisableTvSourceButton2(this, _Provider.GetProviderType().DeviceInfo, _ResultAction);
                    }

                    _StatusLine = new StatusLineModel(this, Creater.RootGroup);

                    if (!mustShowOptionsDisableTvSourceButton)
                    {
                        Creater.CreateVerticalDivForButtonsView(Creater.RootGroup);
                        new OptionsDisableTvSourceButton2(this, _Provider == null ? null : _Provider.GetProviderType().DeviceInfo, _ResultAction);
                    }
                }
            }
        }

        public override string GetCaption()
        {
            return _Provider.GetCaption();
        }

        public override string GetCustomButtomCaptionOrNull()
        {
            return Loc.GetString("Button_Update");
        }

        bool ApplyAcountParams()
        {
            var provider = _Provider;

            // Only the login and password count as a change. For example, changing just the
            // quality gives false, and Apply then reports false.
            bool isChange = provider._Login != _Login.GetValueFromUI() || provider._Password != _Password.GetValueFromUI();

            provider._Login = _Login.GetValueFromUI();
            provider._Password = _Password.GetValueFromUI();

            // The selectors write their own choice into the provider whether or not the
            // credentials changed.
            _Server.OnOK();
            _Quality.OnOK();

            return isChange;
        }

        void DoUpdate()
        {
            ApplyAcountParams();
            _StatusLine.UpdateProvider(_Provider);
        }

        public override bool ApplyOptions()
        {
            var isChange = ApplyAcountParams();

            // The tree is saved on every Apply, regardless of isChange.
            Providers.TvSourcesManager._m.SaveTree(null, null);

            if (_ResultAction != null)
            {
                // Reports whether the credentials changed, then clears the action so it fires only
                // once.
                _ResultAction.Action(isChange);
                _ResultAction = null;
            }

            return true;
        }
        public override bool DoCustomButton()
        {
            DoUpdate();
            return true;
        }
        public override bool OnCancel()
        {
            // Cancel reports false and returns false.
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
