using System;
using BaseEngine;
using CPC.Engines;

namespace ProgDvbCommon
{
    /// <summary>
    /// Work shared by the actions.
    /// </summary>
    public static class ActionsFunctions
    {
        /// <summary>
        /// Starts a recording of the graph into fname (a name is made from the channel when it is
        /// empty; the name used is given back), until utcEnd (MinValue: no end), then finishAction.
        /// Null with the reason in result when it did not start.
        /// </summary>
        public static RecordProcessID Record(bool scheduled, BaseXtvGraph graph, ref string fname, DateTime utcEnd, BaseEngineCP.ESchedulerCommand finishAction, string fileFormat, out ERecordResult result)
        {
            // FILL: caller Actions/MyKeycodes.cs:194 (StartRecord action: scheduled false, the current
            // graph, fname = the action's parameter, MinValue, None, UIOptions.RecordFormat), and the
            // scheduler (CPCScheduler.ICommandPerformance_StartRecord). Refuse with
            // ERecordResult.NoLicense when CpcEnginesManager.Owner.CheckAndShowLimitMessage() is
            // false; make sure the record folder exists (CPC.Helpers.MyFolders.CheckAndCreateRecordPath,
            // ErrorePath when it cannot be made, ErrorReadOnlyDevice when it is not writable); build
            // the file name when empty with Tools.RecordFileNameGenerator._m from fileFormat and the
            // current channel (CPC.Engines.Main.GetCurrentChannel()) inside EnginesSettings.RecordPath;
            // then graph.StartRecord(fname, utcEnd, (int)finishAction, ref result) (MinValue gives the
            // no-end form); result OK with the handle, else the engine's result.
            throw new System.NotImplementedException("FILL");
        }
    }
}
