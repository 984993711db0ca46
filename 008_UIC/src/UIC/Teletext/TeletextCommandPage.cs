/*
 * Menu page that holds the teletext controls and forwards their clicks to the live
 * TeletextVideoPanel kept in a static field. The page first builds its controls with blank
 * captions. The panel's constructor then stores itself in g_TeletextVideoPanel and sends
 * Teletext_InitMenuAfterVideoPanel, which makes this page hand its page number control and details
 * label to the panel and fill in the captions. Later update commands from the panel refresh the
 * subpage and codepage captions.
 */
using CPC;
using CPC.UI;
using System;
using UIC.LeftMenuPages;
using UIC.Teletext;
using UIC.UIElemetModels;
using UIC.UIElemetModels.NumberUpDownPanel;

namespace UIC.Teletext
{
    public class TeletextCommandPage : LeftMenuPageModelContext
    {
        /// <summary>
        /// Set by the TeletextVideoPanel constructor and cleared when its view is destroyed. The
        /// click handlers and commands below dereference it, so they need a live panel.
        /// </summary>
        internal static TeletextVideoPanel g_TeletextVideoPanel = null;

        private TeletextPageNumber _TeletextPageNumber;
        private ButtonModel _ButtonSubPage;
        private ButtonModel _ButtonHome;
        private ButtonModel _ButtonCodepage;
        private LabelModel _Details;

        public TeletextCommandPage(object parentView, MyBundle state, UIElemetModelsViewCreator cr)
            : base(state, cr)
        {
            // Starts disabled; the panel's timer enables it on its first tick.
            _TeletextPageNumber = new TeletextPageNumber(this, null, cr.RootGroup);
            _TeletextPageNumber.Enable(false);
            // The caption stays empty until InitAfterVideoPanel reads the panel's subpage prefix.
            _ButtonSubPage = new ButtonModel(this, cr.RootGroup, "", "", SubpageClick);
            Creater.CreateDivLiveView(cr.RootGroup);
            _ButtonHome = new ButtonModel(this, cr.RootGroup, Loc.GetString("Teletext_Home"), "", Page100Click);

            _ButtonCodepage = new ButtonModel(this, cr.RootGroup, "", "", Codepage_Click);
            Creater.CreateDivLiveView(cr.RootGroup);

            _Details = new LabelModel(this, cr.RootGroup, "", false, true, false);
        }

        private void InitAfterVideoPanel()
        {
            _TeletextPageNumber.SetOwner(g_TeletextVideoPanel);
            _ButtonSubPage.SetCaption(g_TeletextVideoPanel._SubPageCaption);

            // From here on the panel writes page numbers and state text straight into these
            // controls.
            g_TeletextVideoPanel._TeletextPageNumber = this._TeletextPageNumber;
            g_TeletextVideoPanel._Details = this._Details;

            var ch = CPC.Engines.Main.GetCurrentChannel();
            g_TeletextVideoPanel._Codepages.OnChannel(ch);
            var codepage = ProgDvbCommon.TeletextFunctions.GetCodePageByChannel(ch);
            _ButtonCodepage.SetCaption(g_TeletextVideoPanel._Codepages.GetCurrentCaption());
        }
        public override string GetCaption()
        {
            return Loc.GetString("Teletext");
        }

        public override bool IsNeedButtons()
        {
            return false;
        }

        public override bool SendMenuPanelCommand(EMenuPanelCommands cmd)
        {
            switch (cmd)
            {
                case EMenuPanelCommands.Teletext_InitMenuAfterVideoPanel:
                    InitAfterVideoPanel();
                    return true;
                case EMenuPanelCommands.Teletext_UpdateSubPages:
                    // The caption is the localized prefix followed by the current subpage number,
                    // e.g. the prefix and 3 when subpage 3 is selected.
                    _ButtonSubPage.SetCaption(g_TeletextVideoPanel._SubPageCaption + g_TeletextVideoPanel._SubPages.GetValue().ToString());
                    return true;
                case EMenuPanelCommands.Teletext_UpdateCodepageButton:
                    _ButtonCodepage.SetCaption(g_TeletextVideoPanel._Codepages.GetCurrentCaption());
                    return true;
            }
            // Any command not listed goes to the base page.
            return base.SendMenuPanelCommand(cmd);
        }

        private void Page100Click(object sender, EventArgs e)
        {
            g_TeletextVideoPanel.SetPage(100, 0, true);
        }
        private void SubpageClick(object sender, EventArgs e)
        {
            g_TeletextVideoPanel.SubpageClick();
        }
        private void Codepage_Click(object sender, EventArgs e)
        {
            g_TeletextVideoPanel.Codepage_Click();
        }
    }
}
