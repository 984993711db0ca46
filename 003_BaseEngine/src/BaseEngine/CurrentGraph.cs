/*
 * Static queries and commands aimed at the currently selected graph, addressed by
 * GraphID.Current() or its UnsafeID. Most state reads ask EnAPI_ThGetState for a mode and hand the
 * returned text to g_StringToEngineBaseConvertor, which builds the typed result. The
 * critical-message and playback-file reads instead pass ID 0 and return the engine's string
 * unparsed.
 */
using System;
using BaseTypes;
using BaseEngineCP;

namespace BaseEngine
{
	public class CurrentGraph
	{
		public static BaseTypes.Channel GetCurrentChannel()
		{
			string js = BaseEngineCP.IEnginePlatformApi.g_EnginePlatformApi.EnAPI_Graph_GetChannel(GraphID.Current());
			// The reply is converted by String2Channel, the same path Graph.GetCurrentChannel uses
			// for its own ID.
			return BaseEngineCP.IEnginePlatformApi.g_StringToEngineBaseConvertor.String2Channel(js);
		}

		public static MediaProperties GetMediaProperties(bool isShort)
		{
			string js = BaseEngineCP.IEnginePlatformApi.g_EnginePlatformApi.EnAPI_ThGetState((uint)GraphID.Current().UnsafeID, isShort ? BaseEngineCP.IEnginePlatformApi.EStateMode.MediaParamsShort : BaseEngineCP.IEnginePlatformApi.EStateMode.MediaParamsLong);
			// A null reply becomes an empty string before parsing; the other parsers in this class
			// receive the reply as it came.
			return BaseEngineCP.IEnginePlatformApi.g_StringToEngineBaseConvertor.JniToMediaProperties(js == null ? "" : js);
		}

		public static TimeShiftStatus GetTimeShiftStatus()
		{
			string js = BaseEngineCP.IEnginePlatformApi.g_EnginePlatformApi.EnAPI_ThGetState((uint)GraphID.Current().UnsafeID, BaseEngineCP.IEnginePlatformApi.EStateMode.Timeshift);
			return BaseEngineCP.IEnginePlatformApi.g_StringToEngineBaseConvertor.JniToTimeShiftStatus(js);
		}

		public static string Debug_GetCriticalMessageText()
		{
			return BaseEngineCP.IEnginePlatformApi.g_EnginePlatformApi.EnAPI_ThGetState(0, BaseEngineCP.IEnginePlatformApi.EStateMode.CriticalMessage);
		}

		public static string GetPlaybackFileName()
		{
			return BaseEngineCP.IEnginePlatformApi.g_EnginePlatformApi.EnAPI_ThGetState(0, BaseEngineCP.IEnginePlatformApi.EStateMode.PlaybackFileName);
		}

		public static BaseEngineCP.IEnginePlatformApi.EAPState AP_IsPressent()
		{
			return BaseEngineCP.IEnginePlatformApi.g_EnginePlatformApi.EnAPI_AP_IsPressent();
		}

		public static System.IntPtr GetTimeshiftIcon(System.DateTime t)
		{
			return BaseEngineCP.IEnginePlatformApi.g_EnginePlatformApi.EnAPI_Graph_GetTimeshiftIconUtc(t);
		}

		public static void UpdatePmtAgain()
		{
			BaseEngineCP.IEnginePlatformApi.g_EnginePlatformApi.EnAPI_Graph_UpdatePmtAgain(GraphID.Current());
		}

		public static bool SetEcmPid(int pid)
		{
			return BaseEngineCP.IEnginePlatformApi.g_EnginePlatformApi.EnAPI_Graph_SetECMPid(GraphID.Current(), pid);
		}

		public static InputTrafficInformation GetInputTrafficInformation()
		{
			string js = BaseEngineCP.IEnginePlatformApi.g_EnginePlatformApi.EnAPI_ThGetState((uint)GraphID.Current().UnsafeID, BaseEngineCP.IEnginePlatformApi.EStateMode.InpurtTraffic);
			return BaseEngineCP.IEnginePlatformApi.g_StringToEngineBaseConvertor.JniToInputTrafficInformation(js);
		}
	}
}
