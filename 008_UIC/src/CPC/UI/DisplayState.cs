namespace CPC.UI
{
    /// <summary>
    /// The screen the UI runs on, as the host reports it (size, density, orientation, kind of
    /// device), and the width of the menu panel per panel kind (kept in the options).
    /// </summary>
    public static class DisplayState
    {
        public enum EMenuWithMode
        {
            None,
            TV,
            Radio,
            Epg,
            Scheduler,
            ExtPanel,
            NoExtPanel
        }

        /// <summary>
        /// The host runs on a TV box of the Google TV kind (it controls the volume itself).
        /// </summary>
        public static bool IsGoogleTV = false;

        public static EDisplayFormat DisplayFormat = EDisplayFormat.Phone;

        public static int ScreenWidthPixels = 1280;
        public static int ScreenHeightPixels = 720;

        /// <summary>
        /// Pixels per device independent point.
        /// </summary>
        public static float Density = 1;

        public static string DebugXdpi = "";
        public static string DebugYdpi = "";

        public static float ScreenWidthDip
        {
            get { return ScreenWidthPixels / Density; }
        }

        public static float ScreenHeightDip
        {
            get { return ScreenHeightPixels / Density; }
        }

        public static float PixelsToDip(float pixels)
        {
            return pixels / Density;
        }

        public static bool IsPortret
        {
            get { return ScreenHeightPixels > ScreenWidthPixels; }
        }

        const string Section = "UI";

        /// <summary>
        /// Share of the screen the menu panel takes in that panel kind (0..1): the one the user
        /// set, else the edition's default, else a third of the screen (half in portrait).
        /// </summary>
        public static float GetMenuWidth(EMenuWithMode mode)
        {
            float def = Customization.Manager.Current.GetDefaultMenuWidthCollection();
            if (def <= 0)
                def = IsPortret ? 0.5f : 0.33f;
            string s = UIOptions.Ini.ReadString(Section, "MenuWidth_" + mode.ToString(), "");
            float v;
            if (float.TryParse(s, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out v) && v > 0 && v <= 1)
                return v;
            return def;
        }

        public static void SetMenuWidth(EMenuWithMode mode, float v)
        {
            UIOptions.Ini.WriteString(Section, "MenuWidth_" + mode.ToString(), v.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }
    }
}
