/*
 * Links the prog-engine graph to a UI media player. The constructor keeps the graph, and
 * CreatePlayer asks the CPC owner for a plus player built with this object as owner. That player
 * calls back through the IMediaPlayerPlusOwner method to obtain its platform implementation. URL
 * playback, surface, pause, time-shift stop, volume and equalizer calls are then forwarded to the
 * player held in _m, so CreatePlayer must run before any of them. Several overrides simply pass
 * through to the base manager.
 */
using System;
using UIC.Engines.ProgEngine.UIPlayerForProgEngine;
using BaseEngineCP;
using BaseEngine;
using static UIC.Engines.ProgEngine.UIPlayerForProgEngine.MediaPlayerPlus;
using BaseTypes;
using CPC.Engines;

namespace UIC.Engines
{
    public class UIPlayerForProgEngineManager : Manager, IMediaPlayerPlusOwner
    {
        /// <summary>
        /// The same graph that the constructor also hands to the base manager.
        /// </summary>
        public ProgEngine.ProgDvbEngineGraph _Engine;

        internal UIPlayerForProgEngineManager(ProgEngine.ProgDvbEngineGraph en, ProgEngine.EnginePlatformApi api) : base(en, api) 
        {
            _Engine = en;
        }

        public bool IsPipSupported()
        {
            // The picture-in-picture window is the host window's multi-window mode.
            return UicApi.Owner.MultiWindow_IsSupported();
        }
        public override void CreatePlayer(EUIPlayerType uitype)
        {
            // Passing this object in lets the new player reach IMediaPlayerPlusOwner_CreatePlayr
            // below.
            _m = CPC.CpcApi.Owner.IMediaPlayerPlusOwner_CreatePlusPlayer(this, uitype);
        }

        #region IMediaPlayerPlusOwner


        public CPC.Engines.MP.BaseUIPlayerImplementation IMediaPlayerPlusOwner_CreatePlayr(MediaPlayerOwnerForEngine owner)
        {
            return CPC.CpcApi.Owner.IMediaPlayerPlusOwner_CreatePlayerImplementation(owner);
        }
        #endregion

        override public void BeforeSetChannel(EChannelPlaybackModeTag mode, int setChannelID, Channel ch)
        {
            base.BeforeSetChannel(mode, setChannelID, ch);
        }

        public void PlayUrl(int setChannelID, string url, bool froceStop)
        {
            _m.PlayUrl(setChannelID, url, froceStop);
        }

        public void SetSurface(MySurfaceWrapper s, String debugStr)
        {
           _m.SetSurface(s);
        }

        public override void OnStopChannel()
        {
            base.OnStopChannel();
        }

        public bool Engine_Pause(GraphID id)
        {
            return _m.Engine_Pause();
        }

        public void Engine_StopBeforUseTimeShift()
        {
            _m.Engine_StopBeforUseTimeShift();
        }

        public override void SetVideoPanelInterface(IVideoPanelOfPlayer ipi)
        {
            base.SetVideoPanelInterface(ipi);
        }

        public override void ChangePlaybackMode(int setChID, EChannelPlaybackModeTag mode)
        {
            base.ChangePlaybackMode(setChID, mode);
        }

        public void SetVolume(float volumeLog, float volumeLine)
        {
            _m.Engine_SetVolume(volumeLog, volumeLine);
        }


        /// <summary>
        /// isPossibleNow is filled in by the player's own equalizer call and returned to the caller
        /// unchanged.
        /// </summary>
        public IEqualizerImplementation Engine_GetEqualizer(bool force, out bool isPossibleNow, IEqualizerImplementation engineApi)
        {
            return _m.Engine_GetEqualizer(force, out isPossibleNow, engineApi);
        }
    }

}
