/*
 * Static hub through which engine notifications reach UI code. Some notifications are public
 * static delegate fields that callers assign and invoke directly. Others are private events, each
 * with its own lock object and a trio of _AddEvent, _RemoveEvent and Do... methods that subscribe,
 * unsubscribe and raise under that lock. The Do... methods run every handler on the raising thread
 * while holding the lock, so a subscription change from another thread waits until the handlers
 * return, and raising with no subscriber does nothing.
 */
using System.Collections.Generic;

using BaseEngine;
using static BaseEngine.Mosaic;

using BaseTypes;
using BaseTypes.ChannelsTreeFormat;

namespace BaseEngineCP
{
    public class StaticProgEngineEvents
    {
        public delegate void OnRemoteControlKeyHandler(string key);
        /// <summary>
        /// The public delegate fields have no lock: a plain assignment replaces every earlier
        /// handler, and invoking one that is still null throws, so raisers must check for null
        /// first.
        /// </summary>
        public static OnRemoteControlKeyHandler OnRemoteControl;

        public delegate void OnAddNewEventHandler(NewEpgEventParams rawID, EpgEvent ev);
        public static OnAddNewEventHandler OnAddNewEvent;

        public delegate void OnUpdateRecordStateHandler(RecordProcessID graphid, ERecordUpdateType state,
            string fname, ESchedulerCommand finishComand);
        /// <summary>
        /// Private, so subscribers can reach this event only through the locked
        /// UpdateRecordState_AddEvent and UpdateRecordState_RemoveEvent methods.
        /// </summary>
        static event OnUpdateRecordStateHandler UpdateRecordState2 = null;
        /// <summary>
        /// Each cs... field boxes its own int, so every event has a separate lock and raising one
        /// never blocks another.
        /// </summary>
        static object csUpdateRecordState = 1;

        public delegate void OnStartAceStreamHandler();
        public static OnStartAceStreamHandler OnStartAceStream;

        public delegate void OnDVBDeviceBusyHandler();
        public static OnDVBDeviceBusyHandler OnDVBDeviceBusy;

        public delegate void OnTimeshiftOverfillHandler(GraphID id);
        public static OnTimeshiftOverfillHandler OnTimeshiftOverfill;

        public delegate void OnTunerStatusHandler(GraphID graphID, ENetworkConnectionStatus s, int bufferLevel, int peers);
        static event OnTunerStatusHandler TunerStatusChanged2 = null;
        static object csTunerStatusChanged = 1;

        public delegate void OnTextSubtitlesHandler(GraphID graphID, int charsPerLine, string line3, List<string> lines);
        static event OnTextSubtitlesHandler TextSubtitles2 = null;
        static object csTextSubtitles = 1;

        public delegate void OnBitmapSubtitlesHandler(GraphID graphID, BitmapSubtitlesParams bmp);
        static event OnBitmapSubtitlesHandler BitmapSubtitles = null;
        static object csBitmapSubtitles = 1;

        public delegate void OnDvbEpgPressentHandler();
        static event OnDvbEpgPressentHandler DvbEpgPressent = null;
        static object csOnDvbEpgPressent = 1;

        public delegate void OnRequestPositionerDelayHandler(System.TimeSpan delay);
        public static OnRequestPositionerDelayHandler OnRequestPositionerDelay;


        public delegate void OnAskAccessAuthenticationHandler(DeviceID devID, string realm);
        public static OnAskAccessAuthenticationHandler OnAskAccessAuthentication;

        public delegate bool OnChannelChangeHandler(ChannelID chID);
        public static OnChannelChangeHandler OnChannelChange;

        public delegate string RequestXmltvGuideHandler();
        public static RequestXmltvGuideHandler OnRequestXmltvGuide;

        /// <summary>
        /// The only delegate here that returns data: the handler supplies the channel list for the
        /// given sub-list type, transponder channel and folders.
        /// </summary>
        public delegate List<Channel> GetChannelListHandler(ESubListType slt, Channel chForTransponder, List<string> folders);
        public static GetChannelListHandler OnGetChannelList;

        public delegate void ReceiveChannelListHandler(List<Channel> list);
        public static ReceiveChannelListHandler OnPatReceiveScannedChannels = null;


        public delegate void PatParserSidListReceiveHandler(DeviceID devID, Channel base_channel, Dictionary<int, int> list);
        public static PatParserSidListReceiveHandler OnPatParserSidListReceive = null;

        public delegate void OnMediaPropertiesHandler(GraphID graphID, MediaProperties mp);
        static event OnMediaPropertiesHandler MediaPropertiesChanged2 = null;
        static object csMediaPropertiesChanged = 1;

        public delegate void MosaicImageReceiveHandler(EResult result, ChannelID ch, System.IntPtr bitmap);
        public static MosaicImageReceiveHandler OnMosaicImageReceive = null;

        public delegate void OnPlayTimePmtParserChannelUpdateHandler(GraphID graph, Channel channel, bool firstScanAfterSid0, ChannelID oldChannelID);
        public static OnPlayTimePmtParserChannelUpdateHandler OnPlayTimePmtParserChannelUpdate = null;

