using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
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
        /// Unchanged files are skipped unless a forced update asks for them; a local JTV folder has
        /// no file time and is always read.
        /// </summary>
        public override bool IsRequestCheckTime()
        {
            return !m_bManual && (m_ForceModeBase & EForceMode.UpdateIfSame) == 0 && GetLocalFolderPath() == null;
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

        /// <summary>
        /// A local folder as link is a JTV folder (an .ndx and a .pdt file per channel): it is read
        /// in place instead of being downloaded.
        /// </summary>
        public override bool TryOfflineUpdate(List<Task> newTasks, ref string error)
        {
            string path = GetLocalFolderPath();
            if (path == null)
                return false;
            List<ImportEpgChannel> list = null;
            if (JtvImport.IsGoodDirectory(path))
                list = JtvImport.ReadJTV(path, null, ref error);
            // The queue hands over its own list here, so follow-up tasks go through AddTasks.
            List<Task> added = new List<Task>();
            FinishGuideData(list, added, ref error);
            Destroy();
            base.OnFinish(EResult.OK, added);
            if (added.Count > 0 && !TaskManager._m.AddTasks(added) && newTasks != null)
                newTasks.AddRange(added);
            return true;
        }

        /// <summary>
        /// The folder the link names when it is a local folder, otherwise null.
        /// </summary>
        private string GetLocalFolderPath()
        {
            if (!Tools.MyUrl.IsLocalFile(m_Url))
                return null;
            string path = m_Url;
            Uri uri;
            if (path.StartsWith("file://", StringComparison.OrdinalIgnoreCase) && Uri.TryCreate(path, UriKind.Absolute, out uri))
                path = uri.LocalPath;
            return Directory.Exists(path) ? path : null;
        }

        public override void OnFinish(EResult result, List<Task> newTasks)
        {
            if (result == EResult.OK && !m_bAborted)
            {
                string error = null;
                List<ImportEpgChannel> list = null;
                try
                {
                    list = ReadGuideFile(ref error);
                }
                catch (Exception e)
                {
                    error = e.Message;
                    Log("Guide read error " + e.ToString());
                }
                FinishGuideData(list, newTasks, ref error);
                if (!string.IsNullOrEmpty(error) && (GetForceMode() & EForceMode.ShowError) != 0)
                    TaskReportManager._m.AddItem(true, GetUICaption(), error, null, null);
            }
            Destroy();
            base.OnFinish(result, newTasks);
        }

        /// <summary>
        /// Hands the imported data to the tasks of the same link and merges it; error gets a text
        /// when the file held no guide.
        /// </summary>
        private void FinishGuideData(List<ImportEpgChannel> list, List<Task> newTasks, ref string error)
        {
            if (list == null || list.Count == 0)
            {
                if (string.IsNullOrEmpty(error))
                    error = "No guide data in " + m_Url;
                Log(error);
                return;
            }
            TaskManager._m.OfferEpgDataToOtherTasks(m_Url, list);
            ApplyGuideData(list);
            m_UtcMinFilesDateTime = DateTime.UtcNow;
            // Guides of a provider are written by the queue after its last guide task; the global
            // links are written by a saving task.
            if (m_Provider == null && newTasks != null)
                newTasks.Add(new AsyncEpgBaseSaving());
        }

        /// <summary>
        /// Reads the downloaded file: a zip with JTV files or with an XMLTV file, a gzipped XMLTV
        /// file or a plain one. Null or an empty list when it holds no guide.
        /// </summary>
        private List<ImportEpgChannel> ReadGuideFile(ref string error)
        {
            if (m_FileName == null || !m_FileName.IsExists())
            {
                error = "No file " + m_Url;
                return null;
            }
            try
            {
                using (Stream stm = m_FileName.OpenExistsStreamForRead())
                {
                    byte[] head = new byte[4];
                    int n = stm.Read(head, 0, head.Length);
                    stm.Position = 0;
                    if (n >= 4 && head[0] == 'P' && head[1] == 'K' && head[2] == 3 && head[3] == 4)
                        return ReadZip(stm, ref error);
                    if (n >= 2 && head[0] == 0x1F && head[1] == 0x8B)
                    {
                        using (GZipStream gz = new GZipStream(stm, CompressionMode.Decompress))
                            return new XmlTVImport(null).ReadXmlFile(gz);
                    }
                    return new XmlTVImport(null).ReadXmlFile(stm);
                }
            }
            finally
            {
                m_FileName.AfterCloseLastStream();
            }
        }

        private List<ImportEpgChannel> ReadZip(Stream stm, ref string error)
        {
            // JTV archives are made on Russian systems: names without the UTF-8 flag are in the
            // DOS code page 866.
            Ionic.Zip.ReadOptions options = new Ionic.Zip.ReadOptions();
            options.Encoding = Tools.Encodings.GetEncoding(866);
            using (Ionic.Zip.ZipFile zip = Ionic.Zip.ZipFile.Read(stm, options))
            {
                Ionic.Zip.ZipEntry xml = null;
                foreach (Ionic.Zip.ZipEntry e in zip.Entries)
                {
                    if (e.IsDirectory)
                        continue;
                    string ext = Path.GetExtension(e.FileName).ToLowerInvariant();
                    if (ext == ".ndx")
                        return JtvImport.ReadJTV(zip, null, ref error);
                    if (xml == null || (ext == ".xml" && Path.GetExtension(xml.FileName).ToLowerInvariant() != ".xml"))
                        xml = e;
                }
                if (xml == null)
                    return null;
                using (Stream xs = xml.OpenReader())
                    return new XmlTVImport(null).ReadXmlFile(xs);
            }
        }

        /// <summary>
        /// Merges imported guide channels of this source into the guide base.
        /// </summary>
        private void ApplyGuideData(List<ImportEpgChannel> epgList)
        {
            DeviceID devID = m_Provider != null ? m_Provider.GetDeviceID() : DeviceID.Empty();
            List<KeyValuePair<Channel, ImportEpgChannel>> pairs = EPG.EpgInstance.g_Relations.FindChannelsForGuide(m_Alias, epgList, devID);
            int count = 0;
            foreach (KeyValuePair<Channel, ImportEpgChannel> p in pairs)
            {
                if (m_bAborted)
                    break;
                if (EPG.EpgInstance.MainStorage.AddImportChannel(p.Key, p.Value))
                    count++;
            }
            string text = string.Format("Guide: {0} channels, {1} channels of the list updated", epgList.Count, count);
            Log(GetUICaption() + " " + text);
            if (count > 0 || (GetForceMode() & EForceMode.ShowNoResult) != 0)
                TaskReportManager._m.AddItem(false, GetUICaption(), text, null, null);
        }

        static void Log(string s)
        {
            Tools.Log log = TaskManager._m.m_Log;
            if (log != null)
                log.WriteLine(s);
        }
    }
}
