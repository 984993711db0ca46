/*
 * Holds UI, control, audio and debug options as static fields backed by an INI file.
 * LoadSettingsIfFirstTime fills the fields from the file, taking defaults from Manager.Current or
 * the display state when a key is missing. Each setter updates its field and writes the value
 * straight back to the file. The Ini property opens the file lazily, but most setters write
 * through the _Ini field directly, so they rely on Ini having been used first, which the load
 * does. BeforeReload drops the file object so that a forced load reads the file afresh.
 */
using CPC.Customization;
using System;
using System.Collections.Generic;
using System.Text;
using Tools;

namespace CPC
{
    public class UIOptions
    {
        #region Version and debug
        /// <summary>
        /// Cleared by the first load; after that, loads run only when forced.
        /// </summary>
        static bool g_bFirstLoadSettings = true;

        /// <summary>
        /// Fixed to true; the stored bProVersionCheck value plays no part here.
        /// </summary>
        public static bool IsProVersion()
        {
            return true;
        }
        #endregion

        #region Settings keys
        /// <summary>
        /// INI section names. The Audio, Debug, State and Files sections are written as literals in
        /// the properties below.
        /// </summary>
        public const string ControlKey = "Controls";
        public const string UiKey = "UI";
        #endregion

        #region Common settings
        /// <summary>
        /// Not stored in the INI by this class; LoadSettingsIfFirstTime sets it from the record
        /// file name generator.
        /// </summary>
        public static string RecordFormat;

        public static string _Localization;
        static bool _ExitDialog;
        static int _FontSize;
        static TimeSpan _ChannelInfoAutoHideDelay;
        static bool _bAlwaysToShowTime;
        static TimeSpan _MenuAutoHideDelay;
        static bool _RightMenuMode;
        static string _SkinFileName;
        static EColorScheme _ColorScheme;
        static int _OsdTransparency;
        static bool _bHiContrastFocus;
        static bool _bTopmostWindow;

        static bool _bShowChannelParameters;
        static bool _bShowGuideDescriptionInChannelList;
        static bool _bChListOnAllScreen;
        static bool _bForceOneColumnList;
        static EChListStyleForLogos _ChListStyleForLogos;
        static bool _bChannelsHistory;
        static string _UserLogosPath;
        static bool _bStopEngineInBackground;
        static bool _bStopRadioInBackground;
        static bool _bShowChannelInfoAfterSelectFromList;
        static bool _StartApplicationAfterBoot;
        static ESetLastChannelMode _SetLastChannelOnStartMode;
        static bool _bCyclicMoving;
        static bool _bNextChannelByUpKey;
        static bool _bLeftKeyForBack;
        static ELeftRightActions _LeftRightActions;
        static int _SleepTimerDelay;
        static bool _bUseGlobalVolume;
        static BaseTypes.LanguageID _PreferredAudioStream1;
        // Actual volume values are stored on config in the range 0-100, inclusive.
        static int _Volume;
        static bool _Mute;
        static ELog _LogEnabled;

        static bool _bRecordSizeinBytes;
        static bool _bRadioPortretSpectrumVisible;
        static bool _bRadioLendscapeSpectrumVisible;
        static bool _bTvSpectrumVisible;

        /// <summary>
        /// Bounds used by both the FontSize setter and the load. Changing these public fields only
        /// affects later clamping, not a size that is already stored.
        /// </summary>
        public static int MinFontSize = 30, MaxFontSize = 300;
        public static int
            DeleyForAutomaticOpenFirstChannelInSearchListMS = 4000,
            DeleyForEnterOneCharByNumberMS = 3000;

        public static bool bDisableOfBufferingOSDMessage = true;

        #region Important settings

        /// <summary>
        /// Stored as its integer position under the UI key BlackTheme, so reordering or inserting
        /// members changes what existing files mean.
        /// </summary>
        public enum EColorScheme
        {
            Blue,
            Black,
            Grey,
            Red,
            Green,
        }

        #endregion

        #region ChannelList
        /// <summary>
        /// Stored as an integer, like EColorScheme, so the same ordering rule applies.
        /// </summary>
        public enum EChListStyleForLogos
        {
            Normal,
            LargeNormal,
            Grid,
            None,
        };
        #endregion

        #region Control settings

        /// <summary>
        /// Stored as an integer under Controls/SetLastChannelOnStart; member order must stay fixed.
        /// </summary>
        public enum ESetLastChannelMode
        {
            None,
            SetLastChannel,
            SetFirstChannelInList
        }

