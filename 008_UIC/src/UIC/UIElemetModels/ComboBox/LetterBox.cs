/*
 * Combo-box models for video, control and start-up options, each mapping an enum or a number to
 * display captions. They share one pattern: a fixed array lists the choices, and GetValue turns
 * the stored setting into its caption. OpenPopupMenuHelper fills the popup with the captions in
 * array order and marks the one equal to the current text. OnOK searches the array for the caption
 * equal to the view text and stores that choice. If no caption matches, OnOK leaves the setting
 * unchanged; if two choices had equal captions, the first in the array would win.
 */
using System.Collections.Generic;
using CPC.Helpers;
using UIC.LeftMenuPages;

namespace UIC.UIElemetModels.ComboBox
{
    class LetterBox : BaseModel
    {
        /// <summary>
        /// The choices come from LetterBoxFunctions.GetList, and their order is the popup order.
        /// </summary>
        BaseTypes.ELetterBox[] modes = LetterBoxFunctions.GetList();
        public LetterBox(LeftMenuPageModelContext context) : base(context)
        {
            CreateView(context);
        }
        protected override string GetValue()
        {
            return LetterBoxFunctions.GetLetterBoxCaption(CPC.UI.VideoOptionsManager.LetterBox);
        }

        protected override string GetValueName()
        {
            return "Video_LetterBox";
        }
        protected override string GetCaption()
        {
            return CPC.Loc.GetString("LetterBox");
        }
        /// <summary>
        /// This is a reverse lookup by caption: the text in the view is compared with each mode's
        /// caption as generated now, so a match depends on the captions being produced the same way
        /// as when the text was shown.
        /// </summary>
        public override void OnOK()
        {
            var s = GetValueFromUI();
            foreach (var ii in modes)
            {
                if (s == LetterBoxFunctions.GetLetterBoxCaption(ii))
                {
                    CPC.UI.VideoOptionsManager.LetterBox = ii;
                    break;
                }
            }
        }
        public override void OpenPopupMenuHelper(string cur, List<string> list, ref int current)
        {
            foreach (var ii in modes)
            {
                var ss = LetterBoxFunctions.GetLetterBoxCaption(ii);
                // current takes the index the caption is about to get; e.g. if the third mode
                // matches, list.Count is 2 at this point.
                if (ss == cur) current = list.Count;
                list.Add(ss);
            }
        }
    }

    class PixelRatio : BaseModel
    {
        /// <summary>
        /// The popup order is 1:1, 16:10, 16:9, 4:3. These four are the only pixel ratios offered,
        /// even though they share the ELetterBox type.
        /// </summary>
        BaseTypes.ELetterBox[] modes = new BaseTypes.ELetterBox[] { BaseTypes.ELetterBox.OneX1, BaseTypes.ELetterBox.SixteenX10, BaseTypes.ELetterBox.SixteenX9, BaseTypes.ELetterBox.FourX3 };
        public PixelRatio(LeftMenuPageModelContext context) : base(context)
        {
            CreateView(context);
        }
        protected override string GetValue()
        {
            // A stored value outside the four listed modes gives an empty caption. That matches no
            // popup entry, so nothing is highlighted and OnOK keeps the stored value.
            return GetPixelRatioCaption(CPC.UI.VideoOptionsManager.PixelRatio);
        }

        protected override string GetValueName()
        {
            return "Video_PR";
        }
        protected override string GetCaption()
        {
            return CPC.Loc.GetString("PixelRatio");
        }
        public override void OnOK()
        {
            var s = GetValueFromUI();
            foreach (var ii in modes)
            {
                if (s == GetPixelRatioCaption(ii))
                {
                    CPC.UI.VideoOptionsManager.PixelRatio = ii;
                    break;
                }
            }
        }
        public override void OpenPopupMenuHelper(string cur, List<string> list, ref int current)
        {
            foreach (var ii in modes)
            {
                var ss = GetPixelRatioCaption(ii);
                // ss equals cur only for the shown ratio, so current becomes that entry's index,
                // e.g. 2 for "16:9".
                if (ss == cur) current = list.Count;
                list.Add(ss);
            }
        }
        /// <summary>
        /// The captions are fixed, unlocalized ratio strings, so the reverse lookup in OnOK does
        /// not depend on the current language.
        /// </summary>
        public static string GetPixelRatioCaption(BaseTypes.ELetterBox l)
        {
            switch (l)
            {
                case BaseTypes.ELetterBox.OneX1:
                    return "1:1";
                case BaseTypes.ELetterBox.FourX3:
                    return "4:3";
                case BaseTypes.ELetterBox.SixteenX9:
                    return "16:9";
                case BaseTypes.ELetterBox.SixteenX10:
                    return "16:10";
            }
            return "";
        }
    }

