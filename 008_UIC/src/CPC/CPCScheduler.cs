/*
 * Keeps one process-wide list of scheduled tasks and runs the due ones from a periodic timer.
 * SchedulerProcessor does the actual planning and execution, and it calls back into this class
 * through ICommandPerformance to switch channels, start recordings, show reminders and run
 * commands. The list is loaded from its file only when first needed, and it is dropped whenever
 * Reload runs or Start begins a new timer. Every access to the list happens under _Sync. Each add,
 * edit or delete is saved at once and then reported to the UI through AfterChange.
 */
using System;
using System.Threading;
using BaseEngine;
using BaseEngineCP;
using BaseTypes;
using ProvidersEngine.Scheduler;

namespace CPC
{
    /// <summary>
    /// The scheduler of the application: its tasks (recordings, reminders, commands) kept in
    /// the scheduler's list, run when due, and what a due task asks the application to do.
    /// </summary>
    public class CPCScheduler : ICommandPerformance
    {
        /// <summary>
        /// The single instance. Its constructor subscribes Reload to SchedulerProcessor.OnCleared,
        /// so that event always causes the list to be reloaded.
        /// </summary>
        public static CPCScheduler _m = new CPCScheduler();

        /// <summary>
        /// How often the due tasks are looked for.
        /// </summary>
        public static int CheckPeriodMS = 1000;

        /// <summary>
        /// Guards _List, _Timer and _UtcLastCheck. The timer callback and the UI-side callers can
        /// reach the list at the same time.
        /// </summary>
        readonly object _Sync = new object();
        SchedulerItemList _List = null;
        Timer _Timer = null;
        /// <summary>
        /// The end of the window covered by the previous check. DateTime.MinValue means no check
        /// has run yet.
        /// </summary>
        DateTime _UtcLastCheck = DateTime.MinValue;

        CPCScheduler()
        {
            SchedulerProcessor.OnCleared += Reload;
        }

        /// <summary>
        /// The tasks are read again from the scheduler's file (it was cleared, or an import
        /// replaced it).
        /// </summary>
        public void Reload()
        {
            lock (_Sync)
            {
                _List = null;
            }
        }

        /// <summary>
        /// The tasks, read from the scheduler's file the first time.
        /// </summary>
        SchedulerItemList List
        {
            get
            {
                // The getter takes no lock of its own, so callers must already hold _Sync. After
                // loading, each task's next execution is computed from the current time, so the
                // stored times never decide what runs.
                if (_List == null)
                {
                    _List = new SchedulerItemList();
                    _List.Load();
                    foreach (SchedulerItem it in _List)
                        SchedulerProcessor.UpdateNextExecute(it, DateTime.UtcNow);
                }
                return _List;
            }
        }

        /// <summary>
        /// Starts running the tasks at their time (the program's start calls it); the list is read
        /// again from its file, and the tasks due in the last minute before it still run.
        /// </summary>
        public void Start()
        {
            lock (_Sync)
            {
                // The processor is linked to this instance even when the timer is already running.
                // SchedulerCreateParams returns at once if that link already exists.
                SchedulerCreateParams();
                if (_Timer != null)
                    return;
                // Dropping the list makes the next check read the file again. The starting point
                // is moved half a window back, so tasks that fell due just before Start are still
                // caught by the first check.
                _List = null;
                _UtcLastCheck = DateTime.UtcNow - TimeSpan.FromTicks(SchedulerProcessor.EXECUTE_WINDOW_TIME_DOUBLE.Ticks / 2);
                _Timer = new Timer(OnTimer, null, CheckPeriodMS, CheckPeriodMS);
            }
        }

        public void Stop()
        {
            lock (_Sync)
            {
                if (_Timer != null)
                {
                    _Timer.Dispose();
                    _Timer = null;
                }
            }
        }

        void SchedulerCreateParams()
        {
            // SchedulerProcessor.Init runs only once, or again if some other ICommandPerformance
            // has taken the processor's place.
            if (SchedulerProcessor.CommandPerformance == this)
                return;
            SCreateInstanceParams2 p = new SCreateInstanceParams2();
            p.m_pCommandPerformance = this;
            p.m_Mode = ESchedulerMode.Application;
            SchedulerProcessor.Init(p);
        }