        /// <summary>
        /// Stored as an integer under Controls/LeftRightActions; member order must stay fixed.
        /// </summary>
        public enum ELeftRightActions
        {
            Zoom,
            Volume,
            List_Properties,
            Timeshift,
        }

        #endregion
        #endregion
        #region Equalizer

        private static short _EqualizerPreset;
        /// <summary>
        /// Parsed from a string of values separated by ';' in the Audio section; never null after a
        /// load.
        /// </summary>
        private static List<short> _UserPresetValues;

        #endregion
        
        /// <summary>
        /// Stored as an integer under Debug/Logs; member order must stay fixed.
        /// </summary>
        public enum ELog
        {
            Disabled,
            Enabled,
            Verbose,
        }
        
        static bool _bShowTimeshiftForRadio;
        static bool _bShowTimeshiftForTV;
        
        static string _LastTextFileForSource;
        
        static bool _bProVersionCheck;

        #region Properties

        /// <summary>
        /// Field values are kept. Only the next Ini access reopens the file, and
        /// LoadSettingsIfFirstTime(true) must run to read it again. Until Ini is accessed, setters
        /// that write through _Ini find it null.
        /// </summary>
        public static void BeforeReload()
        {
            _Ini = null;//for updating values
        }

        /// <summary>
        /// Created lazily by Ini; null before the first load and after BeforeReload.
        /// </summary>
        static Tools.NetIniFile _Ini = null;

        /// <summary>
        /// Reads the flag with a default of true and clears it on the first call, so only the first
        /// call on a file without the key returns true and later calls return false.
        /// </summary>
        public static bool IsFirstStart()
        {// checking program first start even after saving Settings
            if (_Ini.ReadBool(UiKey, "IsFirstStart", true))
            {
                _Ini.WriteBool(UiKey, "IsFirstStart", false);
                return true;
            }
            return false;
        }

        #region Common settings

        public static string Localization
        {
            get { return _Localization; }
            // Writes through Ini rather than _Ini, so unlike the other setters it also works
            // before the file object exists.
            set {
                _Localization = value;
                Ini.WriteString(UiKey, "Loc", _Localization);
            }
        }

        public static bool ExitDialog
        {
            get { return _ExitDialog; }
            // Like most setters here, it writes on every assignment, even when the value has not
            // changed.
            set
            {
                _ExitDialog = value;
                _Ini.WriteBool(UiKey, "ExitDialog", _ExitDialog);
            }
        }

        public static bool Is24HTimeFormat
        {
            get { return TimeFormat.b24HTimeMode; }
            set
            {
                // Has no field of its own; the value lives in TimeFormat.b24HTimeMode, which the
                // load also sets.
                TimeFormat.b24HTimeMode = value;
                _Ini.WriteBool(UiKey, "24HTimeFormat", TimeFormat.b24HTimeMode);
            }
        }

        public static int FontSize
        {
            get { return _FontSize; }
            set
            {
                // Clamped before storing: 20 becomes 30, 500 becomes 300, and 120 is kept.
                _FontSize = Math.Max(MinFontSize, Math.Min(MaxFontSize, value));
                _Ini.WriteInt(UiKey, "FontSize", _FontSize);
            }
        }

        public static TimeSpan ChannelInfoAutoHideDelay
        {
            get { return _ChannelInfoAutoHideDelay; }
            set { _ChannelInfoAutoHideDelay = value;
                // Stored as whole milliseconds with fractions cut, so 2.5 s is written as 2500.
                // The 2-second floor applies only when loading, not here.
                _Ini.WriteInt(UiKey, "ChannelInfoWindowDelay", (int)_ChannelInfoAutoHideDelay.TotalMilliseconds);
            }
        }

        public static bool bAlwaysToShowTime
        {
            get { return _bAlwaysToShowTime; }
            set
            {
                _bAlwaysToShowTime = value;
                _Ini.WriteBool(UiKey, "bAlwaysToShowTime", _bAlwaysToShowTime);
            }
        }

        public static TimeSpan MenuAutoHideDelay
        {
            get { return _MenuAutoHideDelay; }
            set { _MenuAutoHideDelay = value;
                // Same millisecond storage as ChannelInfoAutoHideDelay; the 2-second floor also
                // applies only on load.
                _Ini.WriteInt(UiKey, "MenuAutoHideDelay", (int)_MenuAutoHideDelay.TotalMilliseconds);
            }
        }

