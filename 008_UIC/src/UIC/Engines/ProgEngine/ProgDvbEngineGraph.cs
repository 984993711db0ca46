/*
 * Adapts one playback graph of the ProgDvb engine to the player framework: graph commands such as
 * close, select, record, pause, seek, volume, track choice and spectrum calls are forwarded to
 * EnginePlatformApi with this graph's ID, or to the player manager created in the constructor.
 * Init subscribes nine engine callbacks and StopOrSuspend removes the same nine, so the two calls
 * must be paired. Init also sets the owner engine that XtvGraph_GetEngine and the equalizer lookup
 * depend on. Callbacks that touch channels, providers or message boxes are marshalled to the UI
 * thread. Playback state is shared through the static GraphPlaybackInfo.LastVaule snapshot and
 * Status, and surface events hand the drawing surface to the player manager.
 */
using System;
using System.Text;
using System.Collections.Generic;

using EPG;
using BaseTypes;
using BaseEngine;
using ProgDvbCommon;

using CPC;
using CPC.Engines;
using MySurfaceWrapper = BaseEngineCP.MySurfaceWrapper;
using GraphPlaybackInfo = BaseEngineCP.GraphPlaybackInfo;
using Helpers = CPC.Helpers;

namespace UIC.Engines.ProgEngine
{
	public class ProgDvbEngineGraph : BaseXtvGraph, IMySurfaceEvents, IAudioProcessorParams
	{
		/// <summary>
		/// Aspect ratio reported by XtvGraph_GetRatio; it takes the value from each video-size
		/// callback and goes back to the default ratio before every channel change.
		/// </summary>
		Ratio _AutoRatio;
		/// <summary>
		/// The player manager is created here with this graph as its argument, but _OwnerEngine
		/// stays null until Init runs.
		/// </summary>
		public ProgDvbEngineGraph(int graphID, EnginePlatformApi api) : base(graphID)
		{
			_EnginePlatformApi = api;
			_UIPlayerForProgEngineManager = _EnginePlatformApi.CreatePlayerForProgEngineManager(this);
		}
		
		/// <summary>
		/// Panel currently attached; it is told about engine connect and disconnect, video size and
		/// render init, and is skipped whenever it is null.
		/// </summary>
		IVideoPanelOfPlayer _VideoPanelOfPlayer;
		
		public UIPlayerForProgEngine.Manager _UIPlayerForProgEngineManager;
		EnginePlatformApi _EnginePlatformApi;
		ProgDvbEngine _OwnerEngine;
		
