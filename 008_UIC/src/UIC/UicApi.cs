/*
 * Static link between the UI layer and the platform host. Init stores the host in Owner and
 * installs a CPCWrapperUIC as CpcApi.UICOwner. It must run before any code here uses UicApi.Owner,
 * such as the timer callbacks that post work through Threads_UIRun. The nested interfaces group
 * the host services: sound cues, OS-specific calls, playback engines and codecs, Chromecast,
 * dialogs, settings, localization and threading. The delegates type the callbacks that the folder,
 * file and channel dialogs invoke.
 */
using System;
using System.Collections.Generic;
using System.Text;
using BaseTypes;
using CPC;
using CPC.Actions;
using CPC.Engines;
using CPC.Helpers;
using CPC.UI;
using CPC.UI.MenuPanels;
using static CPC.UIOptions;
using NoPCL;
using UIC.Engines.ProgEngine;
using UIC.PopupDialogs;
using UIC.UIElemetModels;
using static UIC.UIManager.PlaybackPanelManager;
using EngineScannerApi = BaseEngineCP.EngineScannerApi;
using ProgEngine = CPC.Engines.ProgEngine;

namespace UIC
{
	public class UicApi
	{
		/// <summary>
		/// Stays null until Init is called.
		/// </summary>
		public static IUicOwnerApi Owner;
		/// <summary>
		/// Values returned by MultiWindow_GetFullscreenMode.
		/// </summary>
		public enum EFullScreenMode
		{
			Fullscreen,
			LessThenFullScreen,
			SmallWindowLikeAndroidPip
		}

		public static void Init(IUicOwnerApi o)
		{
			Owner = o;
			CpcApi.UICOwner = new CPCWrapperUIC();
		}

		public interface IUicOwnerApi
		{
			void MessageBeep();
			IUISound GetUiSoundApi();
			IOsDepended GetOSDepended();
			IAdcEngines GetAdcEngines();
			IChromecastApi GetChromecastApi();
			void PopupBaseUIElemetsDlg(EUIElementsDialogID id, DialogParams p);
			void ShowCustomListDlg(List<string> list, int current, string caption, CpcApi.SelectItemEventHandler onSelect, bool notReturnFocusAfterSelect=false);
			void SelectFolder(string folder, SelectFolderEventHandler SelectFolderEvent);
			void SelectFileDlg(string folder, string extMask, SelectFolderEventHandler SelectChannelEvent, bool notReturnFocusAfterSelect=false);
			void ShowChannelSelectionDlg(ChannelID chID, SelectChannelEventHandler SelectChannelEvent);
			void MessageBox_Tooltip(string text);
			void AddPurchaseItemIfNeed(List<MenuPanelItem> list);
			void UpdateFontSize();
			void ApplyTheme();
			void ApplySkin();
			int GetCurrentOsdTransparency();
			void FocusToBackButton();
			ELockOrientation GetLockOrientation();
			void SetLockOrientation(ELockOrientation o);
			Dictionary<string, string> Localization_GetItems(out string selected, string currentLocalization);
			void Localization_Set(string id);
			void EnableLogs(ELog lm);
			void RefreshChannelAfterUpdateSettings();
			void LoadSettingsAfterImportConfigs();
			void InstallApk(string fname);
			PclFolder GetDownloadFolder();
			void AddOSInfo(StringBuilder sb);
			/// <summary>
			/// Used by AutoHideMenuPanel and ChannelSearchManager to move work from timer callbacks
			/// onto the UI thread.
			/// </summary>
			void Threads_UIRun(Action action);
			/// <summary>
			/// LeftMenuPanelCaptionModel.back_Click2 queues its back action through this method
			/// instead of Threads_UIRun.
			/// </summary>
			void Threads_AlwaysAsyncUIRun(Action action);
			bool Threads_IsAppNotStoped();
			IPlaybackPanelBase CreatePlaybackPanel(bool isRadio);
			void BackgroudManager_OnChangeMode(EVideoPanelMode mode);
			bool MultiWindow_IsSupported();
			EFullScreenMode MultiWindow_GetFullscreenMode();
			void MultiWindow_SetFullscreen(bool v);
			bool MyKeyProcessor(MyKeycode k, bool isDown, int RepeatCount);
		}
		/// <summary>
		/// Engine services: start and stop, capability checks, codec text and lists, native codec
		/// dialogs, external player package, device identifiers, and the platform and scanner APIs.
		/// </summary>
		public interface IAdcEngines
		{
			void OnStart();
			void OnStop();
			void AudioAndroidOnExit();
			string GetEngineModeCaption(EnginesSettings.EEngine m);
			bool IsProgEnginePossible();
			bool IsProgEngineLoaded();
			bool IsAmcodecPossible();
			bool IsMediaCodecsPossible();
			ProgEngine.ECodecPossible GetCodecsPossible();
			void GetCodecsText(string header, StringBuilder sb, bool NeedAudio);
			List<string> GetCodecList(EChannelCodecClass type, bool onlySupporttedByEngine);
			bool WinCodecs_ShowNativeCondecDialog(string caption, string id);
			Dictionary<string, string> WinCodecs_GetGraphCodecs();
			Dictionary<string, string> GetExtPlayersListPkgToCaption(out string currentPkg);
			string ExternalPlayer_GetPackageName();
			void ExternalPlayer_SetPackageName(string s);
			string GetMAC();
			string GetSerialNumber();
			EnginePlatformApi GetEnginePlatformApi();
			EngineScannerApi GetScannerAPI();
		}
		/// <summary>
		/// Chromecast availability, device listing, enable state and the cast button click, where
		/// longPress tells a long press apart from a short one.
		/// </summary>
		public interface IChromecastApi
		{
			bool Chromecast_IsPossible();
			int Chromecast_GetDevicesList(List<ChromecastDeviceInfo> list);
			int Chromecast_AllowedDevicesCount();
			bool Chromecast_IsEnabled();
			void Chromecast_SetEnabled(bool v);
			void Chromecast_CastClick(bool longPress);
		}
		/// <summary>
		/// VirtKeyboard_IsVisible is polled every second by AutoHideMenuPanel to keep the menu open
		/// while typing.
		/// </summary>
		public interface IOsDepended
		{
			bool OpenURL(string s);
			void DumpAndroidLogToFile();
			string GetClipboardLine();
			void SetClipboardLine(string s);
			bool VirtKeyboard_IsVisible();
			void SetWaitingMouseCursor(bool en);
		}
		/// <summary>
		/// LeftMenuPanelCaptionModel plays the direction cues on key-down only.
		/// </summary>
		public interface IUISound
		{
			void PlayLeft();
			void PlayRight();
			void PlayUp();
			void PlayDown();
			void PlayClick();
			void ImpossibleMove();
			void PlayError();
		}

		/// <summary>
		/// Callback types passed to SelectFolder, SelectFileDlg and ShowChannelSelectionDlg. The
		/// third, RenameEventHandler, carries the new text and a caller tag.
		/// </summary>
		public delegate void SelectFolderEventHandler(string folder);
		public delegate void SelectChannelEventHandler(ChannelID ch);
		public delegate void RenameEventHandler(string newText, object tag);
	}
}
