/*
 * Holds the background settings that the WPF and Xamarin.Forms background code reads, and switches
 * which layout panel paints the background. Static fields hold the gradient geometry, the image
 * path, the OSD transparency and the skin colours. ApplyValue loads them from skin key/value
 * pairs, SaveToText writes them back in the same key format, and ResetSkin restores the geometry
 * defaults. CreateGradientBackgroundColor picks three colours from the skin or the UI colour
 * scheme. Each instance wraps a PanelsLayoutManagerForms and maps the video panel mode to a
 * background mode, which SetBackground applies to the panels.
 */
using CPC.Managers;
using ProgFTV.MainForm;
using ProgFTV.MyViews;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Tools;
using UIC;

namespace ProgFTV.Code
{
    class FtvBackgroudManager
    {
        public static FtvBackgroudManager _m;

        /// <summary>
        /// Names the single layer that paints the background; SetBackground gives every other layer
        /// the None type.
        /// </summary>
        enum EUseBackground
        {
            Root,
            Left,
            LeftAndRight,
        }

        // Settings
        public static float g_RadiusX = 1.25048f;
        /// <summary>
        /// Radius and centre are in relative brush units, so values above 1 reach past the edge of
        /// the painted area.
        /// </summary>
        public static float g_RadiusY = 2.22308f;
        public static float g_CenterX = 0.8f;
        public static float g_CenterY = 1.03887f;

        /// <summary>
        /// Null or empty means no background image; ApplyValue stores a non-empty value already
        /// combined with the skin folder.
        /// </summary>
        public static string g_BackImageFileName = null;
        static byte g_OsdTransparency = 0xC0;

        // Private
        EUseBackground _UseBackground;
        /// <summary>
        /// Holds the panels SetBackground changes; it is set once in the constructor.
        /// </summary>
        PanelsLayoutManagerForms _PanelsLayout;

        // SKIN
        static Xamarin.Forms.Color g_SkinColor0;
        static Xamarin.Forms.Color g_SkinColor1;
        static Xamarin.Forms.Color g_SkinColor2;



        internal FtvBackgroudManager(PanelsLayoutManagerForms panels)
        {
            _PanelsLayout = panels;
        }

        /// <summary>
        /// NoneExt and NoneNone always give Left. Any other mode gives LeftAndRight during TV
        /// playback and Root otherwise. Panels are only updated when the result differs from the
        /// stored mode, and then without forcing. _UseBackground starts at Root, the enum default,
        /// so a first call that resolves to Root changes nothing; ApplyTheme does reapply.
        /// </summary>
        internal void OnChangeMode(CPC.UI.EVideoPanelMode v)
        {
            EUseBackground nw =EUseBackground.Left;
            if (v != CPC.UI.EVideoPanelMode.NoneExt && v != CPC.UI.EVideoPanelMode.NoneNone)
            {
                nw = UIC.UIManager.PlaybackPanelManager._m.IsTvPlayback ? EUseBackground.LeftAndRight : EUseBackground.Root;
            }

            if (nw != _UseBackground)
            {
                _UseBackground = nw;
                SetBackground(nw, false);
            }
        }

        internal void ApplyTheme(bool blackOrGray)
        {
            // Reapplies the current mode with force set, so panels refresh even though the mode is
            // unchanged.
            SetBackground(_UseBackground, true);
        }

        static public byte GetOsdTransparency()
        {
            // In skin mode the skin's OsdTransparency value wins over the colour scheme; Grey
            // gives a more opaque 0xE0, and every other scheme gives 0xC0.
            if(SkinManager.g_bSkinMode)
            {
                return g_OsdTransparency;
            }
            switch(CPC.UIOptions.ColorScheme)
            {
                case CPC.UIOptions.EColorScheme.Grey:
                    return 0xE0;
            }

            return 0xC0;
        }

        /// <summary>
        /// Uses the same rules and values as GetOsdTransparency.
        /// </summary>
        static public byte GetLeftPanelTransparency()
        {
            if (SkinManager.g_bSkinMode)
            {
                return g_OsdTransparency;
            }

            switch (CPC.UIOptions.ColorScheme)
            {
                case CPC.UIOptions.EColorScheme.Grey:
                    return 0xE0;
            }

            return 0xC0;
        }



