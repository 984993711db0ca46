/*
 * Receives callbacks from the playback engine and passes them on to UI subscribers. Most
 * notifications share one pattern: a private event, a lock object used by add, remove and raise,
 * and a Do... method the engine calls, which raises the event while holding that lock. The
 * remaining calls hand data straight to StaticProgEngineEvents, or to EpgInstance for EPG events.
 * Text payloads arrive as packed strings and are unpacked by JniTextConvertor before delivery.
 */
using System;
using System.Collections.Generic;
using BaseEngine;
using BaseTypes;
using EPG;
using UIC.PopupDialogs;

using UIC.Engines.ProgEngine;
using CPC;
using CPC.Engines;

namespace UIC.Engines.ProgEngine
{
	public class EngineBackApi
	{

		#region implementation IEngineBackApi, Engine->UI call

		/// <summary>
		/// Each event has its own lock object; boxing the literal creates a separate object for
		/// every field, so events never block one another.
		/// </summary>
		object csVideoSizeChanged = 1;
		public delegate void OnVideoSizeHandler(int w, int h, BaseTypes.Ratio ratio);
		public void VideoSizeChanged_AddEvent(OnVideoSizeHandler p)
		{
			lock (csVideoSizeChanged)
			{
				VideoSizeChanged2 += p;
			}
		}
		public void VideoSizeChanged_RemoveEvent(OnVideoSizeHandler p)
		{
			lock (csVideoSizeChanged)
			{
				VideoSizeChanged2 -= p;
			}
		}
		private event OnVideoSizeHandler VideoSizeChanged2 = null;

		/// <summary>
		/// Handlers run inside the lock, so an add or remove from another thread waits until they
		/// return.
		/// </summary>
		public void DoVideoSize(int w, int h, int ratioX, int ratioY)
		{
			lock (csVideoSizeChanged)
			{
				if (VideoSizeChanged2 != null)
				{
					// Ratio parts are cast to byte, so only values 0–255 pass through unchanged.
					Ratio ratio = new Ratio((byte)ratioX, (byte)ratioY);
					VideoSizeChanged2(w, h, ratio);
				}
			}
		}


		object csChannelTextInfo = 1;
		public delegate void OnChannelTextInfoHandler(BaseEngine.ChannelTextInfo info);
		public void ChannelTextInfo_AddEvent(OnChannelTextInfoHandler p)
		{
			lock (csChannelTextInfo)
			{
				ChannelTextInfo += p;
			}
		}
		public void ChannelTextInfo_RemoveEvent(OnChannelTextInfoHandler p)
		{
			lock (csChannelTextInfo)
			{
				ChannelTextInfo -= p;
			}
		}
		private event OnChannelTextInfoHandler ChannelTextInfo = null;


		public void DoChannelTextInfo2(ChannelTextInfo info)
		{
			// Unlike the other raisers, this takes no lock. Copying the delegate to a local keeps
			// a concurrent remove from nulling it between check and call, and any exception from a
			// handler is discarded.
			OnChannelTextInfoHandler kkk = null; kkk = ChannelTextInfo;
			try
			{
				if (kkk != null)
				{
					kkk(info);
				}
			}
			catch { }

		}



		object csInitRender = 1;
		public delegate void OnInitRenderHandler();
		public void InitRender_AddEvent(OnInitRenderHandler p)
		{
			lock (csInitRender)
			{
				OnInitRender += p;
			}
		}
		public void InitRender_RemoveEvent(OnInitRenderHandler p)
		{
			lock (csInitRender)
			{
				OnInitRender -= p;
			}
		}
		private event OnInitRenderHandler OnInitRender = null;
		public void DoAfterInitPlayback()
		{
			lock (csInitRender)
			{
				if (OnInitRender != null)
				{
					OnInitRender();
				}
			}
		}


		public void DoChangeTunerState(int state, int bufferLevel, int peers)
		{
			// The engine's integer state is cast straight to ENetworkConnectionStatus.
			StaticProgEngineEvents.DoTunerStatus((BaseEngine.ENetworkConnectionStatus)state, bufferLevel, peers);
		}



