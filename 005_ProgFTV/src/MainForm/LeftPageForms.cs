using CPC.UI;
using UIC.LeftMenuPages;
using UIC.UIElemetModels;
using UIC.UIManager;

namespace ProgFTV.MainForm
{
    /// <summary>
    /// A page model shown in the left panel: the panel's commands, keys and buttons go to it.
    /// </summary>
    class LeftPageForms : BaseLeftPage
    {
        readonly LeftMenuPageModelContext _Page;

        public LeftPageForms(LeftMenuPageModelContext page)
        {
            _Page = page;
        }

        public override string GetCaption() => _Page.GetCaption();
        public override void OnSaveInstanceState(MyBundle state) => _Page.OnSaveInstanceState(state);
        public override void OnUpdateOfParameter(MenuPanelInitParams imps) => _Page.OnUpdateOfParameter(imps);
        public override void OnVideoPanelChanged(EVideoPanelMode mode, ChList.Node node) => _Page.OnVideoPanelChanged(mode, node);
        public override void OnDestroy() => _Page.BeforeDestory();
        public override bool SendMenuPanelCommand(EMenuPanelCommands cmd) => _Page.SendMenuPanelCommand(cmd);
        public override bool OnMenuButton() => _Page.OnMenuButton();
        protected override bool IsCancelBackButton() => _Page.IsCancelBackButton();

        /// <summary>
        /// True keeps the page: OK that the page refuses, a cancel that it takes back, and the
        /// custom buttons.
        /// </summary>
        protected override bool OnDialogButton(EMenuPanelDialogButton btn, bool isHardwareKey)
        {
            switch (btn)
            {
                case EMenuPanelDialogButton.OK:
                    return _Page.DoSelfOK(isHardwareKey) == LeftMenuPageModelContext.EResult.NoClose;
                case EMenuPanelDialogButton.Cancel:
                    return _Page.OnCancel();
                case EMenuPanelDialogButton.Custom:
                    _Page.DoCustomButton();
                    return true;
                case EMenuPanelDialogButton.SecondCustom:
                    _Page.DoSecondCustomButton();
                    return true;
            }
            return false;
        }
    }
}
