using System;
using System.Collections.Generic;
using BaseTypes;
using EPG.Data;

namespace ExchangeHub
{
    /// <summary>
    /// Downloads a guide file (XMLTV, possibly gzip/zip, or a JTV zip) of a global guide link or a
    /// provider and merges it into the guide base.
    /// </summary>
    public class GuideDownloaderTask : Task
    {
        public Providers.Provider m_Provider;
        private XmlTvSource m_Source;
        private EpgAliasFileID m_Alias;
        private bool m_bManual;

        public GuideDownloaderTask(XmlTvSource source, Providers.Provider provider, EForceMode force, EpgAliasFileID alias, bool manual, string caption)
            : base(source.Url)
        {
            m_Source = source;
            m_Provider = provider;
            m_ForceModeBase = force;
            m_Alias = alias;
            m_bManual = manual;
            m_Caption = string.IsNullOrEmpty(caption) ? source.Url : caption;
            m_UniqClassID = "guide:" + source.Url;
            m_FileName = NoPCL.API.Owner.File_GetTempFile();
            m_bTempFile = true;
        }

        public EpgAliasFileID Alias => m_Alias;

        public override ESortIndex GetSortIndex()
        {
            return ESortIndex.Guide;
        }

        public override bool IsGuide()
        {
            return true;
        }

        public override Providers.Provider GetProviderForGuide()
        {
            return m_Provider;
        }

        /// <summary>
        /// Unchanged files are skipped unless a forced update asks for them.
        /// </summary>
        public override bool IsRequestCheckTime()
        {
            return !m_bManual && (m_ForceModeBase & EForceMode.UpdateIfSame) == 0;
        }

        /// <summary>
        /// Another task downloaded the same URL: its parsed data is used and this download is
        /// dropped. Returns true when the data was taken.
        /// </summary>
        public bool OfferDataFromOtherTask(string url, List<ImportEpgChannel> epgList)
        {
            if (string.IsNullOrEmpty(url) || url != m_Url || epgList == null)
                return false;
            ApplyGuideData(epgList);
            return true;
        }

        public override void OnFinish(EResult result, List<Task> newTasks)
        {
            // FILL: on OK read m_FileName: detect zip (JTV via EPG.Data.JtvImport.ReadJTV(ZipFile),
            // or a zipped/gzipped XMLTV) or plain XMLTV (EPG.Data.XmlTVImport(null).ReadXmlFile),
            // then TaskManager._m.OfferEpgDataToOtherTasks(m_Url, list) and ApplyGuideData(list);
            // set m_UtcMinFilesDateTime = DateTime.UtcNow. Errors: report with
            // TaskReportManager._m.AddItem when (GetForceMode() & ShowError) != 0. Always end with
            // base.OnFinish(result, newTasks).
            throw new NotImplementedException("FILL");
        }

        /// <summary>
        /// Merges imported guide channels of this source into the guide base.
        /// </summary>
        private void ApplyGuideData(List<ImportEpgChannel> epgList)
        {
            // FILL: map each ImportEpgChannel to channels of the channel list through the EPG
            // relations (m_Alias + Xmltv_TvgID/Caption; for m_Provider != null its device) and add
            // the events to EPG.EpgInstance.MainStorage (events already shifted when
            // EpgTimeIsShifted). Callers: OnFinish, OfferDataFromOtherTask (under the queue lock,
            // from TaskManager.OfferEpgDataToOtherTasks:924).
            throw new NotImplementedException("FILL");
        }
    }
}