    class Overscan : BaseModel
    {
        CPC.UI.VideoOptionsManager.EOverscanMode[] modes = new CPC.UI.VideoOptionsManager.EOverscanMode[] {CPC.UI.VideoOptionsManager.EOverscanMode.None,CPC.UI.VideoOptionsManager.EOverscanMode.SD,CPC.UI.VideoOptionsManager.EOverscanMode.All };

        public Overscan(LeftMenuPageModelContext context) : base(context)
        {
            CreateView(context);
        }
        protected override string GetValue()
        {
            // The static GetCaption(EOverscanMode) overload, not the parameterless label getter,
            // turns the stored mode into display text.
            return GetCaption(CPC.UI.VideoOptionsManager.OverscanMode);
        }

        protected override string GetValueName()
        {
            return "Video_Overscan";
        }
        protected override string GetCaption()
        {
            return CPC.Loc.GetString("Overscan");
        }
        public override void OnOK()
        {
            var s = GetValueFromUI();
            // Example: a view showing "<=720" matches SD and stores it, while view text that no
            // current caption equals matches nothing and keeps the old mode.
            foreach (var ii in modes)
            {
                if (s == GetCaption(ii))
                {
                    CPC.UI.VideoOptionsManager.OverscanMode = ii;
                    break;
                }
            }
        }
        public override void OpenPopupMenuHelper(string cur, List<string> list, ref int current)
        {
            foreach (var ii in modes)
            {
                var ss = GetCaption(ii);
                if (ss == cur) current = list.Count;
                list.Add(ss);
            }
        }
        /// <summary>
        /// None and All are passed through Loc, while SD uses the literal "&lt;=720", so the SD
        /// match in OnOK holds in any language. All is labelled with the "Logging_Enabled" text
        /// key.
        /// </summary>
        public static string GetCaption(CPC.UI.VideoOptionsManager.EOverscanMode l)
        {
            switch (l)
            {
                case CPC.UI.VideoOptionsManager.EOverscanMode.None:
                    return CPC.Loc.GetString("None");
                case CPC.UI.VideoOptionsManager.EOverscanMode.SD:
                    return "<=720";
                case CPC.UI.VideoOptionsManager.EOverscanMode.All:
                    return CPC.Loc.GetString("Logging_Enabled");
            }
            // Modes outside the switch give an empty caption that no entry matches.
            return "";
        }
    }

    class PreferredAudioLng : BaseModel
    {
        public PreferredAudioLng(LeftMenuPageModelContext context) : base(context)
        {
            CreateView(context);
        }
        protected override string GetValue()
        {
            // The stored preferred language is shown by its name, and the popup then highlights it
            // through an exact string match.
            return CPC.UIOptions.PreferredAudioStream1.GetName(-1);
        }

        protected override string GetValueName()
        {
            return "Video_PreferredAudio";
        }
        protected override string GetCaption()
        {
            return CPC.Loc.GetString("Preferred audio stream");
        }
        public override void OnOK()
        {
            // A new LanguageID is filled from the chosen language name and assigned as a whole,
            // replacing the stored preference object.
            BaseTypes.LanguageID l = new BaseTypes.LanguageID();
            l.SetFromLanguageName(GetValueFromUI());
            CPC.UIOptions.PreferredAudioStream1 = l;
        }

