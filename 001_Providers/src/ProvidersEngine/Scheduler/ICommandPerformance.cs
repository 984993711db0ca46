using System;
using BaseTypes;

namespace ProvidersEngine.Scheduler
{
    /// <summary>
    /// What the scheduler asks the application to do when an item is due.
    /// </summary>
    public interface ICommandPerformance
    {
        bool ICommandPerformance_Reminder(int itemID, SReminderParams p);
        bool ICommandPerformance_DoCommand(int itemID, BaseEngineCP.ESchedulerCommand cmd, string param);
        /// <summary>
        /// Starts (true) or stops the engine; false on failure.
        /// </summary>
        bool ICommandPerformance_EngineControl(bool start);
        /// <summary>
        /// Tunes for the item; bError is set on failure.
        /// </summary>
        BaseEngine.GraphID ICommandPerformance_SetChannel(SchedulerItem item, DateTime utcStart, SSetChannelParams p, out bool bError);
        /// <summary>
        /// Starts the recording; null on failure.
        /// </summary>
        BaseEngine.RecordProcessID ICommandPerformance_StartRecord(SchedulerItem item, ChannelID channelID, SRecordStartParams p);
    }
}
