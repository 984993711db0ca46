using System;

namespace CPC.UI.MenuPanels
{
    /// <summary>
    /// One item of a menu page: a caption and what a click does. The click is either a plain
    /// action or a handler that gets the item's index and its Tag.
    /// </summary>
    public class MenuPanelItem
    {
        public delegate void EventHandler(int index, object param);

        public string Caption;
        public object Tag;

        /// <summary>
        /// A divider line is shown before the item.
        /// </summary>
        public bool IsDiv = false;
        public bool IsCheckable = false;
        public bool Checked = false;

        private Action _Action;
        private EventHandler _EventHandler;

        public MenuPanelItem(string caption, Action action)
        {
            Caption = caption;
            _Action = action;
        }

        public MenuPanelItem(string caption, EventHandler ev, object tag)
        {
            Caption = caption;
            _EventHandler = ev;
            Tag = tag;
        }

        /// <summary>
        /// Runs the item's click; index is the item's position in its menu.
        /// </summary>
        public void OnClick(int index)
        {
            if (_EventHandler != null)
                _EventHandler(index, Tag);
            else if (_Action != null)
                _Action();
        }

        public override string ToString()
        {
            return Caption;
        }
    }
}
