/*
 * Models a clickable options button: it creates its view through the context's creator and
 * forwards caption, tooltip and visibility changes to that view. Clicks call the EventHandler
 * given to the constructor.
 */
using System;
using CPC;
namespace UIC.UIElemetModels
{
    public class ButtonModel : UIElemetBaseModel
    {
        private IOptionsButtonView _View;
        EventHandler _EventHandler;

        public ButtonModel(LeftMenuPages.LeftMenuPageModelContext context,
            IGroup group, string caption, string tooltip, EventHandler ev)
            : base(context)
        {
            _EventHandler = ev;
            _View = context.Creater.CreateButtonView(group, this);
            _View.IOptionsButtonView_SetCaption(caption);
            _View.IOptionsButtonView_SetTooltip(tooltip);
        }

        public void SetVisible(bool v)
        {
            _View.IOptionsButtonView_SetVisible(v);
        }

        public void SetToolTipVisible(bool v)
        {
            _View.IOptionsButtonView_SetTooltipVisible(v);
        }
        public void SetCaption(string s)
        {
            _View.IOptionsButtonView_SetCaption(s);
        }

        /// <summary>
        /// Passes the button as sender and null event arguments, and does nothing when no handler
        /// was given.
        /// </summary>
        public virtual void OnClick()
        {
            if( _EventHandler != null) _EventHandler(this, null);
        }
    }
}
