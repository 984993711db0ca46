using System.Collections.Generic;

namespace ProgDvbCommon
{
    /// <summary>
    /// The questions the DiSEqC/source comparison asks the user after the TV sources changed.
    /// </summary>
    public interface IDiseqTreeComparerDialogs
    {
        bool IDiseqTreeComparerDialogs_RemoveChannelsComfirmation(string text);
        bool IDiseqTreeComparerDialogs_TvSourcesSomeSourcesAddOrUpdate(string text);
        void IDiseqTreeComparerDialogs_ShowDownloadingProgressForm(List<ExchangeHub.Task> tasks);
        void IDiseqTreeComparerDialogs_ActionList_Scanner(List<Providers.Provider> providers);
    }
}