		/// <summary>
		/// Subscribing twice without a StopOrSuspend in between adds each handler a second time,
		/// because multicast delegates keep duplicates, and every event would then be handled
		/// twice.
		/// </summary>
		internal void Init(ProgDvbEngine ownerEngine)
		{
			_OwnerEngine = ownerEngine;
			// Tuner status and media properties come from the static StaticProgEngineEvents hub;
			// the other seven callbacks are registered on the platform's back API.
			StaticProgEngineEvents.TunerStatusChanged_AddEvent(BackApi_TunerStatusChanged);
			_EnginePlatformApi._BackApi.VideoSizeChanged_AddEvent(BackApi_VideoSizeChanged);
			_EnginePlatformApi._BackApi.NotSupportedChannel_AddEvent(BackApi_NotSupportedChannel);
			_EnginePlatformApi._BackApi.RadioStatusText_AddEvent(BackApi_RadioStatusText);
			StaticProgEngineEvents.MediaPropertiesChanged_AddEvent(BackApi_MediaPropertiesChanged);
			_EnginePlatformApi._BackApi.UpdateDynamicUrl_AddEvent(BackApi_UpdateDynamicUrl);
			_EnginePlatformApi._BackApi.OnPlaybackFinished_AddEvent(BackApi_OnPlaybackFinished);
			_EnginePlatformApi._BackApi.ChannelTextInfo_AddEvent(BackApi_OnChannelTextInfo);
			_EnginePlatformApi._BackApi.InitRender_AddEvent(BackApi_OnInitRender);
		}
		/// <summary>
		/// Removes exactly the handlers Init added, in the same order, so no callback reaches this
		/// graph after it stops.
		/// </summary>
		internal void StopOrSuspend(bool isStillWorkingInBackground)
		{
			StaticProgEngineEvents.TunerStatusChanged_RemoveEvent(BackApi_TunerStatusChanged);
			_EnginePlatformApi._BackApi.VideoSizeChanged_RemoveEvent(BackApi_VideoSizeChanged);
			_EnginePlatformApi._BackApi.NotSupportedChannel_RemoveEvent(BackApi_NotSupportedChannel);
			_EnginePlatformApi._BackApi.RadioStatusText_RemoveEvent(BackApi_RadioStatusText);
			StaticProgEngineEvents.MediaPropertiesChanged_RemoveEvent(BackApi_MediaPropertiesChanged);
			_EnginePlatformApi._BackApi.UpdateDynamicUrl_RemoveEvent(BackApi_UpdateDynamicUrl);
			_EnginePlatformApi._BackApi.OnPlaybackFinished_RemoveEvent(BackApi_OnPlaybackFinished);
			_EnginePlatformApi._BackApi.ChannelTextInfo_RemoveEvent(BackApi_OnChannelTextInfo);
			_EnginePlatformApi._BackApi.InitRender_RemoveEvent(BackApi_OnInitRender);
			
			if(isStillWorkingInBackground == false)//isStillWorkingInBackground == false при полном выходе из UIC, когда остается фоновый процесс, то isStillWorkingInBackground == true
				this._UIPlayerForProgEngineManager._m.SetSurface(null);//if(isStillWorkingInBackground == false) - некторые устройства вылетают при этом вызове, вроде только при переключении геоданных
		}
		internal void DisconnectEngine()
		{
			if(_VideoPanelOfPlayer != null)
				_VideoPanelOfPlayer.IVideoPanelOfPlayer_OnPlayerEngineDisconnect();
		}
		
		public override bool Close()
		{
			return _EnginePlatformApi.EnAPI_GraphsClose(GetID());
		}
		public override bool Select()
		{
			return _EnginePlatformApi.EnAPI_GraphsSelect(GetID());
		}

		public override RecordPossibility GetRecordPossibility()
		{
			return _EnginePlatformApi.GetRecordPossibility(GetID());
		}
		public override RecordProcessID StartRecord(string name, DateTime utcEndOfClip, int finalAction, ref ERecordResult result)
		{
			// A DateTime whose ToBinary() is 0, such as default(DateTime), means no end time and
			// is sent as -1. Otherwise the value is the seconds left until the end, truncated: an
			// end 90.7 s from now gives 90. An end already in the past gives a negative count.
			int f = utcEndOfClip.ToBinary() == 0? -1:(int)((utcEndOfClip - DateTime.UtcNow).TotalSeconds);

			string fullName;
			Int32 id = _EnginePlatformApi.Record_ThStart(GetID(), name, f, (BaseEngineCP.ESchedulerCommand)finalAction, out result, out fullName);
			// A negative ID means the engine refused the recording; the reason is returned to the
			// caller through result.
			if(id < 0)
				return null;

			return new XtvRecordProcessID(this, id);
		}
		public override RecordProcessID StartRecord(string name, ref ERecordResult result)
		{
			string fullName;
			Int32 id = _EnginePlatformApi.Record_ThStart(GetID(), name, -1, BaseEngineCP.ESchedulerCommand.NothingAfterRecord, out result, out fullName);
			if(id < 0)
				return null;

			// The manual variant does not wrap the new ID; it returns the base class's
			// m_ManualRecordProcessID object instead.
			return m_ManualRecordProcessID;
		}

		public override BaseXtvEngine XtvGraph_GetEngine()
		{
			return _OwnerEngine;
		}

