/*
 * Holds the playback-engine settings as static fields backed by the [Engine] section of an ini
 * file. Load2 must run first: it stores the ini file and fills every field, taking defaults from
 * the edition (Manager.Current) and from the host. After that, each setter and SetValues2 writes
 * the changed key at once. Before Load2, values change only in memory. Sizes are stored in MB and
 * times in minutes or seconds, while the fields hold bytes and TimeSpan.
 */
using System;
using System.IO;
using Tools;
using CPC.Customization;

namespace CPC.Engines
{
    /// <summary>
    /// Settings of the playback engines, kept in the [Engine] section of the options ini file.
    /// Load2 reads them at start; every setter writes its value back at once.
    /// </summary>
    public static class EnginesSettings
    {
        public enum EEngine
        {
            ProgDVBEngine,
            MediaPlayer,
            ExoPlayer,
            ExternalPlayer
        }

        public enum EAc3PlaybackWay
        {
            AsUsual,
            SpdifOverPcm,
            ForceMediaCodec,
            MediaPlayer,
            MediaPlayerPlus,
            ExternalPlayer
        }

        public enum EVodPlaybackWay
        {
            ExoPlayer,
            MediaPlayer,
            MediaCodec,
            FFmpeg,
            ExternalPlayer,
            BaseNativeAndroid42
        }

        public enum ETimeshiftMode
        {
            Disabled,
            Memory,
            File
        }

        public enum EDeinterlaceMode
        {
            Disabled,
            yadif,
            w3fdif,
            bwdif
        }

        /// <summary>
        /// How recordings are cut: split by size or time, and the shortest file kept.
        /// </summary>
        public class RecordSettings
        {
            /// <summary>
            /// The flags turn each rule on or off. m_SplitBySize is in bytes.
            /// </summary>
            public bool m_bDoSplitBySize = false;
            public long m_SplitBySize = 0;
            public bool m_bDoSplitByTime = false;
            public TimeSpan m_SplitByTime = TimeSpan.Zero;
            public bool m_bDoMinFileRec2 = false;
            public TimeSpan m_MinFileRec = TimeSpan.Zero;

            internal void Load(NetIniFile ini)
            {
                m_bDoSplitBySize = ini.ReadBool(Section, "RecSplitBySizeOn", false);
                // The stored MB value is shifted left by 20 bits to give bytes, so 100 becomes
                // 104857600. The value is widened to long before the shift, so sizes of 2048 MB
                // and above do not overflow int.
                m_SplitBySize = (long)ini.ReadInt(Section, "RecSplitBySizeMB", 0) << 20;
                m_bDoSplitByTime = ini.ReadBool(Section, "RecSplitByTimeOn", false);
                m_SplitByTime = TimeSpan.FromMinutes(ini.ReadInt(Section, "RecSplitByTimeMin", 0));
                m_bDoMinFileRec2 = ini.ReadBool(Section, "RecMinFileOn", false);
                m_MinFileRec = TimeSpan.FromSeconds(ini.ReadInt(Section, "RecMinFileSec", 0));
            }

            /// <summary>
            /// Writes the record settings to the ini file.
            /// </summary>
            public void Save()
            {
                // Save writes to the static _Ini that Load2 sets, not to the file given to Load.
                // Before Load2, nothing is written.
                if (_Ini == null)
                    return;
                _Ini.WriteBool(Section, "RecSplitBySizeOn", m_bDoSplitBySize);
                // Bytes are shifted back to whole MB, dropping any part of a MB. Times are cut to
                // whole minutes and whole seconds.
                _Ini.WriteInt(Section, "RecSplitBySizeMB", (int)(m_SplitBySize >> 20));
                _Ini.WriteBool(Section, "RecSplitByTimeOn", m_bDoSplitByTime);
                _Ini.WriteInt(Section, "RecSplitByTimeMin", (int)m_SplitByTime.TotalMinutes);
                _Ini.WriteBool(Section, "RecMinFileOn", m_bDoMinFileRec2);
                _Ini.WriteInt(Section, "RecMinFileSec", (int)m_MinFileRec.TotalSeconds);
            }
        }

        const string Section = "Engine";

        /// <summary>
        /// The options ini file the settings live in (set by Load2).
        /// </summary>
        public static NetIniFile _Ini = null;

        public static RecordSettings Record = new RecordSettings();

        /// <summary>
        /// Every field default is the same as the fallback Load2 uses when the key is missing,
        /// except where Load2 asks the edition or the host.
        /// </summary>
        static EEngine _UsedEngine = EEngine.ProgDVBEngine;
        static string _RecordPath = "";
        static ETimeshiftMode _TimeShiftMode = ETimeshiftMode.Memory;
        /// <summary>
        /// 200 MB in bytes (209715200).
        /// </summary>
        static long _TimeShiftSize = 200L << 20;
        static string _TimeShiftFolder = "";
        static int _BufferingMS = 2000;
        static int _AudioDelayMS = 0;
        static EDeinterlaceMode _DeinterlaceOfMpeg2 = EDeinterlaceMode.yadif;
        static EDeinterlaceMode _bDeinterlaceOfH264 = EDeinterlaceMode.Disabled;
        static bool _VideoRenderer32bppMode = false;
        static EAc3PlaybackWay _Ac3PlaybackWay = EAc3PlaybackWay.AsUsual;
        static EVodPlaybackWay _VodPlaybackWay = EVodPlaybackWay.ExoPlayer;
        static bool _bEnableSubtitles = true;
        static bool _bRemuxForOpenMAX = false;
        static bool _bSavePictureFromPreviousChannel = false;
        static bool _bUseEngineForExternalPlayer = false;

