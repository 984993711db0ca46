using System;
using CPC.Actions;

namespace CPC.UI
{
    /// <summary>
    /// A long press of OK: the action registered at the key's press runs when the host reports
    /// the press as long; releasing the key first drops it.
    /// </summary>
    public static class LongPressManager
    {
        static Action _Pending = null;
        static readonly object _Lock = new object();

        /// <summary>
        /// Registers what a long press of the key just pressed does.
        /// </summary>
        public static void PossibleWaitLongPress(Action action)
        {
            lock (_Lock)
            {
                _Pending = action;
            }
        }

        /// <summary>
        /// Every key event; true when it was the long press and its action ran.
        /// </summary>
        public static bool OnAnykey(MyKeycode key, bool isDown, bool longPress)
        {
            Action a = null;
            lock (_Lock)
            {
                if (_Pending == null)
                    return false;
                if (longPress)
                {
                    a = _Pending;
                    _Pending = null;
                }
                else if (!isDown)
                {
                    _Pending = null;
                }
            }
            if (a == null)
                return false;
            a();
            return true;
        }

        /// <summary>
        /// A long press was handled another way (a list item's long press): the pending action
        /// is dropped.
        /// </summary>
        public static void OnLongPressProcess()
        {
            lock (_Lock)
            {
                _Pending = null;
            }
        }
    }
}