		public override void XtvGraph_BeforeSetChannel(Channel ch, ProviderParams pp)
		{
			base.XtvGraph_BeforeSetChannel(ch, pp);

			// Resets the ratio so a new channel does not inherit the previous stream's shape
			// before its first video-size callback arrives.
			_AutoRatio = RatioFunctions.DefaultRatio;
		}


		public override bool XtvGraph_Pause()
		{
			return _UIPlayerForProgEngineManager._m.Engine_Pause();
		}
		public override bool XtvGraph_NavChangePosition(TimeSpan delta_time, int generation)
		{
			// The player is stopped before the engine moves the position. The delta is truncated
			// to whole seconds, so -30.5 s becomes -30.
			_UIPlayerForProgEngineManager._m.Engine_StopBeforUseTimeShift();
			return _EnginePlatformApi.EnAPI_ChangePosition((int)delta_time.TotalSeconds, generation);
		}

		public override void XtvGraph_UpdateTimeShiftStatus(TimeShiftStatus tss)
		{
			// Copies the timeshift window from the last shared snapshot. With no snapshot yet,
			// only the view time is set to now and the other fields keep whatever tss already
			// held.
			GraphPlaybackInfo gpi = GraphPlaybackInfo.LastVaule;
			if(gpi != null)
			{
				tss.m_UtcBeginTime = gpi.TimeShift.m_UtcBeginTime;
				tss.m_UtcEndTime = gpi.TimeShift.m_UtcEndTime;
				tss.m_UtcViewTime = gpi.TimeShift.m_UtcViewTime;
				tss.m_BufferUsedPercent = gpi.TimeShift.m_BufferUsedPercent;		
				tss.m_Type = gpi.TimeShift.m_Type;
				tss.m_Generation = gpi.TimeShift.m_Generation;
			}
			else
			{
				tss.m_UtcViewTime = DateTime.UtcNow;
			}
		}
		public override MediaProperties XtvGraph_GetMediaInfo()
		{
			// While the flag is set, the cached MediaProperties value is returned instead of
			// asking the engine.
			if(bSkipStateUpdateInSetChannelTime)//если стоим на паузе, не обновляем
				return MediaProperties;
				
			return _EnginePlatformApi.EnAPI_ThMediaProperties(GetID());
		}
		public override Ratio XtvGraph_GetRatio()
		{
			return _AutoRatio;
		}

		/// <summary>
		/// A non-null panel is stored, told about the connection and handed to the player manager.
		/// Null detaches the old panel, which gets a disconnect notice, and clears the field.
		/// </summary>
		public override void XtvGraph_SetVideoPanelInterface(IVideoPanelOfPlayer ipi)
		{
			if(ipi != null)
			{
				_VideoPanelOfPlayer = ipi;
				ipi.IVideoPanelOfPlayer_OnPlayerEngineConnect(this);
				this._UIPlayerForProgEngineManager.SetVideoPanelInterface(ipi);
			}
			else
			{
				if(_VideoPanelOfPlayer != null)
				{
					_VideoPanelOfPlayer.IVideoPanelOfPlayer_OnPlayerEngineDisconnect();
				}
				_VideoPanelOfPlayer = ipi;
			}
		}
		public override void XtvGraph_SetVolume(float volumeLog, float volumeLine)
		{
			_UIPlayerForProgEngineManager._m.Engine_SetVolume(volumeLog, volumeLine);
		}

		public override IEqualizerImplementation XtvGraph_GetEqualizer(bool force, out bool isPossibleNow)
		{
			// Needs Init to have run, since the owner engine's equalizer is read from
			// _OwnerEngine.
			return this._UIPlayerForProgEngineManager._m.Engine_GetEqualizer(force, out isPossibleNow, this._OwnerEngine._AndroidEngineEqualizer);
		}