        /// <summary>
        /// This runs on a timer thread. The time is captured here, at the tick, so a delayed hop to
        /// the UI thread does not shift the checked window. Without an engines owner, the tasks are
        /// processed directly on the timer thread. With one, they are processed on the UI thread,
        /// and only while the application is not stopping.
        /// </summary>
        void OnTimer(object state)
        {
            CPC.Engines.ICpcEnginesManagerOwner owner = CPC.Engines.CpcEnginesManager.Owner;
            DateTime now = DateTime.UtcNow;
            if (owner == null)
                ProcessDueTasks(now);
            else if (owner.Threads_IsAppNotStoped())
                owner.Threads_UIRun(() => ProcessDueTasks(now));
        }

        /// <summary>
        /// Runs what is due at utcNow (the timer calls it on the UI thread every CheckPeriodMS):
        /// the tasks whose time came since the last check start, started ones go on to their next
        /// step; the list is saved when anything changed.
        /// </summary>
        public void ProcessDueTasks(DateTime utcNow)
        {
            lock (_Sync)
            {
                SchedulerCreateParams();
                // The window runs from last to utcNow. On the very first call without Start, the
                // window reaches half of EXECUTE_WINDOW_TIME_DOUBLE back.
                DateTime last = _UtcLastCheck == DateTime.MinValue ? utcNow - TimeSpan.FromTicks(SchedulerProcessor.EXECUTE_WINDOW_TIME_DOUBLE.Ticks / 2) : _UtcLastCheck;
                // Example: if last is 10:00:05 and now is 10:00:03, nothing runs, and last stays
                // at 10:00:05 as long as that 2 s gap is within the window. In that case the next
                // run resumes from 10:00:05, so no task runs twice.
                if (utcNow <= last)
                {
                    // the clock went back: the check goes on from now
                    if (last - utcNow > SchedulerProcessor.EXECUTE_WINDOW_TIME_DOUBLE)
                        _UtcLastCheck = utcNow;
                    return;
                }
                // The check point moves forward before Execute runs, so a task that throws is not
                // retried within the same window. The file is written only when Execute reports a
                // change.
                _UtcLastCheck = utcNow;
                if (SchedulerProcessor.Execute(List, utcNow, last))
                    List.Save();
            }
        }

        /// <summary>
        /// A copy of the tasks, in the order of the list.
        /// </summary>
        public System.Collections.Generic.List<SchedulerItem> GetItems()
        {
            lock (_Sync)
            {
                // Only the list is copied. Its items are the same objects the scheduler holds, so
                // editing them changes live tasks.
                return new System.Collections.Generic.List<SchedulerItem>(List);
            }
        }

        /// <summary>
        /// The recording of item overlaps another planned recording.
        /// </summary>
        public bool IsRecordIntersection(SchedulerItem item)
        {
            lock (_Sync)
            {
                return SchedulerProcessor.IsRecordIntersection(List, item);
            }
        }

        /// <summary>
        /// Linear search by m_ID. The caller must hold _Sync. Returns null when no task has that
        /// ID.
        /// </summary>
        SchedulerItem FindByID(int id)
        {
            foreach (SchedulerItem it in List)
            {
                if (it.m_ID == id)
                    return it;
            }
            return null;
        }

        public void AddSchedulerItem(SchedulerItem item)
        {
            bool intersection;
            lock (_Sync)
            {
                // The new ID is one above the largest existing ID. It is 1 for an empty list, and
                // IDs 3 and 7 give 8. Gaps left by deletions are never reused.
                int id = 0;
                foreach (SchedulerItem it in List)
                    id = Math.Max(id, it.m_ID);
                item.m_ID = id + 1;
                item.m_Stage = EStage.NotYetStarted;
                SchedulerProcessor.UpdateNextExecute(item, DateTime.UtcNow);
                // The overlap is checked before the item is added, so the item is never compared
                // with itself.
                intersection = SchedulerProcessor.IsRecordIntersection(List, item);
                List.Add(item);
                List.Save();
                SchedulerProcessor.g_Log.WriteLine("Added " + item.TextLogID + (intersection ? " (overlaps another record)" : ""));
            }
            // Start and AfterChange are called after the lock is released. Start makes sure the
            // timer runs once the first task exists.
            Start();
            AfterChange(intersection);
        }

        public void DeleteSchedulerItem(SchedulerItem item)
        {
            lock (_Sync)
            {
                // The task is looked up by ID, so a copy of a task can stand for the stored one.
                SchedulerItem stored = FindByID(item.m_ID);
                if (stored == null)
                    return;
                // A recording that is running is stopped before its task is removed, so no
                // recording is left without a task.
                if (stored.m_RecordCursorID != null)
                {
                    stored.m_RecordCursorID.Stop();
                    stored.m_RecordCursorID = null;
                }
                List.Remove(stored);
                List.Save();
                SchedulerProcessor.g_Log.WriteLine("Deleted " + stored.TextLogID);
            }
            AfterChange(false);
        }

