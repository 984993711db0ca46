/*
 * Gives the CPC layer a static way to reach its host application. Init stores an ICpcOwnerApi in
 * the static Owner field, and the UI-side ICpcUICApi lives in the separate static UICOwner field;
 * both start as null. The owner interface covers text saving, localization streams, system
 * actions, engine and player creation, running work on the UI thread, and dialog boxes. The UIC
 * interface covers message boxes, playback-state queries and a few dialogs. SafeSaveText hands off
 * to Owner when one is set and otherwise writes the file itself.
 */
namespace CPC {
    using CPC.Engines;
    using CPC.UI;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Text;
    using BaseTypes;
    using Providers;
    public class CpcApi {
        public interface ICpcOwnerApi {
            /// <summary>
            /// In the fallback path of SafeSaveText, isAppnedOrNew true appends to the file and
            /// false creates a new file.
            /// </summary>
            void SaveTextHandler(string fname, string text, bool isAppnedOrNew);
            Stream CreateStreamWithLocalizationText(string name);
            bool IsAc3PossibleForProgEngine();
            CPC.Engines.EnginesSettings.EAc3PlaybackWay GetDefaultAc3Way();

            void Beep_Error();
            void System_CloseApp();
            void System_Sleep();
            void System_PowerOff();

            void System_TryRunAceStreamEngine();
            void System_OpenUrl(string url);
            CPC.Engines.BaseXtvEngine Engines_CreatePlaybackEngine(int graphID, CPC.Engines.EPlaybackEngineType way, ref string error);
            bool Engines_IsChromecastEnabled();
            bool HideKeyboardIfNeed();
            void Threads_UIRun(Action action);
            void Threads_AsyncUIRun(Action action);
            void Threads_AlwaysAsyncUIRun(Action action);
            void MessageBox_WithCustom(string caption, string text, SimpleHandler evOk, string custom, SimpleHandler evCustom);
            void MessageBox_List(List<string> list, int current, string caption, SelectItemEventHandler ev);
            void MessageBox_Chromecast(List<ChromecastDeviceInfo> list, int current, string caption, SelectShromecastItemEventHandler ev);

            /// <summary>
            /// The handle of the main window, for an engine that draws into it (desktop).
            /// </summary>
            nint GetMainWinHandleForEngineStart();
            /// <summary>
            /// Creates the player of that kind for the engine's player manager.
            /// </summary>
            UIC.Engines.ProgEngine.UIPlayerForProgEngine.IEnginePlusImpBase IMediaPlayerPlusOwner_CreatePlusPlayer(UIC.Engines.ProgEngine.UIPlayerForProgEngine.MediaPlayerPlus.IMediaPlayerPlusOwner owner, UIC.Engines.ProgEngine.UIPlayerForProgEngine.EUIPlayerType type);
            /// <summary>
            /// Creates the platform media player behind a MediaPlayerPlus.
            /// </summary>
            CPC.Engines.MP.BaseUIPlayerImplementation IMediaPlayerPlusOwner_CreatePlayerImplementation(UIC.Engines.ProgEngine.UIPlayerForProgEngine.MediaPlayerPlus.MediaPlayerOwnerForEngine owner);
            /// <summary>
            /// What the engine the host runs can decode itself.
            /// </summary>
            CPCEngineCodecsCaps GetEngineCodecsCaps();
        }

        public interface ICpcUICApi {
            UI.IUIMainApi GetMainActivityApi();
            void MessageBox_Error(string caption, string text);
            void MessageBox_Dlg(string caption, string text, SimpleHandler ev);
            void MessageBox_Tooltip(string text);
            bool PlaybackUI_IsPlayback();
            EVideoPanelMode PlaybackUI_LastPanelMode();
            void CloseDialog_Show();
            void PopupChannelProperties_Show(Channel channel);
            bool IptvBlindSearchScanDlg(BlindSearchIPTVProvider prov);
        }

        /// <summary>
        /// Receives the zero-based position of the entry chosen from the list shown by
        /// MessageBox_List.
        /// </summary>
        public delegate void SelectItemEventHandler(int index);
        public delegate void SelectShromecastItemEventHandler(List<ChromecastDeviceInfo> list, int index);
        public delegate void SimpleHandler();

        /// <summary>
        /// Stays null until Init runs; a caller that dereferences it earlier gets a
        /// NullReferenceException.
        /// </summary>
        public static ICpcOwnerApi Owner = null;
        /// <summary>
        /// Init does not touch this field, so it is only set by direct assignment.
        /// </summary>
        public static ICpcUICApi UICOwner = null;

        public static void Init(ICpcOwnerApi backapi) {
            Owner = backapi;
        }


        /// <summary>
        /// Host saving takes priority; the local file write below is used only when no owner has
        /// been registered.
        /// </summary>
        public static void SafeSaveText(string fname, string text, bool isAppnedOrNew) {
            if (Owner != null)
                Owner.SaveTextHandler(fname, text, isAppnedOrNew);
            else {
                try {
                    // With isAppnedOrNew false, FileMode.CreateNew throws if the file already
                    // exists, and the catch below then drops the text. FileShare.Read lets other
                    // readers open the file while it is being written.
                    using (var fs = new FileStream(fname, isAppnedOrNew ? FileMode.Append : FileMode.CreateNew, FileAccess.Write, FileShare.Read)) {
                        // The three-byte header goes out only while the stream is empty, so
                        // appending to a non-empty file never puts it in the middle of the text.
                        if (fs.Length == 0)
                            fs.Write(new byte[] { 0xEF, 0xBB, 0xBF }, 0, 3);
                        byte[] a = Encoding.UTF8.GetBytes(text);
                        fs.Write(a, 0, a.Length);
                    }
                } catch {
                    ;
                }
            }
        }
    }
}
