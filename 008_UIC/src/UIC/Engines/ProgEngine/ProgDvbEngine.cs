/*
 * Adapts a native playback platform, reached through EnginePlatformApi, to the host's engine
 * interface. Engine_Init pre-initialises and starts the platform, initialises the graph,
 * subscribes the scheduler's record-state handler, applies language and audio delay, hands the
 * graph to the shared audio settings and starts a one-second timer. Every channel switch, whether
 * direct or from a resolved OTT URL, goes through SetChannelJniHelper. That helper records the
 * request, turns the channel and provider parameters into strings, maps the playback tag to an
 * engine mode and sends the call. Suspend and stop undo the timer, subscription and scanner, and
 * Engine_OnResume either resumes the native engine or replays the last recorded request.
 */
using System;
using System.Collections.Generic;
using CPC;
using CPC.Customization;
using CPC.Engines;
using BaseTypes;
using BaseEngine;
using BaseEngine.DeviceInfo;
using ProgDvbCommon;
using System.Timers;
using System.Threading;
using CPC.Helpers;
using Providers;
using static CPC.Engines.BaseXtvGraph;
using EngineScannerApi = BaseEngineCP.EngineScannerApi;
using GraphPlaybackInfo = BaseEngineCP.GraphPlaybackInfo;

namespace UIC.Engines.ProgEngine
{
    public class ProgDvbEngine : CPC.Engines.BaseXtvEngine, Providers.OTTBase.IGetUrlBaseCommandResult
    {
        public static string EngineName
        {
            get { return CPC.Engines.PlaybackModesConsts.ProgDVBEngineName; }
        }


        private ProgDvbEngineGraph _Graph;
        private EnginePlatformApi _EnginePlatformApi;
        internal AndroidEngineEqualizer _AndroidEngineEqualizer;                                       

        /// <summary>
        /// Created and loaded from UIOptions.Ini on first read, then shared by every instance
        /// because the field is static; creation is not locked.
        /// </summary>
        public static AudioProcessorSettings APSettings
        {
            get
            {
                if ( _APSettings== null)
                {
                    _APSettings = new AudioProcessorSettings();
					_APSettings.Load(UIOptions.Ini, null);
                }
                return _APSettings;
            }
        }
        private static AudioProcessorSettings _APSettings = null;

        /// <summary>
        /// Pre-incremented for each set-channel call, so the first request carries 2; the same ID
        /// goes to the player manager and the native call.
        /// </summary>
        private int m_IDOfSetChannelOperation = 1;


        public ProgDvbEngine(int graphid, out bool ok, ref string err, bool bChromecastPlus, EnginePlatformApi api)
        {
            _EnginePlatformApi = api;
            _Graph = new ProgDvbEngineGraph(graphid, api);

            // Reading the property forces the static settings to be created and loaded, so
            // _APSettings is non-null for the equalizer below and for Engine_Init.
            var tmp = APSettings;
            // ok is always true here and err is never written.
            ok = true;
            _AndroidEngineEqualizer = new AndroidEngineEqualizer(_APSettings);
            _bChromecastPlus = bChromecastPlus;
		}

        private System.Timers.Timer _Timer;


        /// <summary>
        /// Creates the timer only while none exists; StopOrSuspend disposes and nulls it, so a
        /// later resume builds a new one. Elapsed fires on a thread-pool thread.
        /// </summary>
        private void StartTimer()
        {
            if (_Timer == null)
            {
                _Timer = new System.Timers.Timer();
                _Timer.Interval = 1000;
                _Timer.Elapsed += new System.Timers.ElapsedEventHandler(OnTimer);
                _Timer.Start();
            }
        }

		#region IGetUrlBaseCommandResult Members

		/// <summary>
		/// Called when an OTT URL lookup completes. A null or empty URL is ignored; otherwise the
		/// URL is written into the channel copy, the provider is looked up by channel ID and tuner
		/// type, and playback is started in Ott_LocalDash mode.
		/// </summary>
		public void IGetUrlBaseCommandResult_OnFinish(Provider prov, Providers.OTTBase.GetUrlBaseParams prms, string url)
		{
			if (string.IsNullOrEmpty(url))
				return;

			prms.CopyOfChannel.m_Url = url;

            Provider prov2 = TvSourcesManager._m.FlexyFindProviderForChannelID(prms.CopyOfChannel.m_ID, 
                                                                               prms.CopyOfChannel.m_TunerType, Providers.TvSourceItem.EObjectFindMode.Full2);
			if(prov2 == null)
			{
                UILog.Log("Error! No provider for channel!2");
                return;
            }

			ProviderParams cpp = prov2.ProviderParams;
            SetChannelJniHelper(prms.CopyOfChannel, cpp, BaseEngine.ESetChildChannelMode.Ott_LocalDash, (EChannelPlaybackModeTag)prms.ForcePlaybackWay);
		}
		#endregion
		#region IBaseXtvEngine implementation
        /// <summary>
        /// Last request passed to SetChannelJniHelper, replayed by Engine_OnResume after a full
        /// suspend; all are default until the first request, and a null channel replays as a stop.
        /// </summary>
        BaseTypes.Channel _LastSetlChannel;
        BaseEngine.ProviderParams _LastSetChannelParams;
        ESetChildChannelMode _LastSetChannelMode;
        EChannelPlaybackModeTag _LastForcePlaybackWayt;