        public void SetItemAfterEdit(SchedulerItem item)
        {
            bool intersection;
            lock (_Sync)
            {
                // An unknown ID adds the given object itself. A different object with a known ID
                // has its values copied into the stored one through Assing, so references already
                // held to the stored task stay valid.
                SchedulerItem stored = FindByID(item.m_ID);
                if (stored == null)
                {
                    stored = item;
                    List.Add(item);
                }
                else if (stored != item)
                    stored.Assing(item);
                // a task changed is planned again
                if (stored.m_Stage >= EStage.AfterError)
                    stored.m_Stage = EStage.NotYetStarted;
                SchedulerProcessor.UpdateNextExecute(stored, DateTime.UtcNow);
                intersection = SchedulerProcessor.IsRecordIntersection(List, stored);
                List.Save();
            }
            AfterChange(intersection);
        }

        /// <summary>
        /// The scheduler page shows the new list; an overlap of recordings is told to the user.
        /// </summary>
        void AfterChange(bool intersection)
        {
            // The overlap notice and the menu refresh both need the UI owner; without it, nothing
            // is shown.
            if (intersection && CpcApi.UICOwner != null)
                CpcApi.UICOwner.MessageBox_Tooltip(Loc.GetString("Scheduler_RecordIntersection"));
            if (CpcApi.UICOwner == null)
                return;
            int count;
            lock (_Sync)
            {
                count = List.Count;
            }
            UI.IUIMainApi api = CpcApi.UICOwner.GetMainActivityApi();
            // The menu gets NoTasks or AnyTasks only while the scheduler commands menu is open.
            // The count is read under the lock, but the UI calls are made outside it.
            if (api != null && api.IUIMainApi_GetMenuMode() == UI.ELeftPanelMode.SchedulerCommandsMenu)
                api.IUIMainApi_SendMenuPanelCommand(count == 0 ? UI.EMenuPanelCommands.NoTasks : UI.EMenuPanelCommands.AnyTasks);
        }

        /// <summary>
        /// The engine reports a recording's state (StaticProgEngineEvents.UpdateRecordState).
        /// </summary>
        public void OnUpdateRecordStateProc(int graphid, BaseEngineCP.ERecordUpdateType state, string fname, ESchedulerCommand finishComand)
        {
            // Only the end of a recording matters here: Finished or RecordStopedFromEngine. Every
            // other state is ignored.
            if (state != ERecordUpdateType.Finished && state != ERecordUpdateType.RecordStopedFromEngine)
                return;
            // the finished file joins the list of the recorded files
            if (CPC.Engines.CpcEnginesManager.Owner != null)
                CPC.Engines.CpcEnginesManager.Owner.Threads_UIRun(ChList.RecordedTreeView.CreatelistOrRefreshIfNeed);
            bool byTask = false;
            lock (_Sync)
            {
                // This uses _List directly rather than List, so a list that is not loaded is not
                // read from its file just for this event.
                if (_List != null)
                {
                    foreach (SchedulerItem it in _List)
                    {
                        if (it.m_RecordCursorID == null)
                            continue;
                        // A task matches when it has a recording cursor and one of these holds:
                        // its graph is not valid, the event's graphid is 0, or the graph IDs are
                        // equal. Example: a task on graph 5 skips an event for graph 3 but is
                        // reset by an event for graph 0.
                        if (it.m_GraphID.IsGood && it.m_GraphID.UnsafeID != graphid && graphid != 0)
                            continue;
                        it.m_RecordCursorID = null;
                        it.m_GraphID = GraphID.Invalid();
                        it.m_LastExecuteResult = EErrors.OK;
                        if (it.m_Stage == EStage.Recording)
                            it.m_Stage = EStage.Completed;
                        byTask = true;
                        SchedulerProcessor.g_Log.WriteLine("Record finished " + it.TextLogID + " " + (fname ?? ""));
                    }
                    if (byTask)
                        _List.Save();
                }
            }
            CPC.Engines.ICpcEnginesManagerOwner owner = CPC.Engines.CpcEnginesManager.Owner;
            // The finish command runs on the UI thread with itemID 0, and only when at least one
            // task's recording ended.
            if (byTask && owner != null)
                owner.Threads_UIRun(() => ICommandPerformance_DoCommand(0, finishComand, fname));
        }

