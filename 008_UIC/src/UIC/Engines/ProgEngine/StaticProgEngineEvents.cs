/*
 * Static publish/subscribe hub for engine notifications: record state, tuner status, text and
 * bitmap subtitles, DVB EPG presence and media properties. Each notification has its own lock
 * object, and its add, remove and raise methods all take that lock. Handlers therefore run inside
 * the lock, so an add or remove from another thread waits until the raise finishes. The same
 * thread may subscribe from inside a handler, because C# locks are reentrant. Removing a handler
 * that was never added does nothing. An exception from a handler reaches the Do caller and the
 * handlers after it are skipped.
 */
using System.Collections.Generic;
using EPG;
using BaseTypes;
using BaseEngine;

namespace UIC.Engines.ProgEngine
{
	//static events
	public class StaticProgEngineEvents
	{
		#region UpdateRecordState_
		public delegate void OnUpdateRecordStateHandler(int graphid, BaseEngineCP.ERecordUpdateType state, string fname, BaseEngineCP.ESchedulerCommand finishComand);

		/// <summary>
		/// A lock per event means a slow handler of one notification does not hold up the others.
		/// </summary>
		static object csUpdateRecordState = new object();
		static event OnUpdateRecordStateHandler UpdateRecordState2 = null;
		public static void UpdateRecordState_AddEvent(OnUpdateRecordStateHandler p)
		{
			lock(csUpdateRecordState)
			{
				UpdateRecordState2 += p;
			}
		}
		public static void UpdateRecordState_RemoveEvent(OnUpdateRecordStateHandler p)
		{
			lock(csUpdateRecordState)
			{
				UpdateRecordState2 -= p;
			}
		}

		/// <summary>
		/// Raising with no subscribers does nothing; the null check and the call happen under the
		/// same lock as add and remove.
		/// </summary>
		public static void DoUpdateRecordState(int graphid, BaseEngineCP.ERecordUpdateType state, string fname, BaseEngineCP.ESchedulerCommand finishComand)
		{
			lock(csUpdateRecordState)
			{
				if(UpdateRecordState2 != null)
				{
					UpdateRecordState2(graphid, state, fname, finishComand);
				}
			}
		}
		#endregion

		
		#region TunerStatusChanged_
		public delegate void OnTunerStatusHandler(ENetworkConnectionStatus s, int bufferLevel, int peers);

		static object csTunerStatusChanged = new object();
		static event OnTunerStatusHandler TunerStatusChanged2 = null;
		public static void TunerStatusChanged_AddEvent(OnTunerStatusHandler p)
		{
			lock(csTunerStatusChanged)
			{
				TunerStatusChanged2 += p;
			}
		}
		public static void TunerStatusChanged_RemoveEvent(OnTunerStatusHandler p)
		{
			lock(csTunerStatusChanged)
			{
				TunerStatusChanged2 -= p;
			}
		}
		/// <summary>
		/// Every subscribed graph receives the same status, since the event is static and carries
		/// no graph ID.
		/// </summary>
		public static void DoTunerStatus(ENetworkConnectionStatus s, int bufferLevel, int peers)
		{
			lock(csTunerStatusChanged)
			{
				if(TunerStatusChanged2 != null)
				{
					TunerStatusChanged2(s, bufferLevel, peers);
				}
			}
		}
		
		#endregion

		#region TextSubtitles_
		public delegate void OnTextSubtitlesHandler(int charsPerLine, string line3, List<string> lines);
		static object csTextSubtitles = new object();
		static event OnTextSubtitlesHandler TextSubtitles2 = null;
		public static void TextSubtitles_AddEvent(OnTextSubtitlesHandler p)
		{
			lock(csTextSubtitles)
			{
				TextSubtitles2 += p;
			}
		}
		public static void TextSubtitles_RemoveEvent(OnTextSubtitlesHandler p)
		{
			lock(csTextSubtitles)
			{
				TextSubtitles2 -= p;
			}
		}
		/// <summary>
		/// The lines list is passed on as is, so every handler gets the same list instance.
		/// </summary>
		public static void DoTextSubtitles(int charsPerLine, string line3, List<string> lines)
		{
			lock(csTextSubtitles)
			{
				if(TextSubtitles2 != null)
				{
					TextSubtitles2(charsPerLine, line3, lines);
				}
			}
		}
		#endregion

		#region BitmapSubtitles_

		public delegate void OnBitmapSubtitlesHandler(BaseEngineCP.BitmapSubtitlesParams bmp);
		static object csBitmapSubtitles = new object();
		static event OnBitmapSubtitlesHandler BitmapSubtitles = null;
		public static void BitmapSubtitles_AddEvent(OnBitmapSubtitlesHandler p)
		{
			lock(csBitmapSubtitles)
			{
				BitmapSubtitles += p;
			}
		}
		public static void BitmapSubtitles_RemoveEvent(OnBitmapSubtitlesHandler p)
		{
			lock(csBitmapSubtitles)
			{
				BitmapSubtitles -= p;
			}
		}
		public static void DoBitmapSubtitles(BaseEngineCP.BitmapSubtitlesParams bmp)
		{
			lock(csBitmapSubtitles)
			{
				if(BitmapSubtitles != null)
				{
					BitmapSubtitles(bmp);
				}
			}
		}
		#endregion

		#region DvbEpgPressent_
		
		public delegate void OnDvbEpgPressentHandler();
		static object csOnDvbEpgPressent = new object();
		static event OnDvbEpgPressentHandler DvbEpgPressent = null;
		public static void OnDvbEpgPressent_AddEvent(OnDvbEpgPressentHandler p)
		{
			lock(csOnDvbEpgPressent)
			{
				DvbEpgPressent += p;
			}
		}
		public static void OnDvbEpgPressent_RemoveEvent(OnDvbEpgPressentHandler p)
		{
			lock(csOnDvbEpgPressent)
			{
				DvbEpgPressent -= p;
			}
		}
		/// <summary>
		/// Carries no data; it only signals that DVB EPG is present.
		/// </summary>
		public static void DoDvbEpgPressent()
		{
			lock(csOnDvbEpgPressent)
			{
				if(DvbEpgPressent != null)
				{
					DvbEpgPressent();
				}
			}
		}
		#endregion

		#region MediaPropertiesChanged_
		
		public delegate void OnMediaPropertiesHandler(int graphID, MediaProperties mp);
		static object csMediaPropertiesChanged = new object();
		static event OnMediaPropertiesHandler MediaPropertiesChanged2 = null;
		public static void MediaPropertiesChanged_AddEvent(OnMediaPropertiesHandler p)
		{
			lock(csMediaPropertiesChanged)
			{
				MediaPropertiesChanged2 += p;
			}
		}
		public static void MediaPropertiesChanged_RemoveEvent(OnMediaPropertiesHandler p)
		{
			lock(csMediaPropertiesChanged)
			{
				MediaPropertiesChanged2 -= p;
			}
		}
		/// <summary>
		/// graphID is passed through for handlers to filter on; this method raises the event for
		/// every graph ID.
		/// </summary>
		public static void DoMediaProperties(int graphID, MediaProperties mp)
		{
			lock(csMediaPropertiesChanged)
			{
				if(MediaPropertiesChanged2 != null)
				{
					MediaPropertiesChanged2(graphID, mp);
				}
			}
		}
		#endregion
	}
}