		/// <summary>
		/// Both stream lists are built from the current channel and its sub-channel URLs; the two
		/// methods differ only in the fourth flag, false here for audio and true for subtitles.
		/// </summary>
		public override List<ProgDvbCommon.AudioTypes.Item> XtvGraph_GetAudioStreams(out int current)
		{
			current = -1;
			Channel channel = Main.GetCurrentChannel();
			BaseEngine.SubChannelsUrlCollection urlColl = Tools.SubChannelsManager.GetSubChannelUrlCollecttion(channel);

			return ProgDvbCommon.AudioTypes.GetAllAudioStreamsOfChannel(channel, urlColl, out current, false, false);
		}
		public override List<ProgDvbCommon.AudioTypes.Item> XtvGraph_GetSubtitles(out int current)
		{
			current = -1;
			Channel channel = Main.GetCurrentChannel();
			BaseEngine.SubChannelsUrlCollection urlColl = Tools.SubChannelsManager.GetSubChannelUrlCollecttion(channel);
			return ProgDvbCommon.AudioTypes.GetAllAudioStreamsOfChannel(channel, urlColl, out current, true, false);
		}
		public override bool XtvGraph_SetSubtitlesTrack(ProgDvbCommon.AudioTypes.Item item)
		{
			// A null item switches subtitles off.
			if(item == null)
			{
				return _EnginePlatformApi.EnAPI_SetSubtitles(false, 0, false);
			}
			else
			{
				// Subtitle type 1 is sent as DVB subtitles addressed by channel number; any other
				// type is addressed by its PID.
				bool bDVBSubt = (item.LngStream.m_SubType == 1);
				return _EnginePlatformApi.EnAPI_SetSubtitles(true, bDVBSubt?item.LngStream.GetChannelNumber():item.LngStream.m_Pid, bDVBSubt);
			}
		}
		public override bool XtvGraph_SetAudioTrack(ProgDvbCommon.AudioTypes.Item item)
		{
			// Null is rejected with false rather than disabling audio.
			if(item == null)
				return false;
			
			return _EnginePlatformApi.EnAPI_SetAudioPid(GetID(), (int)item.LngStream.m_StreamType, item.LngStream.m_Pid);
		}

		public override GraphPlaybackInfo XtvGraph_GetGraphPlaybackInfo(bool force)
		{
			// With force, the static snapshot is refreshed by its timer routine and returned as
			// is. Otherwise the engine is polled directly, which also updates Status.
			if(force)
			{
				GraphPlaybackInfo.UpdateStaticByTimer();
				return GraphPlaybackInfo.LastVaule;
			}
			return TakeStateFromEngine(false);
		}

		/// <summary>
		/// Returns null while the skip flag is set. Status is updated only when force is false.
		/// SpeedArchive gets the signal, or null, on every poll that passes the flag check.
		/// </summary>
		GraphPlaybackInfo TakeStateFromEngine(bool force)
		{
			if(bSkipStateUpdateInSetChannelTime)//если стоим на паузе, не обновляем
				return null;

			string criticalMessage = null;
			GraphPlaybackInfo gpi;
			// Serialised on a static lock, so polls from all graph instances reach the engine one
			// at a time.
			lock(g_csGet)
			{
				gpi = _EnginePlatformApi.EnAPI_ThGetAllState(ref criticalMessage);
			}
			
			if(gpi != null)
			{
				if(!force)
					Status.SetState(gpi.Signal.m_NetworkStatus, gpi.Signal.m_LevelOrBufferingPercent);
				
				Helpers.SpeedArchive.OnUpdate(gpi.Signal, force);
			}
			else
			{
				// No state from the engine is shown as a stopped connection with level 0.
				if(!force)
					Status.SetState(ENetworkConnectionStatus.Stopped, 0);
				
				Helpers.SpeedArchive.OnUpdate(null, force);
			}
			
			// A critical message from the engine is shown as an error box on the UI thread, since
			// this poll may run elsewhere.
			if(criticalMessage != null)
			{
				CpcApi.Owner.Threads_UIRun(new Action(()=>
					{
						CpcApi.UICOwner.MessageBox_Error(Loc.GetString("Caption_Error"), criticalMessage);
					}));
			}
			return gpi;
		}

