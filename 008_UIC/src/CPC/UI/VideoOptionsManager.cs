/*
 * Holds video display options in static fields backed by the Video section of the UI ini. Each
 * setter writes its value straight to the ini, and LoadSettings reads them all back, so the
 * getters return stored values only after it has run. Two helpers turn the options into scale
 * factors: a pixel-ratio correction from the screen size and an overscan zoom.
 */
using Tools;
using BaseTypes;
using CPC.Engines;

namespace CPC.UI
{
    public class VideoOptionsManager
    {
        public enum EOverscanMode
        {
            None,
            SD,
            All
        }

        static bool _bUseOpenGl;
        static ELetterBox _PixelRatio;
        static ELetterBox _LetterBox;
        static EOverscanMode _OverscanMode;
        

        public static bool bUseOpenGl
        {
            set
            {
                _bUseOpenGl = value;
                UIOptions.Ini.WriteBool("Video", "bUseOpenGl", _bUseOpenGl);
            }

            get
            {
                return _bUseOpenGl;
            }
        }

        public static ELetterBox LetterBox
        {
            set
            {
                _LetterBox = value;
                UIOptions.Ini.WriteInt("Video", "LetterBox", (int)_LetterBox);
            }

            get
            {
                return _LetterBox;
            }
        }

        public static ELetterBox PixelRatio
        {
            set
            {
                _PixelRatio = value;
                UIOptions.Ini.WriteInt("Video", "PixelRatio", (int)_PixelRatio);
            }

            get
            {
                return _PixelRatio;
            }
        }

        /// <summary>
        /// Divides the screen aspect by the chosen aspect. Example: a 1920x1200 screen with
        /// Ratio16_9 gives 1.6 / 1.778 ≈ 0.9. Auto or any other value gives 1.
        /// </summary>
        public static float GetPixelRatioScale()
        {
            switch (_PixelRatio)
            {
                case ELetterBox.Auto:
                    return 1.0f;
                case ELetterBox.Ratio4_3:
                    return ((float)DisplayState.ScreenWidthPixels / DisplayState.ScreenHeightPixels) / (4.0f /3.0f);
                case ELetterBox.Ratio16_9:
                    return ((float)DisplayState.ScreenWidthPixels / DisplayState.ScreenHeightPixels) / (16.0f / 9.0f);
                 case ELetterBox.Ratio16_10:
                    return ((float)DisplayState.ScreenWidthPixels / DisplayState.ScreenHeightPixels) / (16.0f / 10.0f);                    
            }

            return 1.0f;
        }

        public static EOverscanMode OverscanMode
        {
            set
            {
                _OverscanMode = value;
                UIOptions.Ini.WriteInt("Video", "Overscan", (int)_OverscanMode);
            }

            get
            {
                return _OverscanMode;
            }
        }

        /// <summary>
        /// Overscan zoom of 2.5 percent for All. For SD it applies only when width w is 720 or
        /// less, e.g. 720 gives 1.025 and 1280 gives 1.0. None gives no zoom.
        /// </summary>
        public static float GetOverscanValue(int w)
        {
            switch (_OverscanMode)
            {
                case EOverscanMode.All:
                    return 1.025f;

                case EOverscanMode.SD:
                    return w > 720 ? 1.0f : 1.025f;
            }
            return 1.0f;
        }


        /// <summary>
        /// Defaults when a key is absent: OpenGL off, letterbox from the customization, pixel ratio
        /// Auto and overscan SD.
        /// </summary>
        public static void LoadSettings()
        {
            NetIniFile ini = UIOptions.Ini;
            _bUseOpenGl = ini.ReadBool("Video", "bUseOpenGl", false);

            _LetterBox     = (ELetterBox)ini.ReadInt("Video", "LetterBox", (int)CPC.Customization.Manager.Current.GetDefault_LetterBox());
            _PixelRatio    = (ELetterBox)ini.ReadInt("Video", "PixelRatio", (int)ELetterBox.Auto);
            _OverscanMode  = (EOverscanMode)ini.ReadInt("Video", "Overscan", (int)EOverscanMode.SD);
        }

    }
}
