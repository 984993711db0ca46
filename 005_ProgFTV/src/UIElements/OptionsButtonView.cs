/*
 * Puts an options button model on a Xamarin.Forms button, with the tooltip carried as the
 * accessibility help text.
 */
using UIC.UIElemetModels;
using Xamarin.Forms;

namespace ProgFTV.UIElements
{
    /// <summary>
    /// A button of an options page; a click goes to the model.
    /// </summary>
    class OptionsButtonView : Button, IOptionsButtonView
    {
        /// <summary>
        /// The last tooltip is kept so that showing the tooltip again can restore the help text
        /// after hiding cleared it.
        /// </summary>
        string _Tooltip;

        public OptionsButtonView(ButtonModel model)
        {
            // The handler captures the model; the view keeps no other reference to it.
            Clicked += (s, e) => model.OnClick();
        }

        public void IOptionsButtonView_SetCaption(string c)
        {
            Text = c;
        }

        public void IOptionsButtonView_SetTooltip(string tt)
        {
            _Tooltip = tt;
            AutomationProperties.SetHelpText(this, tt);
        }

        public void IOptionsButtonView_SetVisible(bool v)
        {
            IsVisible = v;
        }

        public void IOptionsButtonView_SetTooltipVisible(bool v)
        {
            AutomationProperties.SetHelpText(this, v ? _Tooltip : null);
        }
    }
}
