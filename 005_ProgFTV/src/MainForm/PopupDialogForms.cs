using System;
using CPC.UI;
using Xamarin.Forms;

namespace ProgFTV.MainForm
{
    /// <summary>
    /// One dialog of the dialog layer: its caption, its views and its buttons; a button goes to the
    /// dialog's action for it.
    /// </summary>
    public class PopupDialogForms : StackLayout
    {
        readonly Label _Caption = new Label() { AutomationId = "caption" };
        public readonly StackLayout Content = new StackLayout();
        readonly StackLayout _Buttons = new StackLayout() { Orientation = StackOrientation.Horizontal };
        public Action<EMenuPanelDialogButton> OnButton;
        /// <summary>
        /// What closing the dialog ends (the dialog's model leaves).
        /// </summary>
        public Action OnClose;

        public PopupDialogForms(string caption)
        {
            Children.Add(_Caption);
            Children.Add(Content);
            Children.Add(_Buttons);
            SetCaption(caption);
        }

        public void SetCaption(string caption)
        {
            _Caption.Text = caption;
            _Caption.IsVisible = !string.IsNullOrEmpty(caption);
        }

        public void AddButton(EMenuPanelDialogButton role, string caption)
        {
            Button b = new Button() { Text = caption, AutomationId = role.ToString() };
            b.Clicked += (s, e) => OnButton(role);
            _Buttons.Children.Add(b);
        }
    }
}
