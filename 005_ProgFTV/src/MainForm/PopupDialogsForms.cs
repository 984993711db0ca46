using System;
using System.Collections.Generic;
using System.Linq;
using BaseTypes;
using CPC;
using CPC.Engines;
using CPC.UI;
using ProgFTV.UIElements;
using UIC;
using UIC.PopupDialogs;
using Xamarin.Forms;

namespace ProgFTV.MainForm
{
    /// <summary>
    /// The dialog layer over the panels: the program's dialogs (their element models with the
    /// shell's views), message boxes, lists to choose from, the file and folder boxes and the
    /// tooltips. Dialogs stack, the last one opened on top.
    /// </summary>
    public class PopupDialogsForms : IPopupPopupUIElemetsContextOwner
    {
        readonly StackLayout _Place;
        readonly Label _Tooltip;
        readonly List<PopupDialogForms> _Dialogs = new List<PopupDialogForms>();

        public PopupDialogsForms(StackLayout place, Label tooltip)
        {
            _Place = place;
            _Tooltip = tooltip;
        }

        void Show(PopupDialogForms d)
        {
            _Dialogs.Add(d);
            _Place.Children.Add(d);
            _Place.IsVisible = true;
        }

        void Close(PopupDialogForms d)
        {
            if (!_Dialogs.Remove(d))
                return;
            _Place.Children.Remove(d);
            _Place.IsVisible = _Dialogs.Count > 0;
            if (d.OnClose != null)
                d.OnClose();
        }

        /// <summary>
        /// The dialog of the program that id names, opened anew (no saved state).
        /// </summary>
        public void PopupBaseUIElemetsDlg(EUIElementsDialogID id, DialogParams p)
        {
            PopupUIElemetsBaseContext ctx = PopupUIElemetsBaseContext.Create(id, p);
            if (ctx == null)
                return;
            PopupDialogForms d = null;
            Action<EMenuPanelDialogButton> onButton = btn =>
            {
                switch (btn)
                {
                    case EMenuPanelDialogButton.OK:
                        if (ctx.DoSelfOK(false) == UIC.LeftMenuPages.LeftMenuPageModelContext.EResult.NoClose)
                            return;
                        break;
                    case EMenuPanelDialogButton.Cancel:
                        ctx.OnCancel();
                        break;
                    case EMenuPanelDialogButton.Custom:
                        ctx.DoCustomButton();
                        break;
                    case EMenuPanelDialogButton.SecondCustom:
                        ctx.DoSecondCustomButton();
                        break;
                }
                Close(d);
            };
            // the dialog is on the screen while its views are made (they may take the focus)
            d = new PopupDialogForms(p.Caption);
            d.OnButton = onButton;
            d.OnClose = () => ctx.BeforeDestory();
            Show(d);
            UIElemetModelsViewCreatorForms creator = new UIElemetModelsViewCreatorForms(d.Content, onButton);
            ctx.InitElemets(null, creator, this);
            if (string.IsNullOrEmpty(p.Caption))
                d.SetCaption(ctx.GetCaption());
            if (ctx.IsNeedButtons())
                creator.AddButtons(ctx, creator.RootGroup);
            ctx.AfterCreate();
            // no animation here: the dialog is on the screen and has finished opening at once
            ctx.AfterCreateLeftPanel();
            ctx.AfterFinishAnimation();
            // a dialog that does not place the focus itself gives it to its first entry
            if (!ctx.IsCustomFocusElement())
                d.Content.Descendants().OfType<Entry>().FirstOrDefault()?.Focus();
        }

        /// <summary>
        /// The dialog's model closes it (the top one).
        /// </summary>
        public void IPopupPopupUIElemetsContextOwner_Close()
        {
            if (_Dialogs.Count > 0)
                Close(_Dialogs[_Dialogs.Count - 1]);
        }

        /// <summary>
        /// Back closes the top dialog as its cancel does; false when none is open.
        /// </summary>
        public bool TryHideMessageBoxes()
        {
            if (_Dialogs.Count == 0)
                return false;
            PopupDialogForms d = _Dialogs[_Dialogs.Count - 1];
            d.OnButton(EMenuPanelDialogButton.Cancel);
            Close(d);
            return true;
        }

        PopupDialogForms Simple(string caption, string text)
        {
            PopupDialogForms d = new PopupDialogForms(caption);
            if (!string.IsNullOrEmpty(text))
                d.Content.Children.Add(new Label() { Text = text });
            return d;
        }

