using System.Collections.Generic;
using ChList;
using NoPCL;

namespace CPC.Helpers
{
    /// <summary>
    /// Odd jobs of the menus: the version text, the manual update of every source, the list of
    /// deleted channels to undelete, deleting a played file.
    /// </summary>
    public static class MyFunctions
    {
        /// <summary>
        /// The version shown to the user: "major.minor.patch-label (commits)".
        /// </summary>
        public static string GetFullVersionString()
        {
            string v = ThisAssembly.Git.BaseVersion.Major + "." + ThisAssembly.Git.BaseVersion.Minor + "." + ThisAssembly.Git.BaseVersion.Patch;
            string label = ThisAssembly.Git.Tag;
            int i = label.LastIndexOf('-');
            if (i > 0 && i < label.Length - 1)
                v += label.Substring(i);
            return v + " (" + ThisAssembly.Git.Commits + ")";
        }

        /// <summary>
        /// Updates every enabled source now: channel lists and guides, whatever their intervals.
        /// </summary>
        public static void Update()
        {
            // Forced, so that every provider, the guide links and the DVB tables are due now.
            ExchangeHub.UpdateProviderRequestParams p = new ExchangeHub.UpdateProviderRequestParams(ExchangeHub.Task.EForceMode.Force);
            p.bNeedChannelList = true;
            p.bNeedEpg = true;
            p.IntervalMode = ExchangeHub.UpdateProviderRequestParams.EIntervalMode.FromSettings;
            ExchangeHub.TaskManager._m.GetAllTasks(p);
            if (p.Result.Count > 0)
                ExchangeHub.TaskManager._m.AddTasks(p.Result);
        }

        /// <summary>
        /// The channels deleted from the current list that can still be brought back, as channel
        /// nodes sorted by caption.
        /// </summary>
        public static List<Node> GetListForUndelete()
        {
            // The deleted channels of the current list, as the undelete page puts them back there.
            List<Node> list = new List<Node>();
            ChannelTree tree = ChannelList._m == null ? null : ChannelList._m.GetCurrentTree();
            if (tree == null)
                return list;
            foreach (BaseTypes.Channel ch in tree.GetDeletedChannels())
                list.Add(new Node(ch, null));
            list.Sort((a, b) => string.Compare(a.Text, b.Text, System.StringComparison.CurrentCultureIgnoreCase));
            return list;
        }

        /// <summary>
        /// Deletes a played (recorded) file; a failure is only logged.
        /// </summary>
        public static void SafeDeletePlaybackFile(PclFile f)
        {
            if (f == null)
                return;
            try
            {
                if (Engines.Main.GetPlaybackFileName() == f.GetLongFileName())
                    Engines.Main.SetCurrentChannel(Engines.SetChannelParams.ParamsForStop());
                if (f.IsExists())
                    f.DeleteFile();
            }
            catch (System.Exception e)
            {
                ProgDvbCommon.UILog.Log("SafeDeletePlaybackFile: " + e.Message);
            }
        }
    }
}