		static object g_csGet = new object();
		
		public override SubChannelsUrlCollection XtvGraph_GetSubChannels(DeviceID devID)
		{
			// The devID argument is not used; the query always asks for DeviceID.Empty().All.
			return _EnginePlatformApi.EnAPI_GetSubChannels(DeviceID.Empty().All);
		}

		#region implementation AudioProcessorParams

		public override bool AP_Specter_Enable(bool en)
		{
			return _EnginePlatformApi.EnAPI_AP_Specter_Enable(en);
		}
		public override int[] AP_Specter_GetValues(int count, int max)
		{
			return _EnginePlatformApi.AP_Specter_GetValues(count, max);
		}
		#endregion

		/// <summary>
		/// Hands a new surface to the player; a failure is only logged, so the surface callback
		/// never throws.
		/// </summary>
		public void ISourceEvents_Init(MySurfaceWrapper s)
		{
			Log.WriteLine("SourceEvents_Init");
			try
			{
				Log.WriteLine(">>>>>>>SetSurface ");
				
				this._UIPlayerForProgEngineManager._m.SetSurface(s);
			}
			catch(Exception ex)
			{
				Log.WriteLine("SetDisplay Error "+ex.Message);
			}
		}

		public bool ISourceEvents_IsRecreateSurfaceEveryTime()
		{
			return false;
		}
		/// <summary>
		/// Resends the surface on every size or format change, and any exception is discarded.
		/// </summary>
		public void ISourceEvents_Changed(MySurfaceWrapper ss, int format, int width, int height)
		{
			Log.WriteLine($">>>>>>>SurfaceChanged {width}x{height} {format} {ss.SurfaceValue} {this._UIPlayerForProgEngineManager._m}");
			try
			{
				this._UIPlayerForProgEngineManager._m.SetSurface(ss);
			}
			catch
			{}
		}
		/// <summary>
		/// Clears the player's surface before the platform releases it.
		/// </summary>
		public void ISourceEvents_Destroy()
		{
			this._UIPlayerForProgEngineManager._m.SetSurface(null);
			Log.WriteLine(">>>>>>>SurfaceDestroyed");
		}
		public void ISourceEvents_PossibleFirstFrame()
		{
		}

		public void ApParams_SetBands(int master, int[] b)
		{
			// Expects b to hold at least ten band values, indices 0 to 9; a shorter array throws
			// IndexOutOfRangeException before the engine is called.
			_EnginePlatformApi.EnAPI_AP_Equalizer_SetBands(master, b[0], b[1], b[2], b[3], b[4], b[5], b[6], b[7], b[8], b[9]);
		}
		public void ApParams_SetSettings(bool enabled, bool agcEnabled, int agcPeriudMS, bool agcFirstPeriud)
		{
			_EnginePlatformApi.EnAPI_AP_SetSettings(enabled, agcEnabled, agcPeriudMS, agcFirstPeriud);
		}

		void BackApi_RadioStatusText(string text) //runs at tread
		{
			var ch = Main.GetCurrentChannel();
			// With no current channel, the text is stored under a default ChannelID.
			EpgInstance.MainStorage.AfterChannelTextInfo((ch != null)? ch.m_ID: new ChannelID(), text);
		}
		
		void BackApi_VideoSizeChanged(int w, int h, Ratio ratio) //runs at tread
		{
			this._AutoRatio = ratio;
			
			if(_VideoPanelOfPlayer != null)
			{
				_VideoPanelOfPlayer.IVideoPanelOfPlayer_OnVideoSize(w, h, ratio, false);
			}
		}
		void BackApi_OnInitRender() //runs at tread
		{
			if(_VideoPanelOfPlayer != null)
			{
				_VideoPanelOfPlayer.IVideoPanelOfPlayer_AsyncThread_InitPlayer();
			}
		}
		