        /// <summary>
        /// Always returns three colours in gradient-stop order. Skin colours keep their own alpha
        /// scaled by tr / 255; for example, a skin colour with full alpha and tr = 0xC0 ends near
        /// 0.75. Scheme colours take tr directly as alpha.
        /// </summary>
        static public Xamarin.Forms.Color[] CreateGradientBackgroundColor(byte tr)
        {
            if (SkinManager.g_bSkinMode)
            {
                var fv = tr / 255.0;
                return new Xamarin.Forms.Color[]
                {
                    g_SkinColor0.MultiplyAlpha(fv),
                    g_SkinColor1.MultiplyAlpha(fv),
                    g_SkinColor2.MultiplyAlpha(fv),
                };
            }
            else
            {
                Xamarin.Forms.Color clr0, clr1, clr2;
 

                switch (CPC.UIOptions.ColorScheme)
                {
                    case CPC.UIOptions.EColorScheme.Black:
                        clr0 = Xamarin.Forms.Color.FromRgba(48, 48, 48, tr);
                        clr1 = Xamarin.Forms.Color.FromRgba(30, 30, 30, tr);
                        clr2 = Xamarin.Forms.Color.FromRgba(6, 6, 6, tr);
                        break;

                    // Premium Gray 
                    case CPC.UIOptions.EColorScheme.Grey:
                        clr0 = Xamarin.Forms.Color.FromRgba(96, 96, 96, tr);
                        clr1 = Xamarin.Forms.Color.FromRgba(61, 61, 61, tr);
                        clr2 = Xamarin.Forms.Color.FromRgba(11, 11, 11, tr);
                        break;

                    case CPC.UIOptions.EColorScheme.Red:
                        clr0 = Xamarin.Forms.Color.FromRgba(200, 116, 115, tr);
                        clr1 = Xamarin.Forms.Color.FromRgba(168, 50, 49, tr);
                        clr2 = Xamarin.Forms.Color.FromRgba(113, 35, 34, tr);
                        break;

                    case CPC.UIOptions.EColorScheme.Green:
                        clr0 = Xamarin.Forms.Color.FromRgba(0, 136, 64, tr);
                        clr1 = Xamarin.Forms.Color.FromRgba(1, 82, 37, tr);
                        clr2 = Xamarin.Forms.Color.FromRgba(2, 38, 11, tr);
                        break;

                    // Any scheme without its own case, including Blue or a new value, uses this
                    // palette.
                    default:
                        clr0 = Xamarin.Forms.Color.FromRgba(0, 64, 136, tr);
                        clr1 = Xamarin.Forms.Color.FromRgba(1, 37, 82, tr);
                        clr2 = Xamarin.Forms.Color.FromRgba(2, 11, 38, tr);
                        break;
                }

                return new Xamarin.Forms.Color[]
                {
                    clr0,
                    clr1,
                    clr2,
                };
            }
        }



        /// <summary>
        /// Writes the current background as skin key lines that ApplyValue can read back. Colours
        /// are taken at full alpha, so in skin mode they are the loaded skin colours.
        /// OsdTransparency gets a '#' prefix that ApplyValue strips off.
        /// </summary>
        static public void SaveToText(List<string> text)
        {
            text.Add("#app background");
            text.Add("ImageFileName=" + (""));

            
            var clr = CreateGradientBackgroundColor(0xFF);
            text.Add("BGGradientColor0=" + clr[0].ToHex());
            text.Add("BGGradientColor1=" + clr[1].ToHex());
            text.Add("BGGradientColor2=" + clr[2].ToHex());

            text.Add("BGCenterX=" + (g_CenterX).ToString());
            text.Add("BGCenterY=" + (g_CenterY).ToString());
            text.Add("BGRadiusX=" + (g_RadiusX).ToString());
            text.Add("BGRadiusY=" + (g_RadiusY).ToString());

            text.Add("OsdTransparency=#" + g_OsdTransparency.ToString("X2"));
        }

        /// <summary>
        /// Resets only the image and the gradient geometry; skin colours and g_OsdTransparency keep
        /// their last loaded values.
        /// </summary>
        static public void ResetSkin()
        {
            g_BackImageFileName = null;
            g_RadiusX = 1.25048f;
            g_RadiusY = 2.22308f;
            g_CenterX = 0.8f;
            g_CenterY = 1.03887f;
        }

