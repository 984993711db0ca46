using CPC.Actions;

namespace CPC.UI
{
    /// <summary>
    /// What the user types with: a remote control (numbers only, or text by its number keys), a
    /// touch screen, a hardware or the on-screen keyboard; kept in the [Controls] section.
    /// </summary>
    public static class InputTypeManager
    {
        public enum ETextInputType
        {
            OnlyNumbers,
            TextByRcNumbers,
            VirtualKeyboard,
            HardwareKeyboard
        }

        const string Section = "Controls";

        static ETextInputType _RcKeyboardMode = ETextInputType.VirtualKeyboard;
        static bool _bRcPressent = false;
        static bool _bTouchPressent = true;

        public static void LoadSettings()
        {
            _RcKeyboardMode = (ETextInputType)UIOptions.Ini.ReadInt(Section, "RcKeyboardMode", (int)Customization.Manager.Current.GetDefault_RcKeyboardMode());
            _bRcPressent = UIOptions.Ini.ReadBool(Section, "RcPressent", false);
            _bTouchPressent = UIOptions.Ini.ReadBool(Section, "TouchPressent", true);
        }

        public static ETextInputType RcKeyboardMode
        {
            get { return _RcKeyboardMode; }
            set
            {
                _RcKeyboardMode = value;
                UIOptions.Ini.WriteInt(Section, "RcKeyboardMode", (int)value);
            }
        }

        /// <summary>
        /// A remote control is used (set by the options or by the first remote key).
        /// </summary>
        public static bool bRcPressent
        {
            get { return _bRcPressent; }
            set
            {
                _bRcPressent = value;
                UIOptions.Ini.WriteBool(Section, "RcPressent", value);
            }
        }

        public static bool bTouchPressent
        {
            get { return _bTouchPressent; }
            set
            {
                _bTouchPressent = value;
                UIOptions.Ini.WriteBool(Section, "TouchPressent", value);
            }
        }

        public static string GetWayCaption(ETextInputType t)
        {
            switch (t)
            {
                case ETextInputType.OnlyNumbers:
                    return Loc.GetString("InputType_OnlyNumbers");
                case ETextInputType.TextByRcNumbers:
                    return Loc.GetString("InputType_TextByRcNumbers");
                case ETextInputType.VirtualKeyboard:
                    return Loc.GetString("InputType_VirtualKeyboard");
                case ETextInputType.HardwareKeyboard:
                    return Loc.GetString("InputType_HardwareKeyboard");
            }
            return t.ToString();
        }

        /// <summary>
        /// A key came in: the D-pad and OK keys tell that a remote control is used.
        /// </summary>
        public static void OnAnyTouchEvent2(MyKeycode key)
        {
            if (_bRcPressent)
                return;
            if (MyKeycodes.IsArrowKey2(key) || key == MyKeycode.DpadCenter)
                bRcPressent = true;
        }
    }
}
