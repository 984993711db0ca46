/*
 * Routes channel playback to one of several player implementations behind IEnginePlusImpBase and
 * swaps them when a channel's playback mode changes. Manager maps the mode to a player type,
 * destroys the current implementation when the type differs, and has the subclass create the new
 * one. It then replays the remembered video panel and channel ID onto that implementation.
 * InEngine hands the work to the engine platform API and surface requests, while MediaPlayerPlus
 * creates a media player lazily on the UI thread under a lock and either stops or destroys it when
 * playback ends.
 */
using BaseEngine;

using BaseTypes;


using CPC.Engines;
using CPC.Engines.MP;
using MySurfaceWrapper = BaseEngineCP.MySurfaceWrapper;


namespace UIC.Engines.ProgEngine.UIPlayerForProgEngine
{
    /// <summary>
    /// Holds the active implementation in _m. SetPlayerType calls CreatePlayer and callers use _m
    /// straight after it, so an override has to assign the new implementation to _m.
    /// </summary>
    public abstract class Manager : IEnginePlusImpOwner
    {
        public IEnginePlusImpBase _m = null;
        /// <summary>
        /// Kept so a newly created implementation can be given the same panel in
        /// ChangePlaybackMode.
        /// </summary>
        IVideoPanelOfPlayer _LastIVideoPanelOfPlayer = null;

        private ProgDvbEngineGraph _ProgDvbEngine = null;
        protected EnginePlatformApi _EnginePlatformApi = null;

        public Manager(ProgDvbEngineGraph en, EnginePlatformApi api)
        {
            _ProgDvbEngine = en;
            _EnginePlatformApi = api;
            // Starts in InEngine mode, so _m is set before the first BeforeSetChannel.
            _m = new InEngine(api);
        }

        /// <summary>
        /// Announces channel ID 10 and then plays a null URL with that same ID. For MediaPlayerPlus
        /// the recorded ID becomes 10, the ID check in PlayUrl passes, and the null URL with force
        /// true destroys the player. For InEngine the null URL recreates and resends the surface.
        /// </summary>
        public virtual void OnStopChannel()
        {
            _m.BeforeSetChannel(10, null);
            _m.PlayUrl(10, null, true);
        }

        /// <summary>
        /// Modes not listed here, including any added later, fall back to InEngine.
        /// </summary>
        private EUIPlayerType GetPlayerType(EChannelPlaybackModeTag mode)
        {
            switch (mode)
            {
                case EChannelPlaybackModeTag.MediaPlayerPlus:
                    return EUIPlayerType.MediaPlayerPlus;

                case EChannelPlaybackModeTag.ExternalPlayer:
                    return EUIPlayerType.ExternalPlayer;

                case EChannelPlaybackModeTag.Chromecast:
                    return EUIPlayerType.Chromecast;

                default:
                    return EUIPlayerType.InEngine;
            }
        }

        /// <summary>
        /// Returns true only when a new implementation was created. The old one is destroyed first,
        /// so two implementations never hold the player at once.
        /// </summary>
        private bool SetPlayerType(EUIPlayerType uitype)
        {
            if (_m == null || _m.GetUIPlayerType() != uitype)
            {
                if (_m != null)
                {
                    _m.Destroy();
                }

                CreatePlayer(uitype);

                return true;
            }

            return false;
        }
        /// <summary>
        /// Stored even when no implementation exists, so it can be reapplied after a switch.
        /// </summary>
        public virtual void SetVideoPanelInterface(IVideoPanelOfPlayer ipi)
        {
            _LastIVideoPanelOfPlayer = ipi;
            if (_m != null)
            {
                _m.SetVideoPanelInterface(ipi);
            }
        }

        /// <summary>
        /// Unlike ChangePlaybackMode, this does not reapply the remembered video panel to a newly
        /// created implementation.
        /// </summary>
        public virtual void BeforeSetChannel(EChannelPlaybackModeTag mode, int setChannelID, Channel ch)
        {
            EUIPlayerType uitype = GetPlayerType(mode);

            SetPlayerType(uitype);

            _m.BeforeSetChannel(setChannelID, ch);
        }
        

        // ********** --- Mediaplayer changeMode --- **********

        public abstract void CreatePlayer(EUIPlayerType uitype);

