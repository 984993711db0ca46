/*
 * Builds a settings page for the login and password of an XtreamCodesProvider, seeded from its
 * base net provider type. ApplyOptions writes them back, saves the TV sources tree when either
 * changed, and fires the result action with true. OnCancel fires it with false. The provider and
 * result action are static, so an instance opened without a provider keeps the previous one.
 */
using Providers;
using ProvidersEngine;
using System;

namespace UIC.TVSources
{
    public class XtreamCustomProperties : LeftMenuPages.LeftMenuPageModelContext
    {
        private static XtreamCodesProvider _Provider = null;
        private static ProvidersEngine.DialogResultAction _ResultAction = null;
        private UIElemetModels.TextBoxModel _Login = null;
        private UIElemetModels.PasswordModel _Password = null;

        public XtreamCustomProperties(Object parentView, UIElemetModels.MyBundle state, UIElemetModels.UIElemetModelsViewCreator cr, CPC.UI.MenuPanelInitParams imps) :
            base(state, cr)
        {
            if (imps.Provider != null)
            {
                _Provider = (XtreamCodesProvider)imps.Provider;
                _ResultAction = imps.ResultAction;
            }

            // Cast to XtreamCodesProviderType; ApplyAcountParams fetches and writes this same base
            // type.
            XtreamCodesProviderType pt = (XtreamCodesProviderType)_Provider.GetBaseNetProviderType();

            _Login = new UIElemetModels.TextBoxModel(this, Creater.RootGroup, CPC.Loc.GetString("Login"), pt.m_Login , "Options_Login");
            _Password = new UIElemetModels.PasswordModel(this, Creater.RootGroup, UIElemetModels.PasswordModel.EType.Single, pt.m_Password, "");
        }

        public override void AfterCreateLeftPanel()
        {
            if (_Password != null) _Password.SetMinWidthID(UIElemetModels.ESetMinWidthIDParam.TextBoxWidthMinusPswImage);
        }

        public override string GetCaption()
        {
            return _Provider.GetProviderType().GetCaption();
        }


        bool ApplyAcountParams()
        {
            XtreamCodesProviderType pt = (XtreamCodesProviderType)_Provider.GetBaseNetProviderType();

            // когда логинимся, мы всегда переинициализируем ключи доступа ОТТ, потому что возможна комбинация с неактивным родительским контролем
            bool clearAuth = pt.m_Login != _Login.GetValueFromUI() || pt.m_Password != _Password.GetValueFromUI() ;
            pt.m_Login = _Login.GetValueFromUI();
            pt.m_Password = _Password.GetValueFromUI();

            if (clearAuth)
            {  // очищать только в этом случае, что бы избежать тормазов при промотке вниз, в случае запуска диалога из поиска
                TvSourcesManager._m.SaveTree(null, null);
            }

            return clearAuth;
        }


        public override bool ApplyOptions()
        {
            bool bNeedLogout = ApplyAcountParams();
            if (_ResultAction != null)
            {
                // Fired once with true and then cleared, so a following OnCancel does nothing.
                _ResultAction.Action(true);
                _ResultAction = null;
            }
            return true;
        }


        public override bool OnCancel()
        {
            if (_ResultAction != null) _ResultAction.Action(false);
            _ResultAction = null;
            return false;
        }

        /// <summary>
        /// Nothing to release, since this page creates no status line.
        /// </summary>
        public override void BeforeDestory()
        {
        }
    } // class XtreamCustomProperties : ModelContext
}