        /// <summary>
        /// Reads every engine setting; the defaults come from the edition (Manager.Current) and,
        /// for the AC3 way, from the host.
        /// </summary>
        public static void Load2(NetIniFile ini)
        {
            _Ini = ini;
            BaseCustom c = Manager.Current;
            // Each enum is stored as its int value and cast back as read. Changing the order of an
            // enum's members therefore changes the meaning of existing files.
            _UsedEngine = (EEngine)ini.ReadInt(Section, "Engine", (int)c.GetDefault_Engine());
            _RecordPath = ini.ReadString(Section, "RecordPath", "");
            _TimeShiftMode = (ETimeshiftMode)ini.ReadInt(Section, "TimeShiftMode", (int)ETimeshiftMode.Memory);
            _TimeShiftSize = (long)ini.ReadInt(Section, "TimeShiftSizeMB", 200) << 20;
            _TimeShiftFolder = ini.ReadString(Section, "TimeShiftFolder", "");
            _BufferingMS = ini.ReadInt(Section, "BufferingMS", c.GetDefault_BufferingMS());
            _AudioDelayMS = ini.ReadInt(Section, "AudioDelayMS", 0);
            _DeinterlaceOfMpeg2 = (EDeinterlaceMode)ini.ReadInt(Section, "DeinterlaceMpeg2", (int)EDeinterlaceMode.yadif);
            _bDeinterlaceOfH264 = (EDeinterlaceMode)ini.ReadInt(Section, "DeinterlaceH264", (int)EDeinterlaceMode.Disabled);
            _VideoRenderer32bppMode = ini.ReadBool(Section, "VideoRenderer32bpp", false);
            // The AC3 default comes from the host when CpcApi.Owner exists; otherwise it is
            // AsUsual.
            EAc3PlaybackWay ac3 = (CpcApi.Owner != null) ? CpcApi.Owner.GetDefaultAc3Way() : EAc3PlaybackWay.AsUsual;
            _Ac3PlaybackWay = (EAc3PlaybackWay)ini.ReadInt(Section, "Ac3PlaybackWay", (int)ac3);
            _VodPlaybackWay = (EVodPlaybackWay)ini.ReadInt(Section, "VodPlaybackWay", (int)c.GetDefault_PlaybackWay_VOD());
            _bEnableSubtitles = ini.ReadBool(Section, "EnableSubtitles", true);
            _bRemuxForOpenMAX = ini.ReadBool(Section, "RemuxForOpenMAX", false);
            _bSavePictureFromPreviousChannel = ini.ReadBool(Section, "SavePictureFromPreviousChannel", false);
            _bUseEngineForExternalPlayer = ini.ReadBool(Section, "UseEngineForExternalPlayer", false);
            Record.Load(ini);
        }

        /// <summary>
        /// The three Write overloads do nothing while _Ini is null, so the in-memory value still
        /// changes but is not kept.
        /// </summary>
        static void Write(string key, int v)
        {
            if (_Ini != null)
                _Ini.WriteInt(Section, key, v);
        }

        static void Write(string key, bool v)
        {
            if (_Ini != null)
                _Ini.WriteBool(Section, key, v);
        }

        static void Write(string key, string v)
        {
            if (_Ini != null)
                _Ini.WriteString(Section, key, v);
        }

        /// <summary>
        /// Sets the engine, record path, timeshift and buffering together (the options pages pass
        /// the values they do not change as they are); true when anything changed. The caller
        /// applies the settings to the engine.
        /// </summary>
        public static bool SetValues2(EEngine engine, string recordPath, ETimeshiftMode tsMode, long tsSize, string tsFolder, int bufferingMS)
        {
            bool changed = false;
            if (engine != _UsedEngine)
            {
                _UsedEngine = engine;
                Write("Engine", (int)engine);
                changed = true;
            }
            // The path is stored only if it differs both from the stored value and from the
            // resolved RecordPath. Example: if nothing is stored and the page passes back the
            // default ".../Records/" it showed, nothing is written, so the setting keeps following
            // the default.
            if ((recordPath ?? "") != (_RecordPath ?? "") && recordPath != RecordPath)
            {
                _RecordPath = recordPath ?? "";
                Write("RecordPath", _RecordPath);
                changed = true;
            }
            if (tsMode != _TimeShiftMode)
            {
                _TimeShiftMode = tsMode;
                Write("TimeShiftMode", (int)tsMode);
                changed = true;
            }
            if (tsSize != _TimeShiftSize)
            {
                _TimeShiftSize = tsSize;
                // The byte size is stored as whole MB, so 314572800 bytes is written as 300.
                Write("TimeShiftSizeMB", (int)(tsSize >> 20));
                changed = true;
            }
            // This works like the record path. A folder equal to the resolved TimeShiftFolder,
            // which has a separator added, is not stored again.
            if ((tsFolder ?? "") != (_TimeShiftFolder ?? "") && (tsFolder ?? "") != TimeShiftFolder)
            {
                _TimeShiftFolder = tsFolder ?? "";
                Write("TimeShiftFolder", _TimeShiftFolder);
                changed = true;
            }
            if (bufferingMS != _BufferingMS)
            {
                _BufferingMS = bufferingMS;
                Write("BufferingMS", bufferingMS);
                changed = true;
            }
            return changed;
        }