		/// <summary>
		/// Updates the shared snapshot in place so readers see the new signal before the next poll,
		/// then pushes the same values to Status.
		/// </summary>
		void BackApi_TunerStatusChanged(ENetworkConnectionStatus s, int bufferLevel, int peers)
		{
			GraphPlaybackInfo gpi = GraphPlaybackInfo.LastVaule;
			if(gpi != null)
			{
				gpi.Signal.m_Peers = peers;
				gpi.Signal.m_NetworkStatus = s;
				gpi.Signal.m_LevelOrBufferingPercent = bufferLevel;
			}

			Status.SetState(s, bufferLevel);
		}

		/// <summary>
		/// The graphID and mp arguments are not read; the channel is fetched from the engine again
		/// on the UI thread.
		/// </summary>
		void BackApi_MediaPropertiesChanged(int graphID, MediaProperties mp)
		{
			CpcApi.Owner.Threads_UIRun(new Action(()=>
				{
					if(UicApi.Owner.Threads_IsAppNotStoped())
					{
						Channel curCh = Main.GetCurrentChannel();
						Channel ch = _EnginePlatformApi.EnAPI_GetEngineChannel(GetID());
						// Runs only while the app is running and both the current and the engine
						// channel exist. The engine's channel is merged with the current channel's
						// ID, and Main then replaces the old entry.
						if((curCh != null) && (ch != null))
						{
							Channel chNew = ch;
							
							chNew = ProgDvbCommon.Functions.UpdateOldChannelAfterPmtScan(ch, curCh.m_ID);
							
							Main.UpdateCurrentChannelAfterPmtParse(ch, chNew);
						}
					}
				}));
		}

		void BackApi_NotSupportedChannel(string url, string typeOrNull, EngineBackApi.ENotSupportOperation operation, bool permanent)
		{
			// The argument is overwritten before the lambda captures it, so every tag switch below
			// passes false.
			permanent = false;

			CpcApi.Owner.Threads_UIRun(new Action(()=>{
				var sch = Main.GetCurrentPlaybackParams();
				
				switch(operation)
				{
				case EngineBackApi.ENotSupportOperation.TryMediaPlayer:
					if(sch != null)
						PlaybackEnginesManager.SetPlaybackTagOfChannelAndSetChannel(sch, BaseTypes.EChannelPlaybackModeTag.MediaPlayer, permanent);
					break;
				case EngineBackApi.ENotSupportOperation.TryMediaPlayerPlus2:
					if(sch != null)
						PlaybackEnginesManager.SetPlaybackTagOfChannelAndSetChannel(sch, BaseTypes.EChannelPlaybackModeTag.MediaPlayerPlus2, permanent);
					break;
				// The setting chooses between the two external-player tags.
				case EngineBackApi.ENotSupportOperation.ExternalPlayer:
					if(sch != null)
						PlaybackEnginesManager.SetPlaybackTagOfChannelAndSetChannel(sch, EnginesSettings.bUseEngineForExternalPlayer? BaseTypes.EChannelPlaybackModeTag.MxPlayerFree: BaseTypes.EChannelPlaybackModeTag.MxPlayerPro, permanent);
					break;
				case EngineBackApi.ENotSupportOperation.TryExoPlayer:
					if(sch != null)
						PlaybackEnginesManager.SetPlaybackTagOfChannelAndSetChannel(sch, BaseTypes.EChannelPlaybackModeTag.ExoPlayer, permanent);
					break;
				case EngineBackApi.ENotSupportOperation.ErrorMessage:
				case EngineBackApi.ENotSupportOperation.ErrorMessageAc3:
				{
					string c = Loc.GetString("Caption_Error");
					// The placeholder "AC3" in the localized text is replaced by the type name; a
					// null type removes it, because string.Replace treats a null new value as
					// empty.
					string m = Loc.GetString("Type not supported Msg").Replace("AC3", typeOrNull);
					// The second button opens the AC3 manual for ErrorMessageAc3 and the general
					// manual for ErrorMessage.
					CpcApi.Owner.MessageBox_WithCustom(c, m, delegate {}, Loc.GetString("Short manual"), delegate{
						CpcApi.Owner.System_OpenUrl((operation == EngineBackApi.ENotSupportOperation.ErrorMessageAc3)? Helpers.StartUrls.MeldaTra_Com_Manual_ac3: Helpers.StartUrls.MeldaTra_Com_Manual);});
					}
					break;
				}
			}));
		}
		
