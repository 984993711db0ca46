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
            // FILL: caller PelroFenCustom.cs:328 (the "Update" main menu item). For every enabled
            // provider of Providers.ProvidersManager._m build an ExchangeHub.UpdateProviderRequestParams
            // (forced: Task.EForceMode forcing the download, bNeedChannelList and bNeedEpg true),
            // let the provider fill it (Provider.GetTaskListForProviderUpdate) and queue the tasks
            // with ExchangeHub.TaskManager._m.AddTasks; the updating status page shows the progress.
            throw new System.NotImplementedException("FILL");
        }

        /// <summary>
        /// The channels deleted from the lists that can still be brought back, as channel nodes.
        /// </summary>
        public static List<Node> GetListForUndelete()
        {
            // FILL: callers ChannelListUndeletePageModel.cs:28 (the undelete page lists them; a
            // click asks and puts the node back into the current tree), GenChannelContextMenu.cs:1006
            // (the "Undelete" item shows only when the list is not empty). The deleted channels are
            // the channels of ChList.ChannelList._m (the storage) that are in no tree of
            // GetTreesList() any more; each one as a new Node(channel, null), sorted by caption.
            throw new System.NotImplementedException("FILL");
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
