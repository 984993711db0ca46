/*
 * Keeps a table of last-update times in UTC, keyed by provider or by element name, plus the list
 * of global guide links, and stores both in an INI file in the application data folder.
 * LoadSettings rebuilds the table and the list from the file. Every SetTime call changes one entry
 * and then rewrites the file through SaveSettings. All reads and writes of the table and the link
 * list run under a lock on m_Times, so updates from several threads are serialized.
 */
using System;
using System.Collections.Generic;
using BaseTypes;
using NoPCL;
using Tools;

namespace ExchangeHub
{
    /// <summary>
    /// Last update times of providers and other update elements, and the global guide links;
    /// stored in AutoUpdate.ini in the application data folder.
    /// </summary>
    public class AutoUpdateSettings
    {
        /// <summary>
        /// Switches the automatic (timer) updates off, for debugging.
        /// </summary>
        public static bool bDebugAutoUpdateDisable = false;

        const string FILE_NAME = "AutoUpdate.ini";
        const string TIMES = "Times";
        const string LINKS = "EpgLinks";

        /// <summary>
        /// Guarded by the m_Times lock as well; LoadSettings replaces the list object instead of
        /// clearing it.
        /// </summary>
        public List<XmlTvSource> m_EpgLinks = new List<XmlTvSource>();
        /// <summary>
        /// Keys are "P" + device hex + "_" + subid for providers and "E_" + name for elements; the
        /// values are UTC.
        /// </summary>
        private Dictionary<string, DateTime> m_Times = new Dictionary<string, DateTime>();

        private static PclFile GetFile()
        {
            return PEMain.st.InitParameters.ApplicationDataPath.OpenFileInfo(FILE_NAME);
        }

        public void LoadSettings()
        {
            lock (m_Times)
            {
                m_Times.Clear();
                m_EpgLinks = new List<XmlTvSource>();
                try
                {
                    NetIniFile ini = new NetIniFile(GetFile(), false);
                    Dictionary<string, string> times = ini.ReadSection(TIMES);
                    if (times != null)
                    {
                        foreach (KeyValuePair<string, string> kv in times)
                        {
                            long ticks;
                            // Times are stored as tick counts. A value that does not parse, is
                            // zero or negative, or exceeds DateTime.MaxValue is skipped, so the
                            // DateTime constructor cannot throw.
                            if (long.TryParse(kv.Value, out ticks) && ticks > 0 && ticks <= DateTime.MaxValue.Ticks)
                                m_Times[kv.Key] = new DateTime(ticks, DateTimeKind.Utc);
                        }
                    }
                    // Links are stored as Count plus numbered Url{i} and Alias{i} keys. An entry
                    // with an empty Url is dropped, so after the next save the remaining links are
                    // numbered again from 0.
                    int cnt = ini.ReadInt(LINKS, "Count", 0);
                    for (int i = 0; i < cnt; i++)
                    {
                        XmlTvSource src = new XmlTvSource();
                        src.Url = ini.ReadString(LINKS, "Url" + i.ToString(), "");
                        src.Alias = ini.ReadString(LINKS, "Alias" + i.ToString(), "");
                        if (!string.IsNullOrEmpty(src.Url))
                            m_EpgLinks.Add(src);
                    }
                }
                catch (Exception e)
                {
                    // A load failure is only logged; the table and list keep whatever was read
                    // before the error.
                    if (TaskManager._m.m_Log != null)
                        TaskManager._m.m_Log.WriteLine("AutoUpdateSettings load error " + e.Message);
                }
            }
        }

        public void SaveSettings()
        {
            if (PEMain.st.g_bSkipAnyDataSaving)
                return;
            // This is the same lock SetTime and GetTime take, so the dictionary cannot change
            // while it is enumerated here.
            lock (m_Times)
            {
                try
                {
                    NetIniFile ini = new NetIniFile(GetFile(), false);
                    foreach (KeyValuePair<string, DateTime> kv in m_Times)
                        ini.WriteString(TIMES, kv.Key, kv.Value.Ticks.ToString());
                    ini.WriteInt(LINKS, "Count", m_EpgLinks.Count);
                    for (int i = 0; i < m_EpgLinks.Count; i++)
                    {
                        ini.WriteString(LINKS, "Url" + i.ToString(), m_EpgLinks[i].Url);
                        ini.WriteString(LINKS, "Alias" + i.ToString(), m_EpgLinks[i].Alias);
                    }
                    ini.Save();
                }
                catch (Exception e)
                {
                    if (TaskManager._m.m_Log != null)
                        TaskManager._m.m_Log.WriteLine("AutoUpdateSettings save error " + e.Message);
                }
            }
        }

        private static string ProviderKey(DeviceID devID, string subid)
        {
            // Example: device 0x80050001 and subid "sat" give "P80050001_sat"; a null subid gives
            // "P80050001_".
            return string.Format("P{0:X8}_{1}", devID.All, subid ?? "");
        }

        private DateTime GetTime(string key)
        {
            lock (m_Times)
            {
                DateTime t;
                // A key that was never stored reads as DateTime.MinValue.
                return m_Times.TryGetValue(key, out t) ? t : DateTime.MinValue;
            }
        }

        private void SetTime(string key, DateTime utc)
        {
            lock (m_Times)
            {
                m_Times[key] = utc;
            }
            // The save runs outside the lock; SaveSettings locks again and writes the whole table,
            // so every single update costs a full file write.
            SaveSettings();
        }

        public DateTime GetProviderLastUpdateTimeUtc(DeviceID devID, string subid)
        {
            return GetTime(ProviderKey(devID, subid));
        }

        public void SetProviderLastUpdateTimeUtc(DeviceID devID, string subid, DateTime utc)
        {
            SetTime(ProviderKey(devID, subid), utc);
        }

        public void SetElementLastUpdateTimeUtc(string element, DateTime utc)
        {
            SetTime("E_" + element, utc);
        }

        /// <summary>
        /// Same rule as Provider.CheckUpdateInterval: FromSettings and ForList are always due,
        /// other modes once interval has passed since the stored time. lastUpdateUtc gets the
        /// stored time (MinValue when none). Nothing is written here.
        /// </summary>
        public bool IsGoodTimeForElement(string element, UpdateProviderRequestParams p, TimeSpan interval, out DateTime lastUpdateUtc)
        {
            lastUpdateUtc = GetTime("E_" + element);
            if (p.IntervalMode == UpdateProviderRequestParams.EIntervalMode.FromSettings || p.IntervalMode == UpdateProviderRequestParams.EIntervalMode.ForList)
                return true;
            if (p.IntervalMode == UpdateProviderRequestParams.EIntervalMode.ByForceMode)
                return p.ForceMode != Task.EForceMode.None;
            // A zero or negative interval turns off timed updates for this element.
            if (interval <= TimeSpan.Zero)
                return false;
            // Example: with an interval of 6 h, a stored time of 10:00 UTC and a current time of
            // 15:00 UTC, the difference is 5 h and the element is not due. With no stored time the
            // difference from MinValue makes it due.
            return p.UtcNow - lastUpdateUtc >= interval;
        }

        /// <summary>
        /// Adds the global guide links.
        /// </summary>
        public void GetXmlTvSources(List<XmlTvSource> list)
        {
            lock (m_Times)
            {
                list.AddRange(m_EpgLinks);
            }
        }
    }
}
