/*
 * Device-level engine calls that need no Graph instance: tuner signal state, attribute checks,
 * DiSEqC positioner commands, PAT-based channel scanning and blind-scan steps. Text replies from
 * the engine are turned into typed results by g_StringToEngineBaseConvertor.
 */
using System.Collections.Generic;
using BaseTypes;
using BaseEngineCP;

namespace BaseEngine
{
	public class StaticDevice
	{
		public static SignalInfo GetTunerState(BaseTypes.DeviceID deviID)
		{
			string js = BaseEngineCP.IEnginePlatformApi.g_EnginePlatformApi.EnAPI_ThGetState(deviID.All, BaseEngineCP.IEnginePlatformApi.EStateMode.TunerStateForDevice);
			return BaseEngineCP.IEnginePlatformApi.g_StringToEngineBaseConvertor.JniToTimeTunerStatus(js);  
		}

		/// <summary>
		/// Same parser as the device overload, but the state is requested for a graph through its
		/// UnsafeID cast to uint.
		/// </summary>
		public static SignalInfo GetTunerState(GraphID grID)
		{
			string js = BaseEngineCP.IEnginePlatformApi.g_EnginePlatformApi.EnAPI_ThGetState((uint)grID.UnsafeID, BaseEngineCP.IEnginePlatformApi.EStateMode.TunerStateForGraph);
			return BaseEngineCP.IEnginePlatformApi.g_StringToEngineBaseConvertor.JniToTimeTunerStatus(js);
		}

		public static bool StaticCheckAttributes(BaseTypes.DeviceID dev, DeviceInfo.EAttributes attr)
		{
			// Any non-zero engine result means the attribute is present.
			return BaseEngineCP.IEnginePlatformApi.g_EnginePlatformApi.EnApi_Device_StaticCheckAttributes(dev, attr) != 0;
		}


		public static bool DoDiseqCommand(BaseTypes.DeviceID devid, EDiseq12PositionerCmd cmd, int param)
		{
			return BaseEngineCP.IEnginePlatformApi.g_EnginePlatformApi.EnApi_Device_Diseq_DoCommand(devid, cmd, param);
		}


		public static bool PlaytimeParser_PatParserScanNewChannels(BaseTypes.DeviceID devid, System.Collections.Generic.Dictionary<int, int> list)
		{
			return BaseEngineCP.IEnginePlatformApi.g_EnginePlatformApi.EnApi_Device_PlaytimeParser_PatParserScanNewChannels(devid, list);
		}


		public static BlindScannerStepResult BlindScanStep(BlindScannerStepParams2 tr)
		{
			string profParams = BaseEngineCP.IEnginePlatformApi.g_StringToEngineBaseConvertor.ProviderParamsToJni(tr.m_ProviderParams);
			// Builds a ||-separated request, e.g. frequency 11000, vertical, minimum symbol rate
			// 27500 and step 4000 give frq11000||pol1||msr27500||stp4000.
			string ss = string.Format("frq{0}||pol{1}||msr{2}||stp{3}", tr.m_Frequency, tr.m_IsVerticalPolarisation ? 1 : 0, tr.m_MinSymbolRate, tr.m_Step);
			string js = BaseEngineCP.IEnginePlatformApi.g_EnginePlatformApi.EnAPI_Scanner_BlindStep(profParams, ss);
			// A null or empty reply yields null instead of a parsed result.
			if (string.IsNullOrEmpty(js))
				return null;
			return BaseEngineCP.IEnginePlatformApi.g_StringToEngineBaseConvertor.JniToBlindScannerStepResult(js);
		}
		
	}
}