        public bool Engine_SetChannel(BaseTypes.Channel ch, BaseEngine.ProviderParams pp, BaseTypes.EChannelPlaybackModeTag forcePlaybackWay)
        {
            // The graph hooks bracket the native call; SpeedArchive is notified whether or not the
            // switch succeeded.
            _Graph.XtvGraph_BeforeSetChannel(ch, pp);
            bool b = SetChannelJniHelper(ch, pp, ESetChildChannelMode.Normal, forcePlaybackWay);
            _Graph.XtvGraph_AfterSetChannel();
            SpeedArchive.OnSetChannel();
            return b;
        }


        public bool Engine_PlaybackFile(string fname, bool isTest, ref BaseTypes.Channel channelForUpdate)
        {
            // On failure channelForUpdate is left unchanged; on success it is replaced with engine
            // channel 0.
            if (!_EnginePlatformApi.EnAPI_PlaybackFile(fname, isTest))
                return false;

            channelForUpdate = _EnginePlatformApi.EnAPI_GetEngineChannel(0);
            return true;
        }

        public BaseXtvGraph Engine_GetCurrentGraph()
        {
            return _Graph;
        }


        bool _bChromecastPlus;

        private bool SetChannelJniHelper(BaseTypes.Channel ch, BaseEngine.ProviderParams pp, ESetChildChannelMode mode, 
                                         EChannelPlaybackModeTag forcePlaybackWay)
        {
            // Recorded before the stop check, so a stop request is also what a later resume
            // replays.
            _LastSetlChannel = ch;
            _LastSetChannelParams = pp;
            _LastSetChannelMode = mode;
            _LastForcePlaybackWayt = forcePlaybackWay;

            // A channel with no URL and SID 0 counts as "no channel". For example, URL "" with SID
            // 0 stops playback, while URL "" with SID 5 goes on to the native call. Stopping
            // always reports success.
            if (ch == null || (String.IsNullOrEmpty(ch.m_Url) && ch.m_ID.m_SID == 0))
            {
                _Graph._UIPlayerForProgEngineManager.OnStopChannel();
                _EnginePlatformApi.EnAPI_StopChannel(_Graph.GetID());
                return true;
            }


            // The Chromecast-plus flag from the constructor overrides the per-channel tag.
            EChannelPlaybackModeTag tmp1 =  _bChromecastPlus ? EChannelPlaybackModeTag.ChromecastPlus : PlaybackEnginesManager.GetChannelPlaybackTag(ch, forcePlaybackWay);
          
            _Graph._UIPlayerForProgEngineManager.BeforeSetChannel(tmp1, ++m_IDOfSetChannelOperation, ch);

            String analogStr = JniTextConvertor.ProviderParamsToJni(pp, EnginesSettings.BufferingMS);
            String channelStr = JniTextConvertor.JniFromChannel(ch);
            String extFoelds = JniTextConvertor.ChannelExtFieldsParamsToJni(pp, ch);

            var playbackMode = EEnginePlayBackMode.None;

            // Tags with no case here leave the mode at None.
            switch (tmp1)
            {
                case EChannelPlaybackModeTag.FFmpegTV:
					playbackMode = EEnginePlayBackMode.FFmpegTV;
					break;

                case EChannelPlaybackModeTag.MediaPlayer:
					playbackMode = EEnginePlayBackMode.OpenMAX;
					break;

                case EChannelPlaybackModeTag.AndroidMediaPlayer:
					playbackMode = EEnginePlayBackMode.MediaCodec;
					break;

                case EChannelPlaybackModeTag.AMLCodec:
					playbackMode = EEnginePlayBackMode.AMCodec;
					break;

                case EChannelPlaybackModeTag.MediaPlayerPlus:
					playbackMode = EEnginePlayBackMode.MediaPlayerPlus;
					break;

                case EChannelPlaybackModeTag.ChromecastPlus:
					playbackMode = EEnginePlayBackMode.ChromecastPlus;
					break;

				case EChannelPlaybackModeTag.ExternalPlayerPlus:
					playbackMode = EEnginePlayBackMode.ExternalPlayerPlus;
					break;
			}

			// The return value becomes the graph ID; a negative value means failure.
			int ret = _EnginePlatformApi.EnAPI_SetChannel(channelStr, analogStr, extFoelds, 0, (int)playbackMode, m_IDOfSetChannelOperation);

            _Graph.XtvSetGraphID(ret);

            return ret >= 0;
        }


        public bool Engine_IsSubtitlesPossible()
        {
            return true;
        }

        public bool Engine_IsAudioSwitchPossible()
        {
            return true;
        }

        public bool Engine_IsEqualizerPossible()
        {
            return true;
        }