        public static bool RightMenuMode
        {
            get { return _RightMenuMode; }
            set
            {
                _RightMenuMode = value;
                _Ini.WriteBool(UiKey, "RightMenuMode", _RightMenuMode);
            }
        }

        public static string SkinFileName
        {
            get { return _SkinFileName; }
            set
            {
                _SkinFileName = value;
                // Holds a skin file name. The empty default equals the empty key that
                // SkinManager.GetSkinsList uses for its None entry.
                _Ini.WriteString(UiKey, "SkinFileName", _SkinFileName);
            }
        }

        public static EColorScheme ColorScheme
        {
            get { return _ColorScheme; }
            set
            {
                _ColorScheme = value;
                // The load reads the same BlackTheme key, so renaming it here would make existing
                // files fall back to the default scheme.
                _Ini.WriteInt(UiKey, "BlackTheme", (int)_ColorScheme);
            }
        }

        public static int OsdTransparency
        {
            get { return _OsdTransparency; }
            set {
                // No range check here; the load default is -1 when the key is missing.
                _OsdTransparency = value;
                _Ini.WriteInt(UiKey, "OsdTransparency", _OsdTransparency);
            }
        }

        public static bool bHiContrastFocus
        {
            get { return _bHiContrastFocus; }
            set
            {
                _bHiContrastFocus = value;
                _Ini.WriteBool(UiKey, "HiContrastFocus", _bHiContrastFocus);
            }
        }

        public static bool bTopmostWindow
        {
            get { return _bTopmostWindow; }
            set
            {
                _bTopmostWindow = value;
                _Ini.WriteBool(UiKey, "Topmost", _bTopmostWindow);
            }
        }

        #endregion

        #region Channel list

        public static bool bShowChannelParameters
        {
            get { return _bShowChannelParameters; }
            set
            {
                _bShowChannelParameters = value;
                _Ini.WriteBool(UiKey, "bShowChannelParameters", _bShowChannelParameters);
            }
        }

        public static bool bShowGuideDescriptionInChannelList
        {
            get { return _bShowGuideDescriptionInChannelList; }
            set
            {
                _bShowGuideDescriptionInChannelList = value;
                _Ini.WriteBool(UiKey, "ShowGuideDescr", _bShowGuideDescriptionInChannelList);
            }
        }

        public static bool bChListOnAllScreen
        {
            get { return _bChListOnAllScreen; }
            set
            {
                _bChListOnAllScreen = value;
                _Ini.WriteBool(UiKey, "ChListOnAllScreen", _bChListOnAllScreen);
            }
        }

        public static bool bForceOneColumnList
        {
            get { return _bForceOneColumnList; }
            set
            {
                _bForceOneColumnList = value;
                _Ini.WriteBool(UiKey, "OneColumnList", _bForceOneColumnList);
            }
        }

        /// <summary>
        /// Fixed to false and never stored.
        /// </summary>
        public static bool bChListCompactStyle => false; 

        public static EChListStyleForLogos ChListStyleForLogos
        {
            get { return _ChListStyleForLogos; }
            set
            {
                _ChListStyleForLogos = value;
                _Ini.WriteInt(UiKey, "ChListStyleForLogos", (int)_ChListStyleForLogos);
            }
        }

        public static bool bChannelsHistory
        {
            get { return _bChannelsHistory; }
            set
            {
                _bChannelsHistory = value;
                _Ini.WriteBool(UiKey, "ChannelsHistory", _bChannelsHistory);
            }
        }

        #region Channel logos

        public static string UserLogosPath
        {
            get { return _UserLogosPath; }
            set
            {
                // Written as given, with no check that the folder exists.
                _UserLogosPath = value;
                _Ini.WriteString(UiKey, "UserLogosPath", value);
            }
        }

        public static bool bUserLogosMostPriority
        {
            get { return ChannelLogosManager.bUserLogosMostPriority; }
            set
            {
                // Backed by ChannelLogosManager rather than a field here, and written only when
                // the value actually changes.
                if (ChannelLogosManager.bUserLogosMostPriority != value)
                {
                    ChannelLogosManager.bUserLogosMostPriority = value;
                    _Ini.WriteBool(UiKey, "UserLogosMostPriority", value);
                }
            }
        }
        #endregion

        #endregion

        #region Control settings

