using UIC;

namespace Example
{
    /// <summary>
    /// The operating system services of the console: opened addresses and the clipboard are
    /// printed and kept; the UI sounds are remembered (the last one is LastSound).
    /// </summary>
    public class ConsoleOs : UicApi.IOsDepended, UicApi.IUISound
    {
        string _Clipboard = "";
        public string LastSound = "";

        public bool OpenURL(string s)
        {
            ConsoleHost.Say("[open] " + s);
            return true;
        }

        public void DumpAndroidLogToFile()
        {
            ConsoleHost.Say("[log] no system log on this host");
        }

        public string GetClipboardLine()
        {
            return _Clipboard;
        }

        public void SetClipboardLine(string s)
        {
            _Clipboard = s ?? "";
            ConsoleHost.Say("[clipboard] " + _Clipboard);
        }

        public bool VirtKeyboard_IsVisible()
        {
            return false;
        }

        public void SetWaitingMouseCursor(bool en)
        {
        }

        public void PlayLeft() { LastSound = "left"; }
        public void PlayRight() { LastSound = "right"; }
        public void PlayUp() { LastSound = "up"; }
        public void PlayDown() { LastSound = "down"; }
        public void PlayClick() { LastSound = "click"; }
        public void ImpossibleMove() { LastSound = "impossible"; }

        public void PlayError()
        {
            LastSound = "error";
            ConsoleHost.Say("[beep]");
        }
    }
}