        public override void OpenPopupMenuHelper(string currentValue, List<string> list, ref int current)
        {
            // The entries come from the sorted language list. IndexOf returns -1 when the shown
            // name is not in that list, so nothing is highlighted.
            list.AddRange(BaseTypes.LanguageID.GetSortedLanguagesList());
            current = list.IndexOf(currentValue);
        }
    }
    class InputTextType : BaseModel
    {
        /// <summary>
        /// Four input methods, in popup order: hardware keyboard, virtual keyboard, text by RC
        /// numbers, numbers only.
        /// </summary>
        CPC.UI.InputTypeManager.ETextInputType[] _Modes = new CPC.UI.InputTypeManager.ETextInputType[] { CPC.UI.InputTypeManager.ETextInputType.HardwareKeyboard, CPC.UI.InputTypeManager.ETextInputType.VirtualKeyboard, CPC.UI.InputTypeManager.ETextInputType.TextByRcNumbers, CPC.UI.InputTypeManager.ETextInputType.OnlyNumbers };

        public InputTextType(LeftMenuPageModelContext context) : base(context)
        {
            CreateView(context);
        }
        protected override string GetValue()
        {
            // GetWayCaption produces both the shown text and the captions OnOK compares against,
            // so one function keeps them consistent.
            return CPC.UI.InputTypeManager.GetWayCaption(CPC.UI.InputTypeManager.RcKeyboardMode);
        }

        protected override string GetValueName()
        {
            return "Controls_InputType";
        }
        protected override string GetCaption()
        {
            return CPC.Loc.GetString("Way of input text");
        }
        public override void OnOK()
        {
            string s = GetValueFromUI();
            foreach (var ii in _Modes)
            {
                if (s == CPC.UI.InputTypeManager.GetWayCaption(ii))
                {
                    CPC.UI.InputTypeManager.RcKeyboardMode = ii;
                    break;
                }
            }
        }
        public override void OpenPopupMenuHelper(string currentValue, List<string> list, ref int current)
        {
            foreach (var ii in _Modes)
            {
                var ss = CPC.UI.InputTypeManager.GetWayCaption(ii);
                if (ss == currentValue) current = list.Count;
                list.Add(ss);
            }
        }
    }
    class SetLastChannelMode : BaseModel
    {
        /// <summary>
        /// Start-up channel modes, in popup order: none, last channel, first channel in list.
        /// </summary>
        CPC.UIOptions.ESetLastChannelMode[] _Modes = new CPC.UIOptions.ESetLastChannelMode[] { CPC.UIOptions.ESetLastChannelMode.None, CPC.UIOptions.ESetLastChannelMode.SetLastChannel, CPC.UIOptions.ESetLastChannelMode.SetFirstChannelInList };

        public SetLastChannelMode(LeftMenuPageModelContext context) : base(context)
        {
            CreateView(context);
        }

        public override void OnOK()
        {
            string s = GetValueFromUI();
            foreach (var ii in _Modes)
            {
                if (s == GetModeCaption(ii))
                {
                    CPC.UIOptions.SetLastChannelOnStartMode = ii;
                    break;
                }
            }
        }

        public override void OpenPopupMenuHelper(string currentValue, List<string> list, ref int current)
        {
            foreach (var ii in _Modes)
            {
                var ss = GetModeCaption(ii);
                if (ss == currentValue) current = list.Count;
                list.Add(ss);
            }
        }
        protected override string GetValue()
        {
            // GetModeCaption is public and static, so other code can produce the same captions
            // this model matches against.
            return GetModeCaption(CPC.UIOptions.SetLastChannelOnStartMode);
        }

        protected override string GetValueName()
        {
            return "Options_SetLastChannel";
        }
        protected override string GetCaption()
        {
            return CPC.Loc.GetString("SetLastChannelMode");
        }
        /// <summary>
        /// Each mode maps to a caption from Loc. A mode outside the three returns an empty string,
        /// which OnOK can never match.
        /// </summary>
        public static string GetModeCaption(CPC.UIOptions.ESetLastChannelMode mode)
        {
            switch (mode)
            {
                case CPC.UIOptions.ESetLastChannelMode.None:
                    return CPC.Loc.GetString("None");
                case CPC.UIOptions.ESetLastChannelMode.SetLastChannel:
                    return CPC.Loc.GetString("SetLastChannelLabel");
                case CPC.UIOptions.ESetLastChannelMode.SetFirstChannelInList:
                    return CPC.Loc.GetString("SetFirstChannelInList");
            }
            return "";
        }

    }
    class LeftRightControl : BaseModel
    {
        /// <summary>
        /// Choices for LeftRightActions, in popup order: zoom, volume, list properties, timeshift.
        /// </summary>
        CPC.UIOptions.ELeftRightActions[] _Modes = new CPC.UIOptions.ELeftRightActions[] { CPC.UIOptions.ELeftRightActions.Zoom, CPC.UIOptions.ELeftRightActions.Volume, CPC.UIOptions.ELeftRightActions.List_Properties, CPC.UIOptions.ELeftRightActions.Timeshift };