        /// <summary>
        /// Reflects the engine state at the moment of reading; nothing is stored.
        /// </summary>
        public static bool IsPlaybackInBackGroundIsPossible => global::CPC.Engines.Main.IsProgEngineWorking;

        public static bool bStopEngineInBackground
        {
            get { return _bStopEngineInBackground; }
            set
            {
                _bStopEngineInBackground = value;
                _Ini.WriteBool(ControlKey, "bStopEngineInBackground", _bStopEngineInBackground);
            }
        }

        public static bool bStopRadioInBackground
        {
            get { return _bStopRadioInBackground; }
            set
            {
                _bStopRadioInBackground = value;
                _Ini.WriteBool(ControlKey, "StopRadioInBackground", _bStopRadioInBackground);
            }
        }

        public static bool bShowChannelInfoAfterSelectFromList
        {
            get { return _bShowChannelInfoAfterSelectFromList; }
            set {
                _bShowChannelInfoAfterSelectFromList = value;
                _Ini.WriteBool(ControlKey, "ShowChannelInfoAfterSelectFromList", _bShowChannelInfoAfterSelectFromList);
            }
        }

        public static bool bStartApplicationAfterBoot
        {
            get { return _StartApplicationAfterBoot; }
            set
            {
                _StartApplicationAfterBoot = value;
                _Ini.WriteBool(ControlKey, "StartApplicationAfterBoot", _StartApplicationAfterBoot);
            }
        }

        public static ESetLastChannelMode SetLastChannelOnStartMode
        {
            get { return _SetLastChannelOnStartMode; }
            set
            {
                _SetLastChannelOnStartMode = value;
                _Ini.WriteInt(ControlKey, "SetLastChannelOnStart", (int)_SetLastChannelOnStartMode);
            }
        }

        public static bool bCyclicMoving
        {
            get { return _bCyclicMoving; }
            set
            {
                _bCyclicMoving = value;
                _Ini.WriteBool(ControlKey, "CyclicMoving", _bCyclicMoving);
            }
        }

        public static bool bNextChannelByUpKey
        {
            get { return _bNextChannelByUpKey; }
            set {
                _bNextChannelByUpKey = value;
                _Ini.WriteBool(ControlKey, "NextChannelByUpKey", _bNextChannelByUpKey);
            }
        }

        public static bool bLeftKeyForBack
        {
            get { return _bLeftKeyForBack; }
            set
            {
                _bLeftKeyForBack = value;
                _Ini.WriteBool(ControlKey, "LeftKeyForBack", _bLeftKeyForBack);
            }
        }

        public static ELeftRightActions LeftRightActions
        {
            get { return _LeftRightActions; }
            set
            {
                _LeftRightActions = value;
                _Ini.WriteInt(ControlKey, "LeftRightActions", (int)_LeftRightActions);
            }
        }

        public static int SleepTimerDelay
        {
            get { return _SleepTimerDelay; }
            set
            {
                _SleepTimerDelay = value;
                // Stored as given, with no range check; the load defaults it to 0.
                _Ini.WriteInt(ControlKey, "SleepTimerDelay", _SleepTimerDelay);
            }
        }

        public static bool bUseGlobalVolume
        {
            get { return _bUseGlobalVolume; }
            set {
                // Unlike most setters here, this one and the other Audio setters write only when
                // the value changes, so repeated assignments cause no file write.
                if (_bUseGlobalVolume != value)
                {
                    _bUseGlobalVolume = value;
                    // Don't notify this change, because we only have one implementation of GlobalVolumeController so far.
                    _Ini.WriteBool("Audio", "bUseGlobalVolume", _bUseGlobalVolume);
                }
            }
        }

        public static BaseTypes.LanguageID PreferredAudioStream1
        {
            // A stored 0 means no choice was made. The getter then returns Loc.DefaultLanguageID
            // while the field itself stays 0.
            get { return (_PreferredAudioStream1.UIntValue == 0) ? Loc.DefaultLanguageID : _PreferredAudioStream1; }
            set {
                // Compares by numeric value and stores it as a decimal string, which the load
                // parses back with SafeToUInt32.
                if (_PreferredAudioStream1.UIntValue != value.UIntValue)
                {
                    _PreferredAudioStream1 = value;
                    _Ini.WriteString("Audio", "PreferredAudioStream1", _PreferredAudioStream1.UIntValue.ToString());
                }
            }
        }