		/// <summary>
		/// Static, so it is shared across instances; Engine_OnSuspend writes it and Engine_OnResume
		/// reads it.
		/// </summary>
		private static bool _SuspendedWithBackgroudChannel = false;

		/// <summary>
		/// When playback continues in the background, the native channel is left running. The
		/// timer, the record-state handler, the graph state and the scanner are torn down in both
		/// cases.
		/// </summary>
		private void StopOrSuspend(bool isStillWorkingInBackground)
		{
			if (!isStillWorkingInBackground)
				_EnginePlatformApi.EnAPI_StopChannel(0);


			if (_Timer != null)
			{
				_Timer.Stop();
				_Timer.Dispose();
				_Timer = null;
			}

			StaticProgEngineEvents.UpdateRecordState_RemoveEvent(CPCScheduler._m.OnUpdateRecordStateProc);

			_Graph.StopOrSuspend(isStillWorkingInBackground);

			_EnginePlatformApi._ScannerAPI.Destroy();
		}

        /// <summary>
        /// Each step returns false with err at the first failure, which leaves later steps undone.
        /// The graph must be initialised before it is handed to the audio settings.
        /// </summary>
        public bool Engine_Init(ref string err)
        {
			bool b = _EnginePlatformApi.PreinitIfNeed(MyFolders.GetLogsPath(), (int)CPC.UIOptions.LogEnabled, ref err);
			if (!b)
				return false;

			b = _EnginePlatformApi.Start(Manager.EngineCustomMode, Manager.EngineCustomModeParams, ref err);
			if (!b)
				return false;

			_Graph.Init(this);

			StaticProgEngineEvents.UpdateRecordState_AddEvent(CPCScheduler._m.OnUpdateRecordStateProc);

			Engine_ApplyPreferredLngAndAudioDelay();
		


			_APSettings.SetIAudioProcessorParams(_Graph);
			_APSettings.AfterStartEngine();
			StartTimer();
            return true;
        }

        public void Engine_ApplyPreferredLngAndAudioDelay()
        {
            _EnginePlatformApi.EnAPI_SetPreferredLng(UIOptions.PreferredAudioStream1.UIntValue, 
                                                     Manager.Current.GetDefault_BoolValue(BaseCustom.EBool.SelectNotAc3AudioIfPossible),
                                                     EnginesSettings.AudioDelayMS);
        }

        /// <summary>
        /// The channel is stopped through StopOrSuspend before the platform itself is stopped, and
        /// the graph is disconnected last.
        /// </summary>
        public void Engine_Stop()
        {
            StopOrSuspend(false);


            _EnginePlatformApi.EnAPI_Stop();

			_Graph.DisconnectEngine();
		}



        /// <summary>
        /// After a suspend with a background channel, the native engine is resumed in place;
        /// otherwise the last recorded request is sent again.
        /// </summary>
        public void Engine_OnResume()
        {
			if (_SuspendedWithBackgroudChannel)
            {
                _EnginePlatformApi.EnAPI_NativeEngineResume();
			}
            else
            {
                SetChannelJniHelper(_LastSetlChannel, _LastSetChannelParams, _LastSetChannelMode, _LastForcePlaybackWayt);
            }
                
            // Removed first, so that a resume without a suspend before it adds no second handler.
            StaticProgEngineEvents.UpdateRecordState_RemoveEvent(CPCScheduler._m.OnUpdateRecordStateProc);
            StaticProgEngineEvents.UpdateRecordState_AddEvent(CPCScheduler._m.OnUpdateRecordStateProc);
            StartTimer();
        }

        public void Engine_OnSuspend(bool isStillWorkingInBackground)
        {
            // Teardown comes before EnAPI_EngineSuspend. The flag is stored afterwards so that the
            // next resume picks the matching path.
            StopOrSuspend(isStillWorkingInBackground);

            if (isStillWorkingInBackground)
                _EnginePlatformApi.EnAPI_EngineSuspend();

			_SuspendedWithBackgroudChannel = isStillWorkingInBackground;
            _Graph.DisconnectEngine();
		}




        public EngineScannerApi Engine_GetScannerAPI()
        {
            return _EnginePlatformApi._ScannerAPI;
        }


        public TeletextApi Engine_GetTeletextAPI()
        {
            return _EnginePlatformApi._TeletextAPI;
        }

        public void Engine_ApplySettings()
        {
			_EnginePlatformApi.ApplySettings(Manager.EngineCustomMode, Manager.EngineCustomModeParams);
		}



        public List<DeviceInfo> Engine_GetNotNetDevices(bool onlyStarted)
        {
            return _EnginePlatformApi.GetNotNetDevices(onlyStarted);
        }

        public bool Engine_StartDevices(List<DevDllNameID> list)
        {
            return _EnginePlatformApi.StartDevices(list);
        }

        #endregion 







        /// <summary>
        /// Runs once a second on a thread-pool thread while the timer exists.
        /// </summary>
        internal void OnTimer(Object source, EventArgs e)
        {
            GraphPlaybackInfo.UpdateStaticByTimer();
        }


    }
}
