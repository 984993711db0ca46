/*
 * Fetches the engine's AboutEngineInfo on first request and keeps it in a static field, returning
 * that object on later calls.
 */
using BaseEngine;

namespace UIC.Engines.ProgEngine
{
	public class EngineParamsCache
	{
		#region m_AboutEngineInfo
		static AboutEngineInfo _AboutEngineInfo = null;
		public static AboutEngineInfo GetAboutEngineInfo()
		{
			if (_AboutEngineInfo == null)
			{
				_AboutEngineInfo = UicApi.Owner.GetAdcEngines().GetEnginePlatformApi().GetAboutEngineInfo();
			}
			return _AboutEngineInfo;
		}
		#endregion
	}
}