        // Actual volume values are stored on config in the range 0-100, inclusive.
        public static int Volume
        {
            get { return _Volume; }
            set
            {
                if (_Volume != value)
                {
                    _Volume = value;
                    // Don't notify this change, because we only have one implementation of GlobalVolumeController so far.
                    _Ini.WriteInt("Audio", "Volume", _Volume);
                }
            }
        }

        public static bool Mute
        {
            get { return _Mute; }
            set
            {
                if (_Mute != value)
                {
                    _Mute = value;
                    // Don't notify this change, because we only have one implementation of GlobalVolumeController so far.
                    _Ini.WriteBool("Audio", "Mute", _Mute);
                }
            }
        }

        /// <summary>
        /// True for both Enabled and Verbose.
        /// </summary>
        public static bool bLogEnabled { get { return LogEnabled != ELog.Disabled; } }
        public static ELog LogEnabled { get { return _LogEnabled; } }
        /// <summary>
        /// Returns true only when the level changes. The write is skipped while _Ini is null, so a
        /// level set before loading lives only in memory and is replaced when the load reads
        /// Debug/Logs.
        /// </summary>
        public static bool EnableLog(ELog v)
        {
            if (_LogEnabled != v)
            {
                _LogEnabled = v;
                if (_Ini != null) _Ini.WriteInt("Debug", "Logs", (int)_LogEnabled);
                return true;
            }
            return false;
        }

        #endregion
        
        #region File handling

        public static bool bRecordSizeinBytes
        {
            get { return _bRecordSizeinBytes; }
            set
            {
                _bRecordSizeinBytes = value;
                _Ini.WriteBool(UiKey, "RecordSizeinBytes", _bRecordSizeinBytes);
            }
        }

        public static string CurrentOpenFileDir
        {
            // No cached field: every read and write goes straight to the State section, and "/" is
            // returned when nothing is stored.
            get { return _Ini.ReadString("State", "CurrentOpenFileDir", "/"); }
            set { _Ini.WriteString("State", "CurrentOpenFileDir", value); }
        }

        public static string ExportPath
        {
            // Also read through on every access, defaulting to an empty string.
            get { return _Ini.ReadString(UiKey, "ExportPath", ""); }
            set { _Ini.WriteString(UiKey, "ExportPath", value); }
        }

        #endregion
        
        #region Equalizer
        public static bool bRadioPortretSpectrumVisible
        {
            get { return _bRadioPortretSpectrumVisible; }
            set { 
                if (_bRadioPortretSpectrumVisible != value){
                    _bRadioPortretSpectrumVisible = value;
                    _Ini.WriteBool("Audio", "RadioPortretSpectrumVisible", _bRadioPortretSpectrumVisible);
                }
            }
        }

        public static bool bRadioLendscapeSpectrumVisible
        {
            get { return _bRadioLendscapeSpectrumVisible; }
            set { 
                if (_bRadioLendscapeSpectrumVisible != value){
                    _bRadioLendscapeSpectrumVisible = value;
                    _Ini.WriteBool("Audio", "RadioLendscapeSpectrumVisible", _bRadioLendscapeSpectrumVisible);
                }
            }
        }

        public static bool bTvSpectrumVisible
        {
            get { return _bTvSpectrumVisible; }
            set { 
                if (_bTvSpectrumVisible != value){
                    _bTvSpectrumVisible = value;
                    _Ini.WriteBool("Audio", "TvSpectrumVisible", _bTvSpectrumVisible);
                }
            }
        }

        public static short EqualizerPreset
        {
            get { return _EqualizerPreset; }
            set
            {
                // Cast to int for storage; the load casts the stored int back to short.
                if (_EqualizerPreset != value)
                {
                    _EqualizerPreset = value;
                    _Ini.WriteInt("Audio", "EqualizerPreset", (int)_EqualizerPreset);
                }
            }
        }

        /// <summary>
        /// The file is written when the count or any element differs, or when the stored list
        /// itself is assigned back. The list reference is kept as given, not copied.
        /// </summary>
        public static List<short> UserPresetValues
        {
            get { return _UserPresetValues; }
            set
            {
                // Example: with [1,2] stored, assigning a separate list [1,2] writes nothing,
                // while [1,3] writes "1;3".
                bool bIdentical = !ReferenceEquals(_UserPresetValues, value) && (_UserPresetValues.Count == value.Count);
                for (int i = 0; bIdentical && i < value.Count; i++)
                {
                    bIdentical = (_UserPresetValues[i] == value[i]);
                }
                if (!bIdentical)
                {
                    StringBuilder sb = new StringBuilder();
                    foreach (short v in value)
                    {
                        sb.Append(v);
                        sb.Append(';');
                    }
                    // Drops the trailing ';'. With an empty list, nothing is dropped and an empty
                    // value is stored.
                    if (sb.Length > 0) sb = sb.Remove(sb.Length - 1, 1);
                    // The reference is replaced only when a write happens, so an equal list passed
                    // in leaves the old list object in place.
                    _UserPresetValues = value;
                    _Ini.WriteString("Audio", "UserPresetValues", sb.ToString());
                }
            }
        }