		object csNotSupportedChannel = 1;
		/// <summary>
		/// The engine sends the operation as an int: 0–3 map in order to the Try/External members,
		/// and 30 and 31 to the error messages.
		/// </summary>
		public enum ENotSupportOperation
		{
			TryMediaPlayer,
			TryMediaPlayerPlus2,
			ExternalPlayer,
			TryExoPlayer,

			ErrorMessage = 30,
			ErrorMessageAc3 = 31,
		}
		public delegate void OnNotSupportedChannelHandler(string url, string type, ENotSupportOperation operation, bool permanent);
		public void NotSupportedChannel_AddEvent(OnNotSupportedChannelHandler p)
		{
			lock (csNotSupportedChannel)
			{
				NotSupportedChannel2 += p;
			}
		}
		public void NotSupportedChannel_RemoveEvent(OnNotSupportedChannelHandler p)
		{
			lock (csNotSupportedChannel)
			{
				NotSupportedChannel2 -= p;
			}
		}
		private event OnNotSupportedChannelHandler NotSupportedChannel2 = null;
		public void DoNotSupportedChannel(string url, string type, int operation, bool permament)
		{
			lock (csNotSupportedChannel)
			{
				// The notification is dropped when url is null, nobody listens, or
				// GlobalUI.bScreenShortMode is set.
				if (url != null && NotSupportedChannel2 != null)
				{
					if (!CPC.Customization.GlobalUI.bScreenShortMode)
					{
						NotSupportedChannel2(url, type, (ENotSupportOperation)operation, permament);
					}
				}
			}
		}

		public void DoMediaProperties(int graphID, string text)
		{
			// A null text is unpacked as an empty string.
			MediaProperties prop = JniTextConvertor.JniToMediaProperties(text == null ? "" : text);
			StaticProgEngineEvents.DoMediaProperties(graphID, prop);
		}

		object csRadioStatusText = 1;
		public delegate void OnRadioStatusTextHandler(string text);
		public void RadioStatusText_AddEvent(OnRadioStatusTextHandler p)
		{
			lock (csRadioStatusText)
			{
				RadioStatusText2 += p;
			}
		}
		public void RadioStatusText_RemoveEvent(OnRadioStatusTextHandler p)
		{
			lock (csRadioStatusText)
			{
				RadioStatusText2 -= p;
			}
		}
		private event OnRadioStatusTextHandler RadioStatusText2 = null;

		public void DoRadioStatusText(long time, string text)
		{
			lock (csRadioStatusText)
			{
				if (RadioStatusText2 != null)
				{
					RadioStatusText2(text);
				}
			}
		}


		object csUpdateDynamicUrl = 1;
		public delegate void OnUpdateDynamicUrlHandler(BaseTypes.Channel ch);
		public void UpdateDynamicUrl_AddEvent(OnUpdateDynamicUrlHandler p)
		{
			lock (csUpdateDynamicUrl)
			{
				UpdateDynamicUrl += p;
			}
		}
		public void UpdateDynamicUrl_RemoveEvent(OnUpdateDynamicUrlHandler p)
		{
			lock (csUpdateDynamicUrl)
			{
				UpdateDynamicUrl -= p;
			}
		}
		private event OnUpdateDynamicUrlHandler UpdateDynamicUrl = null;
		public void DoUpdateDynamicUrl(string line3)
		{
			lock (csUpdateDynamicUrl)
			{
				if (UpdateDynamicUrl != null && line3 != null)
				{
					Channel ch = JniTextConvertor.JniToChannel(line3 == null ? null : line3.ToString());
					UpdateDynamicUrl(ch);
				}
			}
		}

