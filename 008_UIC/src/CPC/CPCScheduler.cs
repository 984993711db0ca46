using System;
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
        public static CPCScheduler _m = new CPCScheduler();

        public void AddSchedulerItem(SchedulerItem item)
        {
            // FILL: callers PopupReminderTaskPropertiesDlg.cs:94, PopupSchedulerRecordTaskPropertiesDlg
            // .cs:112 (OK on a new task). Load the list (SchedulerItemList.Load), give the item a new
            // m_ID (one above the largest), compute its next run (m_UtcNextExecute), add it, Save, and
            // refresh the scheduler page (EVideoPanelMode.Scheduler).
            throw new System.NotImplementedException("FILL");
        }

        public void DeleteSchedulerItem(SchedulerItem item)
        {
            // FILL: callers PopupReminderTaskPropertiesDlg.cs:69, PopupSchedulerRecordTaskPropertiesDlg
            // .cs:83 (Delete). Remove the item of the same m_ID from the list and Save; a recording it
            // runs (m_RecordCursorID) is stopped first.
            throw new System.NotImplementedException("FILL");
        }

        public void SetItemAfterEdit(SchedulerItem item)
        {
            // FILL: callers PopupReminderTaskPropertiesDlg.cs:98, PopupSchedulerRecordTaskPropertiesDlg
            // .cs:114 (OK on an edited task). Replace the stored item of the same m_ID by item
            // (SchedulerItem.Assing), recompute its next run and Save.
            throw new System.NotImplementedException("FILL");
        }

        /// <summary>
        /// The engine reports a recording's state (StaticProgEngineEvents.UpdateRecordState).
        /// </summary>
        public void OnUpdateRecordStateProc(int graphid, BaseEngineCP.ERecordUpdateType state, string fname, ESchedulerCommand finishComand)
        {
            // FILL: subscribed by ProgDvbEngine.Engine_Init (ProgDvbEngine.cs:273). On Finished /
            // RecordStopedFromEngine of a recording started by a task: mark the task done
            // (m_Stage, m_LastExecuteResult), Save the list, and run finishComand (Exit ->
            // CpcEnginesManager.Owner.CloseApp(), Sleep -> Owner.Sleep()); Started/Update only refresh
            // the list.
            throw new System.NotImplementedException("FILL");
        }

        public bool ICommandPerformance_Reminder(int itemID, SReminderParams p)
        {
            if (CPC.Engines.CpcEnginesManager.Owner == null)
                return false;
            CPC.Engines.CpcEnginesManager.Owner.Dlg_OnReminder(p);
            return true;
        }

        public bool ICommandPerformance_DoCommand(int itemID, ESchedulerCommand cmd, string param)
        {
            // FILL: the scheduler runs a command task: Exit -> CpcEnginesManager.Owner.CloseApp(),
            // Sleep -> Owner.Sleep(), None/NothingAfterRecord -> nothing; true when done.
            throw new System.NotImplementedException("FILL");
        }

        public bool ICommandPerformance_EngineControl(bool start)
        {
            // FILL: the scheduler needs the engine for a task: start -> make sure the native engine
            // runs (CPC.Engines.Main.CreatePlaybackWayEngineIfNeedHelper(MeldaTraEngine)), true when
            // Main.Engine is set; stop -> nothing while something plays, else stop the engine.
            throw new System.NotImplementedException("FILL");
        }

        public GraphID ICommandPerformance_SetChannel(SchedulerItem item, DateTime utcStart, SSetChannelParams p, out bool bError)
        {
            // FILL: the scheduler tunes for a task: find p.m_ChannelID in the channel list
            // (ChList.ChannelList._m.FindChannel; missing -> bError), play it through
            // CPC.Engines.Main.SetCurrentChannel (ESchedulerSetChannelMode.Background tunes without showing
            // the video), and return the graph's ID (GraphID of Main.GetCurrentGraph().GetID()).
            throw new System.NotImplementedException("FILL");
        }

        public RecordProcessID ICommandPerformance_StartRecord(SchedulerItem item, ChannelID channelID, SRecordStartParams p)
        {
            // FILL: the scheduler starts a task's recording: ProgDvbCommon.ActionsFunctions.Record(true,
            // the current graph, ref p.m_FileName, p.m_UtcEndOfClip, p.m_FinishAction,
            // UIOptions.RecordFormat, out result); on a failure Owner.Dlg_OnRecordErrorMessag and null.
            throw new System.NotImplementedException("FILL");
        }
    }
}