        #endregion

        #region Timeshift

        public static bool bShowTimeshiftForRadio
        {
            get { return _bShowTimeshiftForRadio; }
            set
            {
                _bShowTimeshiftForRadio = value;
                _Ini.WriteBool(UiKey, "ShowTimeshiftForRadio", _bShowTimeshiftForRadio);
            }
        }

        public static bool bShowTimeshiftForTV
        {
            get { return _bShowTimeshiftForTV; }
            set {
                _bShowTimeshiftForTV = value;
                _Ini.WriteBool(UiKey, "ShowTimeshiftForTV", _bShowTimeshiftForTV);
            }
        }

        #endregion

        #region Specific settings

        public static string LastTextFileForSource
        {
            get { return _LastTextFileForSource; }
            set
            {
                _LastTextFileForSource = value;
                _Ini.WriteString("Files", "LastTextFileForSource", _LastTextFileForSource);
            }
        }

        public static bool bProVersionCheck
        {
            get { return _bProVersionCheck; }
            set
            {
                // Stored only; IsProVersion does not read it.
                _bProVersionCheck = value;
                _Ini.WriteBool(UiKey, "ProVersionCheck", _bProVersionCheck);
            }
        }
        #endregion

        #region  Load/save
        /// <summary>
        /// Creates the NetIniFile over the data folder's IniFileName on first access and after
        /// BeforeReload; later reads return the same object.
        /// </summary>
        public static NetIniFile Ini { get {
                if (_Ini == null) _Ini = new NetIniFile(global::CPC.Helpers.MyFolders.GetDataPath().OpenFileInfo(CPC.Helpers.MyFolders.IniFileName));
                return _Ini;
            } }