        public LeftRightControl(LeftMenuPageModelContext context) : base(context)
        {
            CreateView(context);
        }
        protected override string GetValue()
        {
            return GetLeftRightModeCaption(CPC.UIOptions.LeftRightActions);
        }

        protected override string GetValueName()
        {
            return "Controls_leftRight";
        }
        protected override string GetCaption()
        {
            return CPC.Loc.GetString("LeftRightModeLabel");
        }
        public override void OnOK()
        {
            string s = GetValueFromUI();
            foreach (var ii in _Modes)
            {
                if (s == GetLeftRightModeCaption(ii))
                {
                    CPC.UIOptions.LeftRightActions = ii;
                    break;
                }
            }
        }

        public override void OpenPopupMenuHelper(string currentValue, List<string> list, ref int current)
        {
            foreach (var ii in _Modes)
            {
                var ss = GetLeftRightModeCaption(ii);
                if (ss == currentValue) current = list.Count;
                list.Add(GetLeftRightModeCaption(ii));
            }
        }
        /// <summary>
        /// Returns a caption per action from Loc. Actions outside the four give an empty string
        /// that OnOK never matches.
        /// </summary>
        public static string GetLeftRightModeCaption(CPC.UIOptions.ELeftRightActions mode)
        {
            switch (mode)
            {
                case CPC.UIOptions.ELeftRightActions.Zoom:
                    return CPC.Loc.GetString("Zoom");
                case CPC.UIOptions.ELeftRightActions.Volume:
                    return CPC.Loc.GetString("Volume");
                case CPC.UIOptions.ELeftRightActions.List_Properties:
                    return CPC.Loc.GetString("List_Properties");
                case CPC.UIOptions.ELeftRightActions.Timeshift:
                    return CPC.Loc.GetString("Timeshift");
            }
            return "";
        }
    }

    class LongPressInTvModeControl : BaseModel
    {
        /// <summary>
        /// A stored long-press action outside these three is still shown through GetActionCaption,
        /// but it has no popup entry to highlight.
        /// </summary>
        CPC.Actions.EAction[] _Actions = new CPC.Actions.EAction[]
            {
                    CPC.Actions.EAction.ContextMenu,
                    CPC.Actions.EAction.ChannelList,
                    CPC.Actions.EAction.Guide,
            };

        public LongPressInTvModeControl(LeftMenuPageModelContext context) : base(context)
        {
            CreateView(context);
        }
        protected override string GetValue()
        {
            return CPC.Actions.ActionsManager._m.GetActionCaption(CPC.UI.VideoTapMode.LongPressAction);
        }

        protected override string GetValueName()
        {
            return "Controls_LongPress";
        }
        protected override string GetCaption()
        {
            return CPC.Loc.GetString("LongPressAction");
        }
        public override void OnOK()
        {
            string s = GetValueFromUI();
            foreach (var ii in _Actions)
            {
                if (s == CPC.Actions.ActionsManager._m.GetActionCaption(ii))
                {
                    // The chosen action replaces VideoTapMode.LongPressAction only when its
                    // caption equals the view text exactly.
                    CPC.UI.VideoTapMode.LongPressAction = ii;
                    break;
                }
            }
        }

        public override void OpenPopupMenuHelper(string currentValue, List<string> list, ref int current)
        {
            foreach (var ii in _Actions)
            {
                var ss = CPC.Actions.ActionsManager._m.GetActionCaption(ii);
                // Captions come from the ActionsManager singleton, the same source GetValue uses,
                // so the shown text and the popup entries agree.
                if (ss == currentValue) current = list.Count;
                list.Add(CPC.Actions.ActionsManager._m.GetActionCaption(ii));
            }
        }
    }

