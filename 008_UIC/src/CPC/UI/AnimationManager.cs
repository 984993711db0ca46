namespace CPC.UI
{
    /// <summary>
    /// Whether and how panels animate when they open and close.
    /// </summary>
    public static class AnimationManager
    {
        public enum EEffect
        {
            Normal,
            Fade,
            NoAnimation
        }

        /// <summary>
        /// Where a panel comes from (Bach: from behind, the portrait layout).
        /// </summary>
        public enum EDirection
        {
            Left,
            Right,
            Bottom,
            Bach
        }

        static bool _IsEnabled = true;

        public static bool IsEnabled
        {
            get { return _IsEnabled; }
            set
            {
                _IsEnabled = value;
                UIOptions.Ini.WriteBool("UI", "Animation", value);
            }
        }

        public static void LoadSettings()
        {
            _IsEnabled = UIOptions.Ini.ReadBool("UI", "Animation", true);
        }
    }
}