        public bool ICommandPerformance_Reminder(int itemID, SReminderParams p)
        {
            if (CPC.Engines.CpcEnginesManager.Owner == null)
                return false;
            CPC.Engines.CpcEnginesManager.Owner.Dlg_OnReminder(p);
            return true;
        }

        /// <summary>
        /// Only Exit and Sleep do anything here, and they need the engines owner; without it they
        /// return false. Every other command is accepted as done.
        /// </summary>
        public bool ICommandPerformance_DoCommand(int itemID, ESchedulerCommand cmd, string param)
        {
            CPC.Engines.ICpcEnginesManagerOwner owner = CPC.Engines.CpcEnginesManager.Owner;
            switch (cmd)
            {
                case ESchedulerCommand.Exit:
                    if (owner == null)
                        return false;
                    owner.CloseApp();
                    return true;
                case ESchedulerCommand.Sleep:
                    if (owner == null)
                        return false;
                    owner.Sleep();
                    return true;
            }
            return true;
        }

        public bool ICommandPerformance_EngineControl(bool start)
        {
            // When starting, an engine of the MeldaTraEngine type is created if none exists. The
            // result tells whether an engine is now present.
            if (start)
            {
                if (CPC.Engines.Main.Engine == null)
                    CPC.Engines.Main.CreatePlaybackWayEngineIfNeedHelper(CPC.Engines.EPlaybackEngineType.MeldaTraEngine);
                return CPC.Engines.Main.Engine != null;
            }
            // When stopping, the engine type is set to None only if nothing is playing or
            // recording, so a running user session is never cut.
            if (!CPC.Engines.Main.IsAnyPlayback() && !CPC.Engines.Main.IsAnyRecords())
                CPC.Engines.Main.CreatePlaybackWayEngineIfNeedHelper(CPC.Engines.EPlaybackEngineType.None);
            return true;
        }

        public GraphID ICommandPerformance_SetChannel(SchedulerItem item, DateTime utcStart, SSetChannelParams p, out bool bError)
        {
            // bError stays true on every early return. It is cleared only once a graph for the
            // channel has been found.
            bError = true;
            Channel ch = ChList.ChannelList._m == null ? null : ChList.ChannelList._m.FindChannel(p.m_ChannelID);
            if (ch == null)
                return GraphID.Invalid();
            Channel cur = CPC.Engines.Main.GetCurrentChannel();
            // The channel is switched only if it is not already current, using its list node when
            // one is found. The result is then checked again, because a switch can leave another
            // channel current.
            if (cur == null || cur.m_ID.CompareIDes(ch.m_ID) != 0)
            {
                ChList.Node node = ProgDvbCommon.Functions.FindChannelNodeByChannel(ch);
                CPC.Engines.SetChannelParams sp = node != null ? new CPC.Engines.SetChannelParams(node, p.m_Mode == ESchedulerSetChannelMode.Normal)
                    : new CPC.Engines.SetChannelParams(ch, p.m_Mode == ESchedulerSetChannelMode.Normal);
                CPC.Engines.Main.SetCurrentChannel(sp);
                cur = CPC.Engines.Main.GetCurrentChannel();
                if (cur == null || cur.m_ID.CompareIDes(ch.m_ID) != 0)
                    return GraphID.Invalid();
            }
            CPC.Engines.BaseXtvGraph g = CPC.Engines.Main.GetCurrentGraph();
            if (g == null)
                return GraphID.Invalid();
            bError = false;
            // A negative graph ID becomes 0.
            return new GraphID(Math.Max(0, g.GetID()));
        }

        public RecordProcessID ICommandPerformance_StartRecord(SchedulerItem item, ChannelID channelID, SRecordStartParams p)
        {
            CPC.Engines.BaseXtvGraph g = CPC.Engines.Main.GetCurrentGraph();
            string fname = p.m_FileName;
            ERecordResult rr;
            // The record call may change fname, and the changed name is the one shown in the error
            // message.
            RecordProcessID id = ProgDvbCommon.ActionsFunctions.Record(true, g, ref fname, p.m_UtcEndOfClip, p.m_FinishAction, UIOptions.RecordFormat, out rr);
            if (rr != ERecordResult.OK)
            {
                if (CPC.Engines.CpcEnginesManager.Owner != null)
                    CPC.Engines.CpcEnginesManager.Owner.Dlg_OnRecordErrorMessag(rr, fname);
                return null;
            }
            // If the record call returns no process ID, one is made from the current graph.
            return id ?? new UIC.Engines.XtvRecordProcessID(g);
        }
    }
}
