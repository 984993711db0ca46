using BaseEngine;
using BaseEngine.DeviceInfo;
using BaseTypes;
using System.Collections.Generic;

namespace BaseEngineCP
{
	/// <summary>
	/// Callers rely on the per-member rules below: a false from channel or file playback means the
	/// engine must be recreated, and the getters marked as possibly null must be checked.
	/// </summary>
	public interface BaseXtvEngine
	{
		/// <summary>
		/// returns false and sets err if we could not init engine
		/// </summary>
		bool Engine_Init(EngineInitParams p, ref string err);

		/// <summary>
		/// Stop must kill/release everything
		/// </summary>
		void Engine_Stop();

		/// <summary>
		/// OnResume and OnSuspend may NOT(!) do a real stop/close all - they should just pause it (and make this IF work)
		/// 
		/// On real stop/release should be Stop() used !
		/// </summary>
		void Engine_OnResume();
		/// <summary>
		/// Same pause-only rule as Engine_OnResume; the flag tells the engine whether the
		/// application keeps running in the background.
		/// </summary>
		void Engine_OnSuspend(bool isStillWorkingInBackground);

		/// <summary>
		/// return false if we dont have any graph available ANYMORE - engine must be REcreated
		/// </summary>
		bool Engine_SetChannel(Channel ch, ProviderParams pp, EChannelPlaybackModeTag forcePlaybackWay);

		/// <summary>
		/// return false if we dont have any graph available ANYMORE - engine must be REcreated
		/// </summary>
		bool Engine_PlaybackFile(string fname, bool isTest, ref Channel channelForUpdate);

		/// <summary>
		/// might return null!
		/// </summary>
		BaseXtvGraph2 Engine_GetCurrentGraph();

		/// <summary>
		/// Capability checks for the current engine, to be asked before offering subtitle,
		/// audio-track or equalizer features.
		/// </summary>
		bool Engine_IsSubtitlesPossible();
		bool Engine_IsAudioSwitchPossible();
		bool Engine_IsEqualizerPossible();

		/// <summary>
		/// might return null!
		/// </summary>
		EngineScannerApi Engine_GetScannerAPI();

		/// <summary>
		/// might return null!
		/// </summary>
		TeletextApi Engine_GetTeletextAPI();

		/// <summary>
		/// onlyStarted limits the list to devices already started.
		/// </summary>
		List<DeviceInfo> Engine_GetNotNetDevices(bool onlyStarted);
		bool Engine_StartDevices(List<DevDllNameID> list);

		void Engine_ApplySettings();

		/// <summary>
		/// used only with EngineFile(for movies)
		/// </summary>
		void Engine_ApplyPreferredLngAndAudioDelay(LanguageID lngID, bool notSelectAC3ifPossible, int audioDelay);
	}
}
