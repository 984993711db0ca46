/*
 * Edits the login and password of a provider that builds its stream URL from those account
 * details. The provider and the pending result action are kept in static fields and replaced only
 * when the init params carry a provider. Update and Apply both go through ApplyAcountParams. It
 * copies the two fields into the provider, rebuilds the URL, and saves the source tree only when a
 * value changed. Apply and Cancel then report to the result action once and clear it.
 */
using System;
using System.Linq;
using System.Text;

using CPC;
using CPC.Customization;
using CPC.UI;

using UIC.UIElemetModels;
using UIC.LeftMenuPages;

namespace UIC.TVSources
{
    public class IptvGenUrlProperties : LeftMenuPageModelContext
    {
        /// <summary>
        /// Static: reused by a later instance whose init params carry no provider.
        /// </summary>
        static Providers.GenUrlIptvProvider _Provider;

        static ProvidersEngine.DialogResultAction _ResultAction;

        TextBoxModel _Login;
        PasswordModel _Password;

        bool IsOnlyLogin { get { return _Provider.IsOnlyLogin(); } }

        public IptvGenUrlProperties(object parentView, MyBundle state, UIElemetModelsViewCreator cr, MenuPanelInitParams imps)
            : base(state, cr)
        {
            if (imps.Provider != null)
            {
                _Provider = (Providers.GenUrlIptvProvider)imps.Provider;
                _ResultAction = imps.ResultAction;
            }

            {
                var provider = _Provider;

                _Login = new TextBoxModel(this, Creater.RootGroup, Loc.GetString("Login"), provider.m_Login, "Options_Login");
                _Password = new PasswordModel(this, Creater.RootGroup, PasswordModel.EType.Single, provider.m_Password, "");

                // The disable-source button appears only when the current customization enables
                // it.
                if (CPC.Customization.Manager.Current.GetDefault_BoolValue(CPC.Customization.BaseCustom.EBool.PossibleDisableIptvUrlGenProvider))
                {
                    Creater.CreateVerticalDivForButtonsView(Creater.RootGroup);
                    new OptionsDisableTvSourceButton2(this, provider.GetProviderType().DeviceInfo, _ResultAction);
                }
            }
        }

        public override void AfterCreateLeftPanel()
        {
            _Password.SetMinWidthID(ESetMinWidthIDParam.TextBoxWidthMinusPswImage);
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

            // Compares the fields before overwriting them. For example, the same login with a new
            // password still gives true.
            bool isChange = provider.m_Login != _Login.GetValueFromUI() || provider.m_Password != _Password.GetValueFromUI();

            provider.m_Login = _Login.GetValueFromUI();
            provider.m_Password = _Password.GetValueFromUI();
            // The URL is rebuilt on every call, even when nothing changed.
            provider.MakeUrl();

            if (isChange)
            {
                // The tree is saved only when the login or password differs from before.
                Providers.TvSourcesManager._m.SaveTree(null, null);
            }

            return isChange;
        }

        public override bool ApplyOptions()
        {
            var isChange = ApplyAcountParams();

            if (_ResultAction != null)
            {
                // Reports true whether or not the account fields changed.
                _ResultAction.Action(true);
                _ResultAction = null;
            }

            return true;
        }

        public override bool DoCustomButton()
        {
            ApplyAcountParams();
            return true;
        }

        public override bool OnCancel()
        {
            // Cancel reports false and clears the action, so it fires at most once.
            if (_ResultAction != null) _ResultAction.Action(false);
            _ResultAction = null;

            return false;
        }
        public override void BeforeDestory()
        {
        }
    }
}