        public static EEngine UsedEngine
        {
            get { return _UsedEngine; }
        }

        /// <summary>
        /// Folder of the recordings, ending with a separator: the one chosen in the options, else
        /// the edition's default, else Records in the data folder.
        /// </summary>
        public static string RecordPath
        {
            get
            {
                string s = _RecordPath;
                if (string.IsNullOrEmpty(s))
                    s = Manager.Current.GetDefault_RecordPath();
                if (string.IsNullOrEmpty(s))
                    s = Path.Combine(Helpers.MyFolders.GetDataPath().GetPath(), "Records");
                // A missing trailing separator is added using Path.DirectorySeparatorChar. A path
                // already ending in either "/" or "\" is kept as it is.
                if (!s.EndsWith("/") && !s.EndsWith("\\"))
                    s += Path.DirectorySeparatorChar;
                return s;
            }
        }

        /// <summary>
        /// An edition forces its record folder.
        /// </summary>
        public static string RecordPath_ForCustom
        {
            set
            {
                // The value is written without comparing it to the stored one. Null or empty
                // clears the choice, so the getter falls back to the edition's default and then to
                // the data folder.
                _RecordPath = value ?? "";
                Write("RecordPath", _RecordPath);
            }
        }

        public static ETimeshiftMode TimeShiftMode
        {
            get { return _TimeShiftMode; }
        }

        /// <summary>
        /// Timeshift buffer size in bytes.
        /// </summary>
        public static long TimeShiftSize
        {
            get { return _TimeShiftSize; }
        }

        /// <summary>
        /// Folder of the timeshift file, ending with a separator (the engine's settings join the
        /// file name to it); empty when none was chosen.
        /// </summary>
        public static string TimeShiftFolder
        {
            get
            {
                string s = _TimeShiftFolder;
                // An empty folder stays empty, so callers can tell that no folder was chosen. Any
                // other value gets a trailing separator.
                if (!string.IsNullOrEmpty(s) && !s.EndsWith("/") && !s.EndsWith("\\"))
                    s += Path.DirectorySeparatorChar;
                return s;
            }
        }

        public static int BufferingMS
        {
            get { return _BufferingMS; }
        }

        public static int AudioDelayMS
        {
            get { return _AudioDelayMS; }
            // This setter and those below store the value and write its key at once, even when the
            // value is unchanged.
            set { _AudioDelayMS = value; Write("AudioDelayMS", value); }
        }

        public static EDeinterlaceMode DeinterlaceOfMpeg2
        {
            get { return _DeinterlaceOfMpeg2; }
            set { _DeinterlaceOfMpeg2 = value; Write("DeinterlaceMpeg2", (int)value); }
        }

        public static EDeinterlaceMode bDeinterlaceOfH264
        {
            get { return _bDeinterlaceOfH264; }
            set { _bDeinterlaceOfH264 = value; Write("DeinterlaceH264", (int)value); }
        }

        public static bool VideoRenderer32bppMode
        {
            get { return _VideoRenderer32bppMode; }
            set { _VideoRenderer32bppMode = value; Write("VideoRenderer32bpp", value); }
        }

        public static EAc3PlaybackWay Ac3PlaybackWay
        {
            get { return _Ac3PlaybackWay; }
            set { _Ac3PlaybackWay = value; Write("Ac3PlaybackWay", (int)value); }
        }

        public static EVodPlaybackWay VodPlaybackWay
        {
            get { return _VodPlaybackWay; }
            set { _VodPlaybackWay = value; Write("VodPlaybackWay", (int)value); }
        }

        public static bool bEnableSubtitles
        {
            get { return _bEnableSubtitles; }
            set { _bEnableSubtitles = value; Write("EnableSubtitles", value); }
        }

        public static bool bRemuxForOpenMAX
        {
            get { return _bRemuxForOpenMAX; }
            set { _bRemuxForOpenMAX = value; Write("RemuxForOpenMAX", value); }
        }

        public static bool bSavePictureFromPreviousChannel
        {
            get { return _bSavePictureFromPreviousChannel; }
            set { _bSavePictureFromPreviousChannel = value; Write("SavePictureFromPreviousChannel", value); }
        }

        public static bool bUseEngineForExternalPlayer
        {
            get { return _bUseEngineForExternalPlayer; }
            set { _bUseEngineForExternalPlayer = value; Write("UseEngineForExternalPlayer", value); }
        }
    }
}