        /// <summary>
        /// Acts only when the player type really changes. The new implementation then gets the
        /// remembered panel and is told the current channel from Main, so its channel-ID check
        /// accepts later PlayUrl calls for setChID.
        /// </summary>
        public virtual void ChangePlaybackMode(int setChID, EChannelPlaybackModeTag mode)
        {
            EUIPlayerType uitype = GetPlayerType(mode);

            if (SetPlayerType(uitype))
            {
                Log.g_EngineLog.WriteLine("ChangePlaybackMode to " + mode.ToString());

                if (_LastIVideoPanelOfPlayer != null)
                {
                    _m.SetVideoPanelInterface(_LastIVideoPanelOfPlayer);
                }
                _m.BeforeSetChannel(setChID, Main.GetCurrentChannel());
            }
        }

        /// <summary>
        /// Ignored unless the engine is in playback or buffering and the state is Ready or
        /// Buffering. Example: Buffering with 40 calls SetBufferingStateIfNeed(true), then sets the
        /// engine status to Buffering with 40.
        /// </summary>
        public void EnginePlusImpOwner_SetState(bool sameThread, ENetworkConnectionStatus state, int buffering)
        {
            if (!_ProgDvbEngine.Status.IsPlaybackOrBuffering)
            {
                return;
            }
            if (state != ENetworkConnectionStatus.Ready && state != ENetworkConnectionStatus.Buffering)
            {
                return;
            }

            _m.SetBufferingStateIfNeed(state == ENetworkConnectionStatus.Buffering);

            if (sameThread)
            {
                _ProgDvbEngine.Status.SetState(state, buffering);
            }
            else
            {
                // Status updates from other threads are marshalled onto the UI thread.
                CPC.CpcApi.Owner.Threads_UIRun(() =>
                {
                    _ProgDvbEngine.Status.SetState(state, buffering);
                });
            }
        }
    }

    /// <summary>
    /// Plays through the engine itself, so most of its members are empty.
    /// </summary>
    public class InEngine : IEnginePlusImpBase
    {
        private EnginePlatformApi _EnginePlatformApi = null;
        public InEngine(EnginePlatformApi api)
        {
            _EnginePlatformApi = api;

            // A new surface is requested as soon as this mode is entered.
            Main.DoRequestRecreateOfSurface();
        }
        public EUIPlayerType GetUIPlayerType()
        {
            return EUIPlayerType.InEngine;
        }

        public void BeforeSetChannel(int lastSetChannelID, Channel ch)
        {
        }

        /// <summary>
        /// Only a null URL has an effect: on the UI thread it recreates the surface and passes it
        /// to the platform API. Non-null URLs, the channel ID and the force flag are ignored.
        /// </summary>
        public void PlayUrl(int setChannelID, string url, bool froceStop)
        {
            Log.g_EngineLog.WriteLine("UIPlayURL in InEngine mode");

            if (url == null)
            {
                CPC.CpcApi.Owner.Threads_AlwaysAsyncUIRun(() =>
                {
                    Main.DoRequestRecreateOfSurface();
                    MySurfaceWrapper surface = Main.RequestSendOfSurface();
                    _EnginePlatformApi.EnAPI_SetSurface(surface);
                });
            }
        }

        public void SetSurface(MySurfaceWrapper surface)
        {
            _EnginePlatformApi.EnAPI_SetSurface(surface);
        }

        public void Engine_SetVolume(float volumeLog, float volumeLine)
        {
            // Only the linear volume is used, scaled to a percentage and truncated: 0.5 gives 50
            // and 0.999 gives 99.
            _EnginePlatformApi.EnAPI_SetVolume_loc((int)(volumeLine * 100.0f));
        }

        public bool Engine_Pause()
        {
            return _EnginePlatformApi.EnAPI_Pause(0);
        }

        public IEqualizerImplementation Engine_GetEqualizer(bool force, out bool isPossibleNow, IEqualizerImplementation engineApi)
        {
            EnginePlatformApi.EAPState st = _EnginePlatformApi.EnAPI_AP_IsPressent();

            isPossibleNow = st == EnginePlatformApi.EAPState.Present;

            // Returns engineApi for any state other than the enum's default value. isPossibleNow
            // is true only for Present.
            return st != default(EnginePlatformApi.EAPState) ? engineApi : null;
        }
        
        public void Destroy()
        {
        }

        public void Engine_StopBeforUseTimeShift()
        {
        }

        public void SetBufferingStateIfNeed(bool buffering)
        {
        }

        public void SetVideoPanelInterface(IVideoPanelOfPlayer ipi)
        {
        }
    }


