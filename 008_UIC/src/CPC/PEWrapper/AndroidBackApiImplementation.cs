/*
 * Implements the callback API that the providers engine uses to reach the UI layer, plus a sync
 * controller that runs delegates on the UI thread. Some members forward to the current engine
 * graph, the engine platform API, customization settings, localization and message boxes. Many
 * others, mostly the Win_ channel-list and tree members, are empty or return null, false or a
 * default object. Localized strings go through GetLocName, which maps engine string IDs to UI
 * localization keys before Loc looks them up.
 */
using System;
using BaseEngine;
using BaseTypes;
using Providers;
using DeviceInfo = BaseEngine.DeviceInfo;

namespace CPC.PEWrapper 
{
	public class AndroidBackApiImplementation	: ProvidersEngine.IProviderEngineBackApi, BaseTypes.ISyncController
	{
		/// <summary>
		/// Two steps: GetLocName turns the engine's string ID into a localization key, and Loc then
		/// translates that key.
		/// </summary>
		public string GetLocString(ProvidersEngine.EStrings v) {
			return Loc.GetString(GetLocName(v));
		}
		/// <summary>
		/// Two-letter code of the language of the UI's localization.
		/// </summary>
		public string Get2CharsIDOfLocalization() {
			return Loc.DefaultLanguageID.GetLanguageID2();
		}
		/// <summary>
		/// Makes no sound.
		/// </summary>
		public void ErrorBeep() {
		}
		/// <summary>
		/// Only shows a "Downloading" message with the URL, if the OSD can show one; nothing else
		/// happens here.
		/// </summary>
		public void ActionList_ClipDownloadDialog(string url) {			
			CPC.OSD.BaseOSDManager._mBase.ShowMsgInfoTextIfPossible(Loc.GetString("Downloading") + " " + url);
		}
		/// <summary>
		/// Does anything only when the ProgDVB engine is possible. Errors are written to the
		/// startup log and not rethrown.
		/// </summary>
		public void StartNotNetworkDevices(System.Collections.Generic.List<DeviceInfo.DevDllNameID> list) {
			if (CPC.Customization.GlobalUI.IsProgDVBEnginePossible) {
				try {
					UIC.Engines.ProgEngine.EnginePlatformApi pa = UIC.UicApi.Owner.GetAdcEngines().GetEnginePlatformApi();
					if (pa != null) pa.StartDevices(list);
				} catch(Exception ex) {
					Tools.StartupLog.stWriteLine("Error! StartDevices crash." + ex.ToString());
				}
			}
		}
		/// <summary>
		/// Returns null when no graph is current.
		/// </summary>
		public BaseEngine.SubChannelsUrlCollection GetSubChannelUrlCollecttion(BaseTypes.DeviceID devID) {
			CPC.Engines.BaseXtvGraph engine = CPC.Engines.Main.GetCurrentGraph();
			if (engine == null) return null;
			return engine.XtvGraph_GetSubChannels(devID);
		}
		/// <summary>
		/// Returns an empty list when the engine is not possible, the platform API is null, or the
		/// call throws.
		/// </summary>
		public System.Collections.Generic.List<DeviceInfo.DeviceInfo> GetNotNetworkDeviceList(bool onlyStarted) {
			System.Collections.Generic.List<DeviceInfo.DeviceInfo> l = new System.Collections.Generic.List<DeviceInfo.DeviceInfo>();
			if (CPC.Customization.GlobalUI.IsProgDVBEnginePossible) {
				try {
					UIC.Engines.ProgEngine.EnginePlatformApi pa = UIC.UicApi.Owner.GetAdcEngines().GetEnginePlatformApi();
					if (pa != null) l = pa.GetNotNetDevices(onlyStarted);
				} catch(Exception ex) {
					Tools.StartupLog.stWriteLine("Error! GetNotNetworkDeviceList crash." + ex.ToString());
				}
			}
			return l;
		}
		public BaseTypes.Channel GetCurrentChannel() {
			return CPC.Engines.Main.GetCurrentChannel();
		}
		public void StopCurrentChannel() {
			// Does nothing while any recording is active; otherwise it switches the current
			// channel using stop parameters.
			if (CPC.Engines.Main.IsAnyRecords()) return;
				CPC.Engines.Main.SetCurrentChannel(CPC.Engines.SetChannelParams.ParamsForStop());
		}
		/// <summary>
		/// Re-applies the current playback parameters, which restarts the same channel; does
		/// nothing when there are none.
		/// </summary>
		public void RefreshCurrentChannel() {
			CPC.Engines.SetChannelParams sp = CPC.Engines.Main.GetCurrentPlaybackParams();
			if (sp != null) {
				CPC.Engines.Main.SetCurrentChannel(sp);
			}
		}	
		public void DoScanProviders(System.Collections.Generic.List<Provider> providers) {
		}	
		public bool ShowScanAfterUpdateDialog(string text) {
			return false;
		}		
		public void ShowErrorMessageBox(string text) {
			CpcApi.UICOwner.MessageBox_Error(Loc.GetString("Caption_Error"), text);
		}		
		/// <summary>
		/// Both listed pages fall through without opening anything, and other pages are ignored as
		/// well.
		/// </summary>
		public void ShowOptionsAfterErro(ProvidersEngine.EOptionsPages page) {
			switch(page) {
			case ProvidersEngine.EOptionsPages.None:
				break;
			case ProvidersEngine.EOptionsPages.Files_Records_None:
				break;
			}
		}	
		/// <summary>
		/// Queues a message box on the UI thread. Confirming it opens the IPTV options dialog,
		/// which needs prov to be a CustomListProvider, since the plain cast throws
		/// InvalidCastException for any other provider type.
		/// </summary>
		public void AsyncShowProviderLoginErrorMessageBox(Provider prov) {
			CpcApi.Owner.Threads_UIRun(() => {
				CpcApi.UICOwner.MessageBox_Dlg(prov.GetCaption(), Loc.GetString("Permission problem msg"),
					() =>{
						PEMain.st.Dialogs.IptvOptionsDlg(null, (CustomListProvider)prov, null);
					}
				);
			});
		}
		public System.Collections.Generic.List<Channel> Win_ChList_Load2(string path, string psw, ref bool request_sort) {
			return null;
		}
		public System.Collections.Generic.List<Channel> Win_ChList_RawLoad2(string path) {
			return null;
		}
		public void Win_ChList_SaveChannelList2(string path,System.Collections.Generic.List<Channel> list, string psw) {
		}
		public bool Win_ChList_QuickSaveChannelUnsafe2(string path, Channel ch, int index) {
			return false;
		}
		public System.Text.Encoding Win_GetTextFileEncoding(string fname) {
			return ProgDvbCommon.CodepageDetector.GetTextFileEncoding(fname);
		}
		public System.Text.Encoding Win_GetBytesArrayEncoding(byte[] block, System.Text.Encoding defEncoding) {
			return ProgDvbCommon.CodepageDetector.GetBytesArrayEncoding(block, defEncoding);
		}
		/// <summary>
		/// The out parameter must still be assigned, so p is set to null before reporting failure.
		/// </summary>
		public bool Win_ChList_LoadTree(string file_name, ref bool it_is_old_format, out BaseTypes.ChannelsTreeFormat.TreeParams p, System.Collections.Generic.List<BaseTypes.ChannelsTreeFormat.TreeNode> l, System.Collections.Generic.List<ETunerTypes> types) {
			p = null;
			return false;
		}
		public void Win_ChList_SaveTree(string file_name, BaseTypes.ChannelsTreeFormat.TreeParams p, System.Collections.Generic.List<BaseTypes.ChannelsTreeFormat.TreeNode> list) {
		}
		/// <summary>
		/// Returns a new default ProxyParams for both values of forInternet.
		/// </summary>
		public BaseEngine.ProxyParams GetProxyParams(bool forInternet) {
			return new BaseEngine.ProxyParams();
		}
		/// <summary>
		/// The only directory is the configured record path.
		/// </summary>
		public System.Collections.Generic.List<string> GetRecordDirectores() {
			System.Collections.Generic.List<string> l = new System.Collections.Generic.List<string>();
			l.Add(CPC.Engines.EnginesSettings.RecordPath);
			return l;
		}
		/// <summary>
		/// Creates the record path if needed and returns it as a folder; no prompt is shown.
		/// </summary>
		public NoPCL.PclFolder GetRecordDirectoryAndAsk() {
			CPC.Helpers.MyFolders.CheckAndCreateRecordPath();
			return NoPCL.API.Owner.Folder_FromPath(CPC.Engines.EnginesSettings.RecordPath);					
		}
		/// <summary>
		/// The blind-search IPTV provider is added first, then the current customization appends
		/// its own.
		/// </summary>
		public void AddCustomMetaProviders(System.Collections.Generic.List<Providers.Devices.NetProviders.MetaProvider> list) {
			list.Add(Providers.Devices.NetProviders.g_BlindSearchIPTV);
			CPC.Customization.Manager.Current.AddCustomMetaProviders(list);
		}
		public void GetForcedDevices(System.Collections.Generic.List<DeviceIDWT> forceEnabledList) {
			CPC.Customization.Manager.Current.GetForcedDevices(forceEnabledList);
		}	
		/// <summary>
		/// Unmatched values fall back to the enum name, so Loc receives that name as the key. For
		/// example, SaveData maps to "Saving data".
		/// </summary>
		string GetLocName(ProvidersEngine.EStrings v) {			
switch(v) {
case ProvidersEngine.EStrings.Device__Empty: return "NewDeviceTree_Node_Empty";
case ProvidersEngine.EStrings.LNB__Universal: return "LNB_TYPE_KU_Universal";
case ProvidersEngine.EStrings.LNB__Circular: return "LNB_TYPE_KU_Circular";
case ProvidersEngine.EStrings.LNB__C_Band: return "LNB_TYPE_C_Band";
case ProvidersEngine.EStrings.LNB__C_Band_Bandstacked: return "LNB_TYPE_C_Band_Bandstacked";
case ProvidersEngine.EStrings.Device__Multiswitch: return "NewDeviceTree_Node_Multiswitch";
case ProvidersEngine.EStrings.Device__Switch: return "NewDeviceTree_Node_Switch";
case ProvidersEngine.EStrings.Device__Positioner: return "NewDeviceTree_Actions_Positioner";
case ProvidersEngine.EStrings.Provider__NoSource: return "Provider_NoSource";
case ProvidersEngine.EStrings.VodSort__SortByCaption: return "Vod_SortByCaption";
case ProvidersEngine.EStrings.VodSort__SortByIMDb: return "Vod_SortByIMDb";
case ProvidersEngine.EStrings.VodSort__SortByKinoPoisk: return "Vod_SortByKinoPoisk";
case ProvidersEngine.EStrings.VodSort__SortByYear: return "Vod_SortByYear";
case ProvidersEngine.EStrings.VodSort__SortByDateInProviderBase: return "Vod_SortByDateInProviderBase";
case ProvidersEngine.EStrings.VodSort__Series: return "Vod_Series";
case ProvidersEngine.EStrings.VodSort__Year: return "Vod_Year";
case ProvidersEngine.EStrings.VodSort__Country: return "Vod_Country";
case ProvidersEngine.EStrings.VodSort__Directors: return "Vod_Director";
case ProvidersEngine.EStrings.VodSort__Scenario: return "Vod_Scenario";
case ProvidersEngine.EStrings.VodSort__Actors: return "Vod_Actors";
case ProvidersEngine.EStrings.VodSort__Awards: return "Vod_Awards";
case ProvidersEngine.EStrings.UserCategory__Favorites: return "ChannelListCaption_Favorites";
case ProvidersEngine.EStrings.UserCategory__MostPopular: return "ChannelListCaption_MostPopular";
case ProvidersEngine.EStrings.UserCategory__Recorded: return "ChannelListCaption_Recorded";
case ProvidersEngine.EStrings.Update__DownloadedReport: return "DownloadedReport";
case ProvidersEngine.EStrings.Update__FileDownloadErrorMsg: return "Error_downloading_file";
case ProvidersEngine.EStrings.Update__ErrorNoFileLocal: return "Error_No_File_Exists";
case ProvidersEngine.EStrings.Update__ImportingFile: return "EPG_Import_Importing_file";
case ProvidersEngine.EStrings.Update__DownloadingState_DigitalTV_Tables: return "DownloadingState_DigitalTV_Tables";
case ProvidersEngine.EStrings.Update__DownloadingState_Guide: return "DownloadingState_Guide";
case ProvidersEngine.EStrings.Update_ConnectError: return "Update_ConnectError";
case ProvidersEngine.EStrings.Update__ImportChannelsReport: return "ImportChannelsReport";
case ProvidersEngine.EStrings.Device__InternetRadio: return "InternetRadio_ListCaption";
case ProvidersEngine.EStrings.Device__InternetTV: return "InternetTV_ListCaption";
case ProvidersEngine.EStrings.Device__InternetUserList: return "InternetUserList_ListCaption";
case ProvidersEngine.EStrings.Update__NoNewVerion:return "Update_NoNewVerion";
case ProvidersEngine.EStrings.Update__NewIptvList: return "Update_NewIptvList";
case ProvidersEngine.EStrings.Devices__IPTV_Client: return "IPTV_Client";
case ProvidersEngine.EStrings.Devices__Custom_List_of_Internet_channels: return "Custom_List_of_Internet_channels";
case ProvidersEngine.EStrings.Devices__IPTV_Blind_Search: return "IPTV blind search";
case ProvidersEngine.EStrings.SaveData: return "Saving data";
default: return v.ToString();
}

		}