		object csOnPlaybackFinished = 1;
		public delegate void OnPlaybackFinishedHandler(int frames, int durationMS, int scale100ms);
		public void OnPlaybackFinished_AddEvent(OnPlaybackFinishedHandler p)
		{
			lock (csOnPlaybackFinished)
			{
				PlaybackFinished += p;
			}
		}
		public void OnPlaybackFinished_RemoveEvent(OnPlaybackFinishedHandler p)
		{
			lock (csOnPlaybackFinished)
			{
				PlaybackFinished -= p;
			}
		}
		private event OnPlaybackFinishedHandler PlaybackFinished = null;
		public void OnPlaybackFinished(int framesOrMinus, int durationMS, int scale100ms)
		{
			lock (csOnPlaybackFinished)
			{
				if (PlaybackFinished != null)
				{
					PlaybackFinished(framesOrMinus, durationMS, scale100ms);
				}
			}
		}


		object csNeedSurfaceRecreate = 1;
		public delegate void OnNeedSurfaceRecreatetHandler();
		public void OnNeedSurfaceRecreate_AddEvent(OnNeedSurfaceRecreatetHandler p)
		{
			lock (csNeedSurfaceRecreate)
			{
				NeedSurfaceRecreate += p;
			}
		}
		public void OnNeedSurfaceRecreate_RemoveEvent(OnNeedSurfaceRecreatetHandler p)
		{
			lock (csNeedSurfaceRecreate)
			{
				NeedSurfaceRecreate -= p;
			}
		}
		private event OnNeedSurfaceRecreatetHandler NeedSurfaceRecreate = null;

		#endregion
		#region EPG


		/// <summary>
		/// Static, so it flips once per process: the first EPG event fires DoDvbEpgPressent, and
		/// later events skip that step.
		/// </summary>
		public static bool _bDvbEpgPressent = false;
		public void OnAddEpgEvent(int sid, ulong TransponderID, uint devID, int tid, int nid, int content, long utcTime,
			int duataion, string packedText)
		{
			BaseTypes.NewEpgEventParams p = new BaseTypes.NewEpgEventParams();
			BaseTypes.EpgEvent ev = new BaseTypes.EpgEvent();
			try
			{
				p.ChannelID.m_TransponderID = TransponderID;
				p.ChannelID.m_SID = (UInt16)sid;
				p.ChannelID.m_DevID.All = devID;
				p.TID = tid; p.NID_SourceID = nid;
				p.FromEIT = true;

				// utcTime is a Windows file time (100-nanosecond ticks since 1601 UTC); duataion
				// is in milliseconds.
				ev.UtcTime = DateTime.FromFileTimeUtc(utcTime);
				ev.Duration = TimeSpan.FromMilliseconds(duataion);
				ev.m_ContentFlags = (UInt16)content;

				List<string> li = JniTextConvertor.MySplit(packedText == null ? "" : packedText.ToString());
				for (int i = 0; i < li.Count; ++i)
				{
					// convert string like this: CODE:line1CODE_NEXT:line2.
					// note - may be no ':' 
					string li2 = li[i];
					int colon = li2.IndexOf(':');
					if (colon < 0)
					{
						Log.WriteLine("OnAddEpgEvent Error " + li2);
						// A malformed entry abandons the whole event: it is logged and nothing is
						// added to the EPG.
						return;
					}

					// Example: entries "5:News", "Evening bulletin" give text1 "News" and text2
					// "Evening bulletin". They are stored as one 20-character string with lengths
					// 4 and 16, under the code SafeToUInt32 reads from the first entry, and the
					// increment below skips the consumed second entry.
					uint code = Tools.MyStrings.SafeToUInt32(li2);
					string text1 = li2.Substring(colon + 1);
					i++;
					string text2 = (i >= li.Count) ? "" : li[i];
					ev.Strings[code] = new BaseTypes.EpgEventText(text1 + text2, text1.Length, text2.Length);
				}

				if (!_bDvbEpgPressent)
				{
					_bDvbEpgPressent = true;
					// update GUI for full epg menu
					StaticProgEngineEvents.DoDvbEpgPressent();
				}
				// Reached only when every entry parsed; any exception during the conversion is
				// logged and the event is dropped.
				EpgInstance.AddNewEvent(p, ev);
			}
			catch (Exception e)
			{
				Log.WriteLine("Crash in OnAddEpgEvent: " + e.ToString());
			}
		}

		#endregion
	}
}