        /// <summary>
        /// Adding the same handler twice makes it run twice per raise; each remove takes out one
        /// occurrence.
        /// </summary>
        public static void UpdateRecordState_AddEvent(OnUpdateRecordStateHandler p)
        {
            lock (csUpdateRecordState)
                UpdateRecordState2 += p;
        }
        public static void UpdateRecordState_RemoveEvent(OnUpdateRecordStateHandler p)
        {
            lock (csUpdateRecordState)
                UpdateRecordState2 -= p;
        }
        /// <summary>
        /// The null check and the invocation happen under the same lock, so a concurrent
        /// RemoveEvent cannot empty the event between them.
        /// </summary>
        public static void DoUpdateRecordState(RecordProcessID id, ERecordUpdateType state,
            string fname, ESchedulerCommand finishComand)
        {
            lock (csUpdateRecordState)
                if (UpdateRecordState2 != null)
                    UpdateRecordState2(id, state, fname, finishComand);
        }

        public static void TunerStatusChanged_AddEvent(OnTunerStatusHandler p)
        {
            lock (csTunerStatusChanged)
                TunerStatusChanged2 += p;
        }
        public static void TunerStatusChanged_RemoveEvent(OnTunerStatusHandler p)
        {
            lock (csTunerStatusChanged)
                TunerStatusChanged2 -= p;
        }
        /// <summary>
        /// Forwards graph, status, buffer level and peer count unchanged to every subscriber; for
        /// example, a status of Buffering with bufferLevel 40 reaches each handler exactly as
        /// given.
        /// </summary>
        public static void DoTunerStatus(GraphID graphID, ENetworkConnectionStatus s, int bufferLevel, int peers)
        {
            lock (csTunerStatusChanged)
                if (TunerStatusChanged2 != null)
                    TunerStatusChanged2(graphID, s, bufferLevel, peers);
        }

        public static void TextSubtitles_AddEvent(OnTextSubtitlesHandler p)
        {
            lock (csTextSubtitles)
                TextSubtitles2 += p;
        }
        public static void TextSubtitles_RemoveEvent(OnTextSubtitlesHandler p)
        {
            lock (csTextSubtitles)
                TextSubtitles2 -= p;
        }
        /// <summary>
        /// lines and line3 are passed by reference, so every handler sees the same List instance
        /// that the raiser built.
        /// </summary>
        public static void DoTextSubtitles(GraphID graphID, int charsPerLine, string line3, List<string> lines)
        {
            lock (csTextSubtitles)
                if (TextSubtitles2 != null)
                    TextSubtitles2(graphID, charsPerLine, line3, lines);
        }

        public static void BitmapSubtitles_AddEvent(OnBitmapSubtitlesHandler p)
        {
            lock (csBitmapSubtitles)
                BitmapSubtitles += p;
        }
        public static void BitmapSubtitles_RemoveEvent(OnBitmapSubtitlesHandler p)
        {
            lock (csBitmapSubtitles)
                BitmapSubtitles -= p;
        }
        /// <summary>
        /// Every handler receives the same BitmapSubtitlesParams object, so a handler that changes
        /// its fields changes what later handlers see.
        /// </summary>
        public static void DoBitmapSubtitles(GraphID graphID, BitmapSubtitlesParams bmp)
        {
            lock (csBitmapSubtitles)
                if (BitmapSubtitles != null)
                    BitmapSubtitles(graphID, bmp);
        }

        public static void OnDvbEpgPressent_AddEvent(OnDvbEpgPressentHandler p)
        {
            lock (csOnDvbEpgPressent)
                DvbEpgPressent += p;
        }
        public static void OnDvbEpgPressent_RemoveEvent(OnDvbEpgPressentHandler p)
        {
            lock (csOnDvbEpgPressent)
                DvbEpgPressent -= p;
        }
        /// <summary>
        /// Takes no arguments, so subscribers learn only that EPG data is present, not which graph
        /// it belongs to.
        /// </summary>
        public static void DoDvbEpgPressent()
        {
            lock (csOnDvbEpgPressent)
                if (DvbEpgPressent != null)
                    DvbEpgPressent();
        }

        public static void MediaPropertiesChanged_AddEvent(OnMediaPropertiesHandler p)
        {
            lock (csMediaPropertiesChanged)
                MediaPropertiesChanged2 += p;
        }
        public static void MediaPropertiesChanged_RemoveEvent(OnMediaPropertiesHandler p)
        {
            lock (csMediaPropertiesChanged)
                MediaPropertiesChanged2 -= p;
        }
        /// <summary>
        /// Forwards the same MediaProperties object to every subscriber while
        /// csMediaPropertiesChanged is held.
        /// </summary>
        public static void DoMediaProperties(GraphID graphID, MediaProperties mp)
        {
            lock (csMediaPropertiesChanged)
                if (MediaPropertiesChanged2 != null)
                    MediaPropertiesChanged2(graphID, mp);
        }
    }
}