		/// <summary>
		/// A null delegate is logged and ignored. Otherwise the call is queued for the UI thread
		/// and this method returns without waiting.
		/// </summary>
		public void SyncController_BeginInvoke(Delegate method, object[] args) {
			if (method == null) {
				ProgDvbCommon.UILog.Log("BeginInvoke. method=0");
				return;
			}
			CpcApi.Owner.Threads_UIRun(()=> {
				method.DynamicInvoke(args);
			});
		}
		/// <summary>
		/// Blocks the calling thread until the UI thread has run the delegate. Called from the UI
		/// thread itself, it waits on its own queued work. If the delegate throws, the event is
		/// still set and the wait ends.
		/// </summary>
		public void SyncController_Invoke(Delegate method, object[] args) {
			if (method == null) {
				ProgDvbCommon.UILog.Log("Invoke. method=0");
				return;
			}
			// A ManualResetEvent stays signaled once Set, so every WaitOne after the delegate
			// finishes returns at once.
			System.Threading.ManualResetEvent Event = new System.Threading.ManualResetEvent(false);
			CpcApi.Owner.Threads_UIRun(()=> {
				try {
					method.DynamicInvoke(args);
				} finally {
					Event.Set();
				}
			});
			Event.WaitOne();
			Event.WaitOne();
		}
		/// <summary>
		/// Never runs the delegate: it only logs an error and returns null.
		/// </summary>
		public object SyncController_Invoke2(Delegate method, object[] args) {
			ProgDvbCommon.UILog.Log("Error! SyncController_Invoke2");
			return null;
		}

	}
}