		void BackApi_OnPlaybackFinished(int frames, int durationMS, int scale100ms) //runs at tread
		{
			CpcApi.Owner.Threads_UIRun(new Action(()=>{
				// Playback is stopped first; a negative frame count means no speed test ran, so
				// nothing is shown.
				Main.SetCurrentChannel(SetChannelParams.ParamsForStop());
				
				if(frames >= 0)
				{
					// Frames per second times 1000: 500 frames in 20000 ms give 25000, printed as
					// "25.0". The fraction is not zero-padded, so 25050 prints as "25.50".
					int speed1000 = (int)(((double)frames*1000000.0)/durationMS);
					string s = string.Format("{0}.{1}", speed1000/1000, (speed1000%1000));
					string s2 = string.Format("{0}.{1}", durationMS/1000, (durationMS%1000));
					String res = string.Format(Loc.GetString("Speed test result"), frames, s2, s);
					if(scale100ms > 0)
					{
						// Scale is in hundredths of a millisecond and s3 is 2.5 times it: 120
						// gives "[scale 1.20ms 3.0%]".
						int s3 = (int)(((double)scale100ms)*2.5);
						string s4 = string.Format("\n[scale {0}.{1}ms {2}.{3}%]", scale100ms/100, scale100ms%100, s3/100, s3%100);
						res += s4;
					}
					
					CpcApi.UICOwner.MessageBox_Error("", res);
				}
			}));
		}
		
		
		void BackApi_UpdateDynamicUrl(Channel ch) //runs at tread
		{
			CpcApi.Owner.Threads_UIRun(new Action(()=>{
				// Without a provider for the channel's device, the error is logged and the channel
				// is not reopened.
				var provider = Providers.ProvidersManager._m.FindProviderForDeviceID(ch.m_ID.m_DevID);
				if(provider == null)
				{
					UILog.Log("OnUpdateDynamicUrl Error! No provider!");
					return;
				}

				// The channel list's entry is cloned in place of the engine's object, so the
				// reopened channel carries the list's data.
				Channel chTmp = ChList.ChannelList._m.FindChannel(ch.m_ID);
				if(chTmp != null)
					ch = chTmp.CloneMe();

				// The URL is rebuilt with the current OTT time, and the channel is then reopened
				// with a clone of the provider's params.
				System.DateTime t = CrossPlatformCpp.ChannelTime.GetTimeForOtt();
				provider.UpdateDynamicUrlBeforeOpenChannel(new Providers.OTTBase.GetUrlBaseParams(ch, t, 0), _OwnerEngine, true);
				
				ProviderParams pp = provider.ProviderParams;
				if(pp != null)
				{
					pp = pp.Clone();
					Main.Engine.Engine_SetChannel(ch, pp, (EChannelPlaybackModeTag)ch.m_PlaybackTag);
				}
			}));
		}
		void BackApi_OnChannelTextInfo(ChannelTextInfo info) //runs at tread
		{
			CpcApi.Owner.Threads_UIRun(new Action(()=>{
				// Skipped once the app is stopping, because the handler reaches the main manager
				// and timeshift singletons.
				if(UicApi.Owner.Threads_IsAppNotStoped())
				{
					EngineFunctions.OnChannelInformationFromStream(info, CPCMainManager._m, HybridTimeShift._m);
				}
			}));
		}
	}

}
