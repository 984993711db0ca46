using System;
using System.Collections.Generic;
using BaseTypes;

namespace EPG.Data
{
    /// <summary>
    /// The guide base: one EpgMagazineDevGroup per device, stored next to the channel base
    /// (ChList.ChannelList.CurrentPath, files starting with "epg").
    /// </summary>
    public class EpgDataStorage
    {
        /// <summary>
        /// How long past events are kept for channels without an archive.
        /// </summary>
        public static TimeSpan BaseStorePeriod = TimeSpan.FromDays(1);
        /// <summary>
        /// Upper limit for keeping past events of channels with an archive.
        /// </summary>
        public static TimeSpan BaseArchiveStorePeriod = TimeSpan.FromDays(14);

        protected List<EpgMagazineDevGroup> m_DevGroups = new List<EpgMagazineDevGroup>();

        /// <summary>
        /// Language of texts that come without one (JTV, most provider guides).
        /// </summary>
        public LanguageID MainBaseDefaultLanguage = LanguageID.Default();

        public EpgMagazineDevGroup GetDevGroup(uint devID)
        {
            lock (m_DevGroups)
            {
                foreach (EpgMagazineDevGroup g in m_DevGroups)
                {
                    if (g.DevID == devID)
                        return g;
                }
            }
            return null;
        }

        /// <summary>
        /// DeviceID.All of every device that has guide data.
        /// </summary>
        public List<uint> GetDeviceIDList()
        {
            List<uint> list = new List<uint>();
            lock (m_DevGroups)
            {
                foreach (EpgMagazineDevGroup g in m_DevGroups)
                    list.Add(g.DevID);
            }
            return list;
        }

        /// <summary>
        /// True when the base holds guide records of the device.
        /// </summary>
        public bool IsDevicePressentInBase(DeviceID devID)
        {
            // FILL: true when the device has a guide group with at least one channel in memory or
            // stored guide files (data + index) in the channel folder; the download thread calls
            // it (TaskManager.ProcessRequestCheckTime:652) to refill an empty guide even when the
            // remote file did not change.
            throw new NotImplementedException("FILL");
        }

        /// <summary>
        /// The stored guide of a channel, or null when it has none.
        /// </summary>
        public EpgChannel GetEpgChannel(Channel ch)
        {
            // FILL: find (loading the device group from its files on first use: index + data, via
            // EpgChannel.Load2 with ChannelList._m.GetDevGroup(devID)) the EpgChannel whose
            // OrigenalChannel has ch.m_ID (ChannelID.CompareIDes); null when none. Used by
            // EpgChannelItem.GetOldChannelsFromBase for the provider guide commands.
            throw new NotImplementedException("FILL");
        }

        /// <summary>
        /// Moves the stored events of a channel whose EPG shift changes to newShift; called before
        /// the channel's m_EpgShift is updated, so the old value is still on the channel.
        /// </summary>
        public void OnApplayTimeOffsetChanges(Channel ch, TimeSpan newShift)
        {
            // FILL: shift the UtcTime of every event of ch's EpgChannel by (newShift -
            // ch.m_EpgShift) and mark its device group for saving. Caller:
            // BaseNetProviderType.SetProviderEpgShiftAndUpdateChannels (ProvidersBase.cs:774).
            throw new NotImplementedException("FILL");
        }

        /// <summary>
        /// Writes the guide of one device to its files.
        /// </summary>
        public void SaveOneDevID(DeviceID devID)
        {
            // FILL: write the device group of devID.All: index + data files in the channel folder
            // through EpgChannel.CloneForSave/SaveChannel (offsets in the index, see
            // EpgChannel.SaveChannel); nothing while PEMain.st.g_bSkipAnyDataSaving. Caller:
            // TaskManager.SaveGuideIfNeedForTask:908 after the last guide task of a provider.
            throw new NotImplementedException("FILL");
        }

        /// <summary>
        /// Cancels a running load or merge of guide data (shutdown, cancel of all tasks).
        /// </summary>
        public void StopLoadingOperation()
        {
            // FILL: signal any running load/import of guide groups to stop at the next channel and
            // return at once (must not throw when nothing runs). Callers:
            // TaskManager.StopAllExludeSave:134 and OnExit:157.
            throw new NotImplementedException("FILL");
        }
    }
}
