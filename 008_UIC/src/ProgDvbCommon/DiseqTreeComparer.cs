using System.Collections.Generic;
using Providers;

namespace ProgDvbCommon
{
    /// <summary>
    /// Compares the sources (scan points) before and after the TV sources page: sources that
    /// went away offer to remove their channels, new ones offer a download or a scan.
    /// </summary>
    public class DiseqTreeComparer
    {
        readonly List<BaseTypes.ShortProviderID> _Before = new List<BaseTypes.ShortProviderID>();

        public DiseqTreeComparer()
        {
            // FILL: caller TVSources/TvSourcesDialogState.cs:25 when the TV sources page opens.
            // Remember the scan points of every provider now (Providers.TvSourcesManager._m / the
            // providers' ShortProviderIDs) in _Before.
            throw new System.NotImplementedException("FILL");
        }

        /// <summary>
        /// After the page's OK: asks about removed and added sources through dlg and does what
        /// the user chose.
        /// </summary>
        public void Check(IDiseqTreeComparerDialogs dlg, List<Provider> providers)
        {
            // FILL: caller TVSources/TvSourcesDialogState.cs (Apply). Scan points in _Before that no
            // provider has now: dlg.IDiseqTreeComparerDialogs_RemoveChannelsComfirmation(text listing
            // them) -> delete their channels (ChList.ChannelList._m). Providers that are new: those
            // that update over the network get their update tasks (GetTaskListForProviderUpdate ->
            // ExchangeHub.TaskManager._m.AddTasks, and dlg.ShowDownloadingProgressForm(tasks) after
            // dlg.TvSourcesSomeSourcesAddOrUpdate(text) says yes); tuners go to
            // dlg.IDiseqTreeComparerDialogs_ActionList_Scanner(list).
            throw new System.NotImplementedException("FILL");
        }
    }
}
