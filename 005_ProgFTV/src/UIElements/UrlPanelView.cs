/*
 * Shows one editable text value beside a "..." button inside a caption row, and adapts it to the
 * model's IOptionsUrlPanelView calls. The model sets and reads the text through this interface,
 * and the view reports edits and button clicks back to the model.
 */
using UIC.UIElemetModels;
using Xamarin.Forms;

namespace ProgFTV.UIElements
{
    /// <summary>
    /// An address or file field as one row: caption, the editable value and a "..." button that
    /// opens the model's menu of sources.
    /// </summary>
    class UrlPanelView : CaptionRowView, IOptionsUrlPanelView
    {
        readonly Entry _Entry = new Entry() { HorizontalOptions = LayoutOptions.FillAndExpand };

        public UrlPanelView(UrlPanelModel model)
        {
            Button more = new Button() { Text = "..." };
            more.Clicked += (s, e) => model.OptionsUrlPanel_Click(false);
            // Every edit, keystroke by keystroke, is passed to the model, including edits caused
            // by IOptionsUrlPanelView_SetValue.
            _Entry.TextChanged += (s, e) => model.OnTextChange(e.NewTextValue);
            Children.Add(_Entry);
            Children.Add(more);
        }

        public void IOptionsUrlPanelView_SetValue(string s)
        {
            _Entry.Text = s;
        }

        /// <summary>
        /// A null Entry text is returned as an empty string, so the model never receives null.
        /// </summary>
        public string IOptionsUrlPanelView_GetValue() => _Entry.Text ?? "";

        public void IOptionsUrlPanelView_SetCaption(string s) => SetCaption(s);

        public void IOptionsUrlPanelView_SetDescription(string s) => SetTooltip(s);

        public void IOptionsUrlPanelView_SetEnabled(bool en) => SetEnabled(en);

        public void IOptionsUrlPanelView_DoEnterText()
        {
            _Entry.Focus();
        }

        public void IOptionsUrlPanelView_SetMinWidthID(ESetMinWidthIDParam param) => SetMinWidthID(param);
    }
}
