using UIC.UIElemetModels;

namespace ProgFTV.UIElements
{
    /// <summary>
    /// The status line of a page (what an export, import or update reports): shown while it has
    /// a text.
    /// </summary>
    class StatusLineView : LabelView, ILabelView
    {
        public StatusLineView() : base("", false, true, false)
        {
        }

        void ILabelView.SetText(string s)
        {
            Text = s;
            IsVisible = !string.IsNullOrEmpty(s);
        }
    }
}
