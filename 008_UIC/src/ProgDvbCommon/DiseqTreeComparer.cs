using System.Collections.Generic;
using BaseTypes;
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
        readonly List<string> _BeforeCaptions = new List<string>();

        /// <summary>
        /// Remembers the scan points of the providers (and their captions, for when they are gone)
        /// as the TV sources page opens.
        /// </summary>
        public DiseqTreeComparer()
        {
            foreach (Provider p in ProvidersManager._m.GetProviders())
            {
                _Before.Add(p.GetShortProviderID());
                string caption = null;
                try
                {
                    caption = p.GetCaption();
                }
                catch
                {
                }
                _BeforeCaptions.Add(string.IsNullOrEmpty(caption) ? p.GetDeviceID().ToString() : caption);
            }
        }

        static bool IsSame(ShortProviderID a, ShortProviderID b)
        {
            return a.m_DeviceID.Compare(b.m_DeviceID) == 0 && a.m_Lnb == b.m_Lnb && a.m_Position == b.m_Position;
        }

        static bool Contains(List<ShortProviderID> list, ShortProviderID sp)
        {
            foreach (ShortProviderID x in list)
            {
                if (IsSame(x, sp))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// After the page's OK: asks about removed and added sources through dlg and does what
        /// the user chose. The new providers are added to providers (when not null).
        /// </summary>
        public void Check(IDiseqTreeComparerDialogs dlg, List<Provider> providers)
        {
            List<Provider> now = ProvidersManager._m.GetProviders();
            List<ShortProviderID> nowPoints = new List<ShortProviderID>();
            foreach (Provider p in now)
                nowPoints.Add(p.GetShortProviderID());

            // Sources that went away: their channels leave the lists.
            List<ShortProviderID> removed = new List<ShortProviderID>();
            List<string> names = new List<string>();
            for (int i = 0; i < _Before.Count; i++)
            {
                ShortProviderID sp = _Before[i];
                if (!Contains(nowPoints, sp) && !Contains(removed, sp))
                {
                    removed.Add(sp);
                    names.Add(_BeforeCaptions[i]);
                }
            }
            if (removed.Count > 0 && dlg != null)
            {
                if (dlg.IDiseqTreeComparerDialogs_RemoveChannelsComfirmation(string.Join("\n", names)))
                {
                    ChList.ImportChannelsParams ip = new ChList.ImportChannelsParams(new List<Channel>(), ChList.EUpdateChannelsMode.UpdateWithoutDialog);
                    ip.m_ScanPoints.AddRange(removed);
                    ChList.ChannelList._m.ImportChannels(ip, true);
                }
            }

            // New sources: network ones are downloaded, tuners are scanned.
            List<Provider> added = new List<Provider>();
            foreach (Provider p in now)
            {
                if (!Contains(_Before, p.GetShortProviderID()))
                    added.Add(p);
            }
            if (providers != null)
                providers.AddRange(added);
            if (dlg == null || added.Count == 0)
                return;

            List<ExchangeHub.Task> tasks = new List<ExchangeHub.Task>();
            List<string> netNames = new List<string>();
            List<Provider> tuners = new List<Provider>();
            foreach (Provider p in added)
            {
                ProviderType pt = p.GetProviderType();
                if (pt != null && pt.IsNetProvider())
                {
                    ExchangeHub.UpdateProviderRequestParams rp = new ExchangeHub.UpdateProviderRequestParams(tasks, ExchangeHub.Task.EForceMode.ShowError);
                    rp.bNeedChannelList = true;
                    rp.bNeedEpg = true;
                    int cnt = tasks.Count;
                    p.GetTaskListForProviderUpdate(rp);
                    if (tasks.Count > cnt)
                        netNames.Add(p.GetCaption());
                }
                else if ((p.GetAvailableFunctions() & AvailableFunctions.DvbScan) != 0)
                {
                    tuners.Add(p);
                }
            }
            if (tasks.Count > 0 && dlg.IDiseqTreeComparerDialogs_TvSourcesSomeSourcesAddOrUpdate(string.Join("\n", netNames)))
                dlg.IDiseqTreeComparerDialogs_ShowDownloadingProgressForm(tasks);
            if (tuners.Count > 0)
                dlg.IDiseqTreeComparerDialogs_ActionList_Scanner(tuners);
        }
    }
}