    class LockOrientation : BaseModel
    {
        CPC.Helpers.ELockOrientation[] _Modes = new CPC.Helpers.ELockOrientation[] { CPC.Helpers.ELockOrientation.None, CPC.Helpers.ELockOrientation.Portrait, CPC.Helpers.ELockOrientation.Landscape };

        public LockOrientation(LeftMenuPageModelContext context) : base(context)
        {
            CreateView(context);
        }

        protected override string GetValue()
        {
            // Unlike the other models here, the value is read from and written to the owner
            // through Get/SetLockOrientation rather than a static option.
            return CPC.Helpers.Enum2Caption.LockOrientation(UicApi.Owner.GetLockOrientation());
        }

        protected override string GetValueName()
        {
            return "Controls_LockOrientation";
        }
        protected override string GetCaption()
        {
            return CPC.Loc.GetString("LockOrientation");
        }
        public override void OnOK()
        {
            string s = GetValueFromUI();
            foreach (var ii in _Modes)
            {
                // Enum2Caption.LockOrientation supplies both the shown text and the comparison
                // captions.
                if (s == CPC.Helpers.Enum2Caption.LockOrientation(ii))
                {
                    UicApi.Owner.SetLockOrientation(ii);
                    break;
                }
            }
        }
        public override void OpenPopupMenuHelper(string currentValue, List<string> list, ref int current)
        {
            foreach (var ii in _Modes)
            {
                var ss = CPC.Helpers.Enum2Caption.LockOrientation(ii);
                if (ss == currentValue) current = list.Count;
                list.Add(ss);
            }
        }
    }

    class SleepTimerDelay : BaseModel
    {
        /// <summary>
        /// A snapshot of the stored delay taken at construction; GetValue and the popup highlight
        /// use it, not the live setting.
        /// </summary>
        int _CurrentV;
        /// <summary>
        /// Delays in minutes; 0 is shown as "None".
        /// </summary>
        int[] _Values = new int[] { 0, 15, 30, 60, 90, 120 };
        public SleepTimerDelay(LeftMenuPageModelContext context) : base(context)
        {
            // This is read before CreateView because CreateView calls GetValue, which formats
            // _CurrentV.
            _CurrentV = CPC.UIOptions.SleepTimerDelay;
            CreateView(context);
        }
        protected override string GetValue()
        {
            return GetCaption(_CurrentV);
        }

        protected override string GetValueName()
        {
            return "Controls_SPD";
        }
        protected override string GetCaption()
        {
            return CPC.Loc.GetString("Sleeptimer");
        }
        protected override string GetToolTip()
        {
            return CPC.Loc.GetString("Sleeptimer_Tooltip");
        }
        public override void OnOK()
        {
            string s = GetValueFromUI();
            foreach (var ii in _Values)
            {
                if (s == GetCaption(ii))
                {
                    // Stores minutes, e.g. picking "02:00" stores 120.
                    CPC.UIOptions.SleepTimerDelay = ii;
                    break;
                }
            }
        }
        public override void OpenPopupMenuHelper(string currentValue, List<string> list, ref int current)
        {
            foreach (var ii in _Values)
            {
                var ss = GetCaption(ii);
                // The highlight follows _CurrentV rather than currentValue, so after picking
                // another entry or restoring saved state, the popup still marks the delay stored
                // when the page was built.
                if (ii == _CurrentV) current = list.Count;
                list.Add(ss);
            }
        }
        /// <summary>
        /// 0 gives the "None" text from Loc, and other minute counts are formatted as hours and
        /// minutes, e.g. 90 becomes "01:30" and 15 becomes "00:15". OnOK compares against these
        /// same strings, so a stored delay not in _Values, such as 45, is shown as "00:45" and is
        /// only replaced if a listed value is picked.
        /// </summary>
        string GetCaption(int v)
        {
            if (v == 0) return CPC.Loc.GetString("None");
            return System.TimeSpan.FromMinutes(v).ToString("hh\\:mm");
        }

    }
}
