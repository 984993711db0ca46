/*
 * Drives the engine's lifecycle and reads engine-wide state through the global platform API. Start
 * checks the entry assembly name before EnAPI_Start, Stop halts the engine and Finalization
 * unregisters the back API; buffer and sync-recording state are read with ID 0.
 */
using System;
using System.Reflection;
using BaseTypes;
using BaseEngineCP;

namespace BaseEngine
{
	public class StaticEngine
	{
		public static void OnChangeAppState(EApplicationState state)
		{
			BaseEngineCP.IEnginePlatformApi.g_EnginePlatformApi.EnAPI_Engine_OnAppState(state);
		}

		/// <summary>
		/// Engine start
		/// </summary>
		public static bool Start()
		{
			try
			{
				// Start returns false without touching the engine when the entry assembly's file
				// name lacks prog in any letter case; if the check throws, for example with no
				// entry assembly, startup continues.
				if (System.IO.Path.GetFileName(Assembly.GetEntryAssembly().Location).ToLower().IndexOf("prog") < 0)
					return false;
			}
			catch
			{
			}

			return BaseEngineCP.IEnginePlatformApi.g_EnginePlatformApi.EnAPI_Start();
		}

		/// <summary>
		/// Engine stop
		/// </summary>
		public static void Stop()
		{
			BaseEngineCP.IEnginePlatformApi.g_EnginePlatformApi.EnAPI_Stop();
		}

		/// <summary>
		/// Finalization
		/// </summary>
		public static void Finalization()
		{
			BaseEngineCP.IEnginePlatformApi.g_EnginePlatformApi.EnAPI_UnregistrationBackApi();
		}

		public static BuffersStatus GetBufferStatus()
		{
			string js = BaseEngineCP.IEnginePlatformApi.g_EnginePlatformApi.EnAPI_ThGetState(0, BaseEngineCP.IEnginePlatformApi.EStateMode.BuffersInfo);
			return BaseEngineCP.IEnginePlatformApi.g_StringToEngineBaseConvertor.JniToBuffersStatus(js);
		}

		public static bool IsSyncRecording()
		{
			string js = BaseEngineCP.IEnginePlatformApi.g_EnginePlatformApi.EnAPI_ThGetState(0, BaseEngineCP.IEnginePlatformApi.EStateMode.IsSyncRecording);
			// Only the exact reply 1 counts as true.
			return js != null && js == "1";
		}
	}
}