    /// <summary>
    /// Wraps a lazily created BaseUIPlayerImplementation, obtained from the owner, that is used for
    /// MediaPlayerPlus mode.
    /// </summary>
    public class MediaPlayerPlus : IEnginePlusImpBase
    {
        public interface IMediaPlayerPlusOwner
        {
            BaseUIPlayerImplementation IMediaPlayerPlusOwner_CreatePlayr(MediaPlayerOwnerForEngine owner);
        }
        private IMediaPlayerPlusOwner _Owner = null;
        MySurfaceWrapper _LastSurface = null;
        /// <summary>
        /// Lock object that guards _Player and _LastSurface across UI-thread and caller-thread
        /// access.
        /// </summary>
        private object _cs = 1;
        /// <summary>
        /// Channel ID from the last BeforeSetChannel. PlayUrl drops requests made for a different
        /// channel.
        /// </summary>
        private int _LastSetChannelID = 0;
        private BaseUIPlayerImplementation _Player = null;
        private IVideoPanelOfPlayer _LastVideoPanelOfPlayer = null;
        private MediaPlayerOwnerForEngine _MediaPlayerOwnerForEngine = null;

        private IMySurfaceEvents _IMySurfaceEvents = null;

        public MediaPlayerPlus(IMediaPlayerPlusOwner own, IMySurfaceEvents sev)
        {
            _Owner = own;
            _IMySurfaceEvents = sev;
        }

        public void SetVideoPanelInterface(IVideoPanelOfPlayer ipi)
        {
            _LastVideoPanelOfPlayer = ipi;
            if (_Player != null)
            {
                _Player.intSetVideoPanelInterface(ipi);
            }
        }


        public EUIPlayerType GetUIPlayerType()
        {
            return EUIPlayerType.MediaPlayerPlus;
        }

        public void BeforeSetChannel(int lastSetChannelID, Channel ch)
        {
            _LastSetChannelID = lastSetChannelID;
        }

        public void PlayUrl(int setChannelID, string url, bool froceStop)
        {
            Log.WriteLine("");
            Log.WriteLine("------ MediaPlayer + PlayUrl " + (url == null ? "null" : (url + (froceStop ? " -force" : "no force"))));

            // Negative IDs bypass the check. Example: with 5 recorded, PlayUrl(4, url) is skipped,
            // while PlayUrl(-1, url) proceeds.
            if (_LastSetChannelID != setChannelID && setChannelID >= 0)
            {
                Log.WriteLine(string.Format("!!!!!!!!!! Skip play {0} (must be {1}) !!!!!!!!!!!!!!!!!!!! {2}", setChannelID, _LastSetChannelID, url == null ? "null" : url));
                Log.WriteLine("");
                return;
            }

            if (url == null)
            {
                StopIfNeed(froceStop);
            }
            else
            {
                CPC.CpcApi.Owner.Threads_UIRun(() =>
                {
                    lock (_cs)
                    {
                        if (_Player == null)
                        {
                            // Each new player gets a fresh owner, which starts with its play state
                            // unset.
                            _MediaPlayerOwnerForEngine = new MediaPlayerOwnerForEngine(_IMySurfaceEvents);

                            _Player = _Owner.IMediaPlayerPlusOwner_CreatePlayr(_MediaPlayerOwnerForEngine);
                            if (_LastVideoPanelOfPlayer != null)
                            {
                                _Player.intSetVideoPanelInterface(_LastVideoPanelOfPlayer);
                            }
                            Audio._m.UpdateVolume();
                        }

                        // "pause" and "play" are commands, not URLs. They act on the player and
                        // return without starting playback, creating a player first if none
                        // exists.
                        if(url == "pause")
                        {
                            _Player.DoPause();
                            return;
                        }
                        if (url == "play")
                        {
                            _Player.DoPlay();
                            return;
                        }

                        if (_Player != null)
                        {
                            if (_MediaPlayerOwnerForEngine != null)
                            {
                                // Clears the play state so the next Ready report from this stream
                                // is passed to the platform API again.
                                _MediaPlayerOwnerForEngine._bPlayState = false;
                            }
                            _Player.Play(new BaseUIPlayerImplementation.PlayParams(url, null));
                            // Reapplies the last surface given to SetSurface, so a player created
                            // after the surface arrived still renders to it.
                            _Player.SetSurface(_LastSurface, false);
                        }
                    }
                });
            }
        }

        public void Engine_StopBeforUseTimeShift()
        {
            StopIfNeed(true);
        }

        public bool Engine_Pause()
        {
            // Pauses through the global default platform API, not through the player.
            return EnginePlatformApi.g_DefaultEnginePlatformApi.EnAPI_Pause(0);
        }