        /// <summary>
        /// Returns true for every key it recognises, even when the value does not parse, and false
        /// for unknown keys so the caller can try other handlers.
        /// </summary>
        static public bool ApplyValue(string name, string value)
        {
            switch (name)
            {
                case "ImageFileName":
                    {
                        FtvBackgroudManager.g_BackImageFileName = value;
                        if (!string.IsNullOrEmpty(FtvBackgroudManager.g_BackImageFileName))
                        {
                            // Path.Combine returns value unchanged when it is already a rooted
                            // path.
                            FtvBackgroudManager.g_BackImageFileName = Path.Combine(SkinManager.g_SkinFolder, FtvBackgroudManager.g_BackImageFileName);
                        }
                    }
                    return true;

                case "BGGradientColor0":
                    g_SkinColor0 = Xamarin.Forms.Color.FromHex(value);
                    return true;

                case "BGGradientColor1":
                    g_SkinColor1 = Xamarin.Forms.Color.FromHex(value);
                    return true;

                case "BGGradientColor2":
                    g_SkinColor2 = Xamarin.Forms.Color.FromHex(value);
                    return true;

                case "BGCenterX":
                    FtvBackgroudManager.g_CenterX = (float)MyStrings.SafeToDouble1(value);
                    return true;

                case "BGCenterY":
                    {
                        FtvBackgroudManager.g_CenterY = (float)MyStrings.SafeToDouble1(value);
                    }
                    return true;

                case "BGRadiusX":
                    {
                        FtvBackgroudManager.g_RadiusX = (float)MyStrings.SafeToDouble1(value);
                    }
                    return true;

                case "BGRadiusY":
                    {
                        FtvBackgroudManager.g_RadiusY = (float)MyStrings.SafeToDouble1(value);
                    }
                    return true;


                case "OsdTransparency":
                    {
                        // Expects one prefix character before the hex digits, as SaveToText
                        // writes. If parsing fails, TryParse leaves g_OsdTransparency at 0.
                        byte.TryParse(value.Substring(1), NumberStyles.HexNumber, null, out g_OsdTransparency);
                    }
                    return true;
            }

            return false;
        }

        /// <summary>
        /// force is passed through to each panel's SetBackgroundType. The video panel colour
        /// depends on GlobalUI.bTransparentUiBackground: Root always makes it transparent, and the
        /// other modes use black when that flag is off.
        /// </summary>
        void SetBackground(EUseBackground mode, bool force)
        {
            switch (mode)
            {
                case EUseBackground.Root:
                    _PanelsLayout._RootLayout.SetBackgroundType(NativeGradiendBackground.EBackgroundType.Main, force);
                    _PanelsLayout._VideoPanel.BackgroundColor = Xamarin.Forms.Color.Transparent;
                    _PanelsLayout._LeftPanel.SetBackgroundType(NativeGradiendBackground.EBackgroundType.None, force);
                    _PanelsLayout._OsdParentPanel.SetBackgroundType(NativeGradiendBackground.EBackgroundType.None, force);
                    _PanelsLayout._LeftMenuAndOsdLayoutManager.SetBackgroundType(NativeGradiendBackground.EBackgroundType.None, force);
                    break;

                case EUseBackground.Left:
                    _PanelsLayout._RootLayout.SetBackgroundType(NativeGradiendBackground.EBackgroundType.None, force);
                    // Color.FromRgba with int arguments scales them by 255, so this is almost
                    // black with an alpha of 1/255.
                    _PanelsLayout._VideoPanel.BackgroundColor = CPC.Customization.GlobalUI.bTransparentUiBackground ? Xamarin.Forms.Color.FromRgba(1, 1, 1, 1) : Xamarin.Forms.Color.Black;
                    _PanelsLayout._LeftPanel.SetBackgroundType(NativeGradiendBackground.EBackgroundType.LeftPanelOnlyLeft, force);
                    _PanelsLayout._OsdParentPanel.SetBackgroundType(NativeGradiendBackground.EBackgroundType.None, force);
                    _PanelsLayout._LeftMenuAndOsdLayoutManager.SetBackgroundType(NativeGradiendBackground.EBackgroundType.None, force);
                    break;

                case EUseBackground.LeftAndRight:
                    _PanelsLayout._RootLayout.SetBackgroundType(NativeGradiendBackground.EBackgroundType.None, force);
                    _PanelsLayout._VideoPanel.BackgroundColor = CPC.Customization.GlobalUI.bTransparentUiBackground ? Xamarin.Forms.Color.Transparent : Xamarin.Forms.Color.Black;
                    _PanelsLayout._LeftPanel.SetBackgroundType(NativeGradiendBackground.EBackgroundType.None, force);
                    _PanelsLayout._OsdParentPanel.SetBackgroundType(NativeGradiendBackground.EBackgroundType.None, force);
                    // The combined left-menu and OSD layout paints the background here, spread
                    // over the full screen.
                    _PanelsLayout._LeftMenuAndOsdLayoutManager.SetBackgroundType(NativeGradiendBackground.EBackgroundType.FullScreenAsLeft, force);
                    break;
            }
        }
    }
}
