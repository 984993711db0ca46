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
            result = ERecordResult.GraphNotStarted;
            if (graph == null)
                return null;

            string folder = EnginesSettings.RecordPath;
            CPC.Helpers.MyFolders.CheckAndCreateRecordPath();
            if (!System.IO.Directory.Exists(folder))
            {
                result = ERecordResult.ErrorePath;
                fname = folder;
                return null;
            }
            if (string.IsNullOrEmpty(fname))
            {
                BaseTypes.Channel ch = Main.GetCurrentChannel();
                string evName = null;
                if (ch != null)
                {
                    BaseTypes.EpgEvent ev = FindEventNow(ch);
                    BaseTypes.EpgEventText t = ev == null ? null : ev.GetDefaultEpgText(CPC.Loc.DefaultLanguageID);
                    if (t != null)
                        evName = t.Caption;
                }
                fname = System.IO.Path.Combine(folder, Tools.RecordFileNameGenerator._m.Generate(fileFormat, ch == null ? "" : ch.m_Caption, evName, DateTime.Now));
            }
            else if (!System.IO.Path.IsPathRooted(fname))
                fname = System.IO.Path.Combine(folder, fname);

            // the engine layer refuses without a licence (EnginePlatformApi.Record_ThStart)
            ERecordResult rr = ERecordResult.Error;
            RecordProcessID id = utcEnd == DateTime.MinValue && finishAction == BaseEngineCP.ESchedulerCommand.None
                ? graph.StartRecord(fname, ref rr)
                : graph.StartRecord(fname, utcEnd, (int)finishAction, ref rr);
            result = rr;
            Log.WriteLine(string.Format("Record{0} {1}: {2}", scheduled ? " (scheduled)" : "", fname, result));
            return result == ERecordResult.OK ? id : null;
        }

        static BaseTypes.EpgEvent FindEventNow(BaseTypes.Channel ch)
        {
            EPG.Data.EpgChannel ec = EPG.EpgInstance.MainStorage.CurrentEpgChannel;
            if (ec == null)
                return null;
            int pos = ec.Events.FindEventForTime(CrossPlatformCpp.ChannelTime.UtcNow());
            return pos >= 0 ? ec.Events[pos] : null;
        }
    }
}