        /// <summary>
        /// The surface is remembered even without a player, so PlayUrl can apply it later. A null
        /// surface tells an existing player that its surface is gone.
        /// </summary>
        public void SetSurface(MySurfaceWrapper surface)
        {
            lock (_cs)
            {
                _LastSurface = surface;
                if (_Player != null)
                {
                    if (surface == null)
                    {
                        _Player.OnDestorySurface();
                    }
                    else
                    {
                        _Player.SetSurface(surface, false);
                    }
                }
            }
        }

        public void SetBufferingStateIfNeed(bool buffering)
        {
        }


        /// <summary>
        /// Only the logarithmic volume reaches the player.
        /// </summary>
        public void Engine_SetVolume(float volumeLog, float volumeLine)
        {
            lock (_cs)
            {
                if (_Player != null)
                {
                    _Player.SetVolume(volumeLog);
                }
            }
        }
        public IEqualizerImplementation Engine_GetEqualizer(bool force, out bool isPossibleNow, IEqualizerImplementation engineApi)
        {
            lock (_cs)
            {
                // Stays false when no player exists, because the method then returns null.
                isPossibleNow = false;

                return _Player == null ? null : _Player.GetOrCreaeteEqualizer(force, out isPossibleNow);
            }
        }

        public void Destroy()
        {
            StopIfNeed(true);
        }
        /// <summary>
        /// Detaches the player under the lock, then does the slow work asynchronously on the UI
        /// thread. When not forced and bSavePictureFromPreviousChannel is set, the player is put
        /// back and only stopped, so the next URL reuses it and the last picture stays. Otherwise
        /// the player is destroyed and the next PlayUrl creates a new one.
        /// </summary>
        private void StopIfNeed(bool force)
        {
            BaseUIPlayerImplementation old;
            lock (_cs)
            {
                old = _Player;
                _Player = null;
            }
            if (old != null)
            {
                if(force == false && EnginesSettings.bSavePictureFromPreviousChannel)
                {
                    _Player = old;
                    CPC.CpcApi.Owner.Threads_AlwaysAsyncUIRun(() =>
                    {
                        if (old != null)
                        {
                            old.MPStop();
                            if (_MediaPlayerOwnerForEngine != null)
                            {
                                _MediaPlayerOwnerForEngine._bPlayState = false;
                            }
                        }
                    });
                }
                else
                {
                    CPC.CpcApi.Owner.Threads_AlwaysAsyncUIRun(() =>
                    {
                        if (old != null)
                        {
                            old.DestroyMediaPlayer("StopIfNeed");
                        }
                    });
                }
            }
        }

        public class MediaPlayerOwnerForEngine : BaseUIPlayerImplementation.IMediaPlayerImpOwner
        {
            private IMySurfaceEvents _IMySurfaceEvents = null;

            public MediaPlayerOwnerForEngine(IMySurfaceEvents sev)
            {
                _IMySurfaceEvents = sev;
            }

            /// <summary>
            /// Static, so shared by every owner instance. -1 means no buffering has been reported;
            /// otherwise it holds the last buffering value that was sent.
            /// </summary>
            static int _BufferingOrMinux = -1;
            internal bool _bPlayState = false;
            /// <summary>
            /// Sends only changes. Example: Buffering 30 reports 30, and a second Buffering 30
            /// sends nothing. Ready then reports -1 and resets the value, and a further Ready sends
            /// nothing until buffering or a cleared play state.
            /// </summary>
            public void IMediaPlayerImpOwner_SetState(bool sameThread, ENetworkConnectionStatus state, int buffering)
            {
                switch (state)
                {
                    case ENetworkConnectionStatus.Ready:
                        if (_bPlayState == false || _BufferingOrMinux >= 0)
                        {
                            _bPlayState = true;
                            _BufferingOrMinux = -1;
                            EnginePlatformApi.g_DefaultEnginePlatformApi.EnAPI_MediaPlayerPlusPlayState(-1);
                        }
                        break;

                    case ENetworkConnectionStatus.Buffering:
                        {
                            if (_BufferingOrMinux != buffering)
                            {
                                _BufferingOrMinux = buffering;
                                EnginePlatformApi.g_DefaultEnginePlatformApi.EnAPI_MediaPlayerPlusPlayState(buffering);
                            }
                            break;
                        }
                }
            }

            /// <summary>
            /// Returns the surface events that MediaPlayerPlus passed in when it created this
            /// owner.
            /// </summary>
            public IMySurfaceEvents IMediaPlayerImpOwner_GetVideoPanelOfPlayer()
            {
                return _IMySurfaceEvents;
            }

            public void IMediaPlayerImpOwner_SetErrorFromProvider(string extra)
            {

            }
        }
        
    }
}