        // load()
        public static bool LoadSettingsIfFirstTime(bool force)
        {
            // Without force, only the first call loads. Returns false when skipped and true after
            // a load.
            if (!g_bFirstLoadSettings && !force) return false;
            g_bFirstLoadSettings = false;

            // A file under the older name is moved to the current name before any setting is read,
            // so its values carry over. A failed move is ignored, and loading goes on with
            // whatever file is there.
            var oldIni = global::CPC.Helpers.MyFolders.GetDataPath().OpenFileInfo("MeldaTraAndroidUI.ini");
            if(oldIni.IsExists())
            {
                try
                {
                    oldIni.MoveTo(global::CPC.Helpers.MyFolders.GetDataPath().OpenFileInfo(CPC.Helpers.MyFolders.IniFileName));
                }catch(Exception) { }
            }

            #region engines
            // The first use of Ini in the load creates _Ini if needed; the direct _Ini reads that
            // follow depend on it.
            global::CPC.Engines.EnginesSettings.Load2(Ini);
            global::CPC.Engines.HybridTimeShift._m.SetDefaultSettings();
            #endregion

            #region UI
            // The UI sub-managers read their own keys from the same file here, so they also rely
            // on _Ini having been created just above.
            UI.VideoTapMode.LoadSettings();

            _bShowChannelInfoAfterSelectFromList = _Ini.ReadBool(ControlKey, "ShowChannelInfoAfterSelectFromList", true);

            UI.InputTypeManager.LoadSettings();
            UI.VideoOptionsManager.LoadSettings();
            UI.EpgGridSettings.LoadSettings();
            #endregion

            // The enum cast does not check range, so a stored number outside ELog passes through
            // unchanged.
            _LogEnabled = (ELog)_Ini.ReadInt("Debug", "Logs", (int)Manager.Current.GetDefault_LogMode());
            _Localization = _Ini.ReadString(UiKey, "Loc", "");
            // Falls back to the older Localization key. The value English.txt found there is
            // mapped to empty, the same as no choice.
            if(string.IsNullOrEmpty(_Localization))
            {//transfer old value
                _Localization = _Ini.ReadString(UiKey, "Localization", "");
                if (_Localization == "English.txt") _Localization = "";
            }

            _ExitDialog = _Ini.ReadBool(UiKey, "ExitDialog", GlobalUI.bDefault_ForceExitDialog);

            TimeFormat.b24HTimeMode = _Ini.ReadBool(UiKey, "24HTimeFormat", Manager.Current.GetDefault_BoolValue(BaseCustom.EBool.DefaultIs24HMode));
            _bStopRadioInBackground = _Ini.ReadBool(ControlKey, "StopRadioInBackground", false);
            _bStopEngineInBackground = _Ini.ReadBool(ControlKey, "bStopEngineInBackground", true);
            // When the key is missing, the customization default is written back at once, so later
            // loads read the stored value instead of asking Manager.Current again.
            if (_Ini.IsKeyExists(ControlKey, "StartApplicationAfterBoot"))
            {
                _StartApplicationAfterBoot = _Ini.ReadBool(ControlKey, "StartApplicationAfterBoot", false);
            }
            else
            {
                _StartApplicationAfterBoot = Manager.Current.GetDefault_BoolValue(BaseCustom.EBool.StartApplicationAfterBoot);
                _Ini.WriteBool(ControlKey, "StartApplicationAfterBoot", _StartApplicationAfterBoot);
            }
            _SetLastChannelOnStartMode = (ESetLastChannelMode)_Ini.ReadInt(ControlKey, "SetLastChannelOnStart", (int)Manager.Current.GetDefault_SetLastChannelMode());
            _RightMenuMode = _Ini.ReadBool(UiKey, "RightMenuMode", false);
            _bCyclicMoving = _Ini.ReadBool(ControlKey, "CyclicMoving", Manager.Current.GetDefault_BoolValue(BaseCustom.EBool.DefaultCyclicMoving));
            _bNextChannelByUpKey = _Ini.ReadBool(ControlKey, "NextChannelByUpKey", Manager.Current.GetDefaukt_NextChannelByUpKey());
            _bLeftKeyForBack = _Ini.ReadBool(ControlKey, "LeftKeyForBack", Manager.Current.GetDefault_BoolValue(BaseCustom.EBool.LeftKeyForBack));
            _LeftRightActions = (ELeftRightActions)_Ini.ReadInt(ControlKey, "LeftRightActions", (int)Manager.Current.GetDefaukt_LeftRightActions());
            _SleepTimerDelay = _Ini.ReadInt(ControlKey, "SleepTimerDelay", 0);
            UI.OpenUrlManager.LoadSettings();

            _bRecordSizeinBytes = _Ini.ReadBool(UiKey, "RecordSizeinBytes", false);

            _SkinFileName = _Ini.ReadString(UiKey, "SkinFileName", "");
            _ColorScheme = (EColorScheme)_Ini.ReadInt(UiKey, "BlackTheme", (int)Manager.Current.GetDefault_ColorScheme());
            _OsdTransparency = _Ini.ReadInt(UiKey, "OsdTransparency", -1);
            _bHiContrastFocus = _Ini.ReadBool(UiKey, "HiContrastFocus", Manager.Current.GetDefault_BoolValue(BaseCustom.EBool.HighVisibleColorScheme));
            _bTopmostWindow = _Ini.ReadBool(UiKey, "Topmost", false);

            int fs = _Ini.ReadInt(UiKey, "FontSize", Manager.Current.GetDefault_FontSize());
            // Same clamp as the FontSize setter, so a hand-edited file cannot push the size
            // outside MinFontSize to MaxFontSize.
            _FontSize = Math.Max(MinFontSize, Math.Min(MaxFontSize, fs));

            _bAlwaysToShowTime = _Ini.ReadBool(UiKey, "bAlwaysToShowTime", Manager.Current.GetDefault_BoolValue(BaseCustom.EBool.AlwaysToShowTime));
            _ChannelInfoAutoHideDelay = TimeSpan.FromMilliseconds(_Ini.ReadInt(UiKey, "ChannelInfoWindowDelay", Manager.Current.GetDefault_ChannelInfoAutoHideDelay()));
            // Anything under 2000 ms, including a stored 0 or a negative value, is raised to 2
            // seconds; for example, 500 becomes 2000.
            if(_ChannelInfoAutoHideDelay.TotalMilliseconds < 2000) _ChannelInfoAutoHideDelay = TimeSpan.FromSeconds(2);

            
            _MenuAutoHideDelay = TimeSpan.FromMilliseconds(_Ini.ReadInt(UiKey, "MenuAutoHideDelay", Manager.Current.GetDefault_MenuAutoHideDelay()));
            // Same 2-second floor for the menu delay.
            if (_MenuAutoHideDelay.TotalMilliseconds < 2000) _MenuAutoHideDelay = TimeSpan.FromSeconds(2);

            UI.AnimationManager.LoadSettings();

            _bShowTimeshiftForRadio = _Ini.ReadBool(UiKey, "ShowTimeshiftForRadio", true);
            _bShowTimeshiftForTV = _Ini.ReadBool(UiKey, "ShowTimeshiftForTV", Manager.Current.GetDefault_ShowTimeshiftForTV());

            _bShowChannelParameters =  _Ini.ReadBool(UiKey, "bShowChannelParameters", false);
            _bShowGuideDescriptionInChannelList =  _Ini.ReadBool(UiKey, "ShowGuideDescr", false);
            // The default depends on the display format: on for phones. OneColumnList below
            // defaults to on for TV, and the landscape spectrum further down defaults to on for
            // anything but a phone.
            _bChListOnAllScreen = _Ini.ReadBool(UiKey, "ChListOnAllScreen", UI.DisplayState.DisplayFormat == UI.EDisplayFormat.Phone);
            _bForceOneColumnList = _Ini.ReadBool(UiKey, "OneColumnList", UI.DisplayState.DisplayFormat == UI.EDisplayFormat.TV);
            _ChListStyleForLogos = (EChListStyleForLogos)_Ini.ReadInt(UiKey, "ChListStyleForLogos", (int)EChListStyleForLogos.Normal);
            _bChannelsHistory = _Ini.ReadBool(UiKey, "ChannelsHistory", true);

            // Defaults to off on Google TV and on everywhere else.
            _bUseGlobalVolume = _Ini.ReadBool("Audio", "bUseGlobalVolume", !UI.DisplayState.IsGoogleTV);
            _Volume = _Ini.ReadInt("Audio", "Volume", -1);
            _Mute = _Ini.ReadBool("Audio", "Mute", false);

            _EqualizerPreset = (short)_Ini.ReadInt("Audio", "EqualizerPreset", -100);
            // Parses the decimal string written by the PreferredAudioStream1 setter. A missing key
            // gives 0, which the getter maps to the default language.
            _PreferredAudioStream1.UIntValue = MyStrings.SafeToUInt32(_Ini.ReadString("Audio", "PreferredAudioStream1", "0"));
            string userPresetValues = _Ini.ReadString("Audio", "UserPresetValues", "");
            _UserPresetValues = new List<short>();
            // An empty string gives an empty list. Otherwise each part between ';' becomes one
            // element, so "3;-2;0" gives 3, -2, 0.
            if (userPresetValues != "")
            {
                string[] sv = userPresetValues.Split(new char[] {';'});
                foreach (string v in sv)
                {
                    _UserPresetValues.Add((short)MyStrings.SafeToInt(v));
                }
            }

            _bRadioLendscapeSpectrumVisible = _Ini.ReadBool("Audio", "RadioLendscapeSpectrumVisible", UI.DisplayState.DisplayFormat != UI.EDisplayFormat.Phone);
            _bRadioPortretSpectrumVisible = _Ini.ReadBool("Audio", "RadioPortretSpectrumVisible", false);
            _bTvSpectrumVisible = _Ini.ReadBool("Audio", "TvSpectrumVisible", false);

            _UserLogosPath = _Ini.ReadString(UiKey, "UserLogosPath", "");
            // Assigned through the property, so the value reaches ChannelLogosManager. It is
            // written back to the INI only if it differs from the manager's current value.
            bUserLogosMostPriority = _Ini.ReadBool(UiKey, "UserLogosMostPriority", true);

            _LastTextFileForSource = _Ini.ReadString("Files", "LastTextFileForSource", "");

            // Takes the first example from the record file name generator, or %channel% when it
            // has none; this value is never read from the INI.
            RecordFormat = Tools.RecordFileNameGenerator._m.Examples.Count > 0 ? Tools.RecordFileNameGenerator._m.Examples[0] : "%channel%";

            _bProVersionCheck = _Ini.ReadBool(UiKey, "ProVersionCheck", false);

            return true;
        }

        public static void OnFinish()
        {
        }
        #endregion
        #endregion
    }
}