        /// <summary>
        /// A button runs its event (if any) once the box closed.
        /// </summary>
        public void MessageBox_WithCustom(string caption, string text, CpcApi.SimpleHandler evOk, string custom, CpcApi.SimpleHandler evCustom)
        {
            PopupDialogForms d = Simple(caption, text);
            d.OnButton = btn =>
            {
                Close(d);
                if (btn == EMenuPanelDialogButton.OK && evOk != null)
                    evOk();
                else if (btn == EMenuPanelDialogButton.Custom && evCustom != null)
                    evCustom();
            };
            d.AddButton(EMenuPanelDialogButton.OK, Loc.GetString("Button_OK"));
            if (!string.IsNullOrEmpty(custom))
                d.AddButton(EMenuPanelDialogButton.Custom, custom);
            d.AddButton(EMenuPanelDialogButton.Cancel, Loc.GetString("Button_Cancel"));
            Show(d);
        }

        /// <summary>
        /// A row for each item; a tap closes the list and chooses the item.
        /// </summary>
        public void MessageBox_List(List<string> list, int current, string caption, CpcApi.SelectItemEventHandler ev)
        {
            PopupDialogForms d = Simple(caption, null);
            d.OnButton = btn => Close(d);
            for (int i = 0; i < list.Count; i++)
            {
                int index = i;
                Label row = new Label() { Text = list[i] };
                row.GestureRecognizers.Add(new TapGestureRecognizer() { Command = new Command(() => { Close(d); ev(index); }) });
                d.Content.Children.Add(row);
            }
            d.AddButton(EMenuPanelDialogButton.Cancel, Loc.GetString("Button_Cancel"));
            Show(d);
            if (current >= 0 && current < list.Count)
                d.Content.Children[current].Focus();
        }

        public void MessageBox_Chromecast(List<ChromecastDeviceInfo> list, int current, string caption, CpcApi.SelectShromecastItemEventHandler ev)
        {
            MessageBox_List(list.ConvertAll(c => c.Name), current, caption, i => ev(list, i));
        }

        /// <summary>
        /// The path is typed into the box; OK takes it.
        /// </summary>
        void PathDialog(string caption, string path, UicApi.SelectFolderEventHandler ev)
        {
            PopupDialogForms d = Simple(caption, null);
            Entry e = new Entry() { Text = path };
            d.Content.Children.Add(e);
            d.OnButton = btn =>
            {
                Close(d);
                if (btn == EMenuPanelDialogButton.OK)
                    ev(e.Text);
            };
            d.AddButton(EMenuPanelDialogButton.OK, Loc.GetString("Button_OK"));
            d.AddButton(EMenuPanelDialogButton.Cancel, Loc.GetString("Button_Cancel"));
            Show(d);
            e.Focus();
        }

        public void SelectFolder(string folder, UicApi.SelectFolderEventHandler ev)
        {
            PathDialog(Loc.GetString("Select folder"), folder, ev);
        }

        public void SelectFileDlg(string folder, string extMask, UicApi.SelectFolderEventHandler ev)
        {
            PathDialog(Loc.GetString("Select file") + " " + extMask, folder, ev);
        }

        /// <summary>
        /// The channels of the current list to choose from.
        /// </summary>
        public void ShowChannelSelectionDlg(ChannelID chID, UicApi.SelectChannelEventHandler ev)
        {
            List<Channel> channels = new List<Channel>();
            ChList.ChannelTree tree = ChList.ChannelList._m == null ? null : ChList.ChannelList._m.GetCurrentTree();
            if (tree != null)
                foreach (ChList.Node n in tree)
                    if (n.Channel != null)
                        channels.Add(n.Channel);
            MessageBox_List(channels.ConvertAll(c => c.m_Caption), channels.FindIndex(c => c.m_ID.CompareIDes(chID) == 0),
                Loc.GetString("Select channel"), i => ev(channels[i].m_ID));
        }

        /// <summary>
        /// A tooltip shows over the panels for a few seconds, or until the next one.
        /// </summary>
        public void MessageBox_Tooltip(string text)
        {
            _Tooltip.Text = text;
            _Tooltip.IsVisible = true;
            Device.StartTimer(TimeSpan.FromSeconds(5), () =>
            {
                if (_Tooltip.Text == text)
                    _Tooltip.IsVisible = false;
                return false;
            });
        }
    }
}
