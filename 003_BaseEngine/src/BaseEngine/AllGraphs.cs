/*
 * Engine-wide switches with no Graph instance behind them, each forwarded straight to the global
 * platform API. The two video settings are sent with GraphID.Invalid() instead of a real graph ID.
 */
using System;
using BaseTypes;
using BaseEngineCP;

namespace BaseEngine
{
	public class AllGraphs
	{
		public static void ResetParentControlDialogMode()
		{
			BaseEngineCP.IEnginePlatformApi.g_EnginePlatformApi.EnAPI_Video_SetParam( GraphID.Invalid(), BaseEngineCP.IEnginePlatformApi.EVideoParamID.ParentControlDialogMode, 0);
		}

		public static void MultiChannelRendering(bool renderAllWindows)
		{
			// The flag travels as 1 or 0 in the integer video parameter, the same encoding
			// ResetParentControlDialogMode uses for its 0.
			BaseEngineCP.IEnginePlatformApi.g_EnginePlatformApi.EnAPI_Video_SetParam( GraphID.Invalid(), BaseEngineCP.IEnginePlatformApi.EVideoParamID.MultiChannelRendering, renderAllWindows ? 1 : 0);
		}

		public static bool Record_SetClipParameters(RecordProcessID id, string fname, System.DateTime endTime, int finishaction)
		{
			return BaseEngineCP.IEnginePlatformApi.g_EnginePlatformApi.EnAPI_Record_SetClipParameters(id, fname, endTime, finishaction);
		}

		public static void SetSyncRecordMode(bool en)
		{
			BaseEngineCP.IEnginePlatformApi.g_EnginePlatformApi.EnAPI_SetSyncRecordMode(en);
		}
	}
}
