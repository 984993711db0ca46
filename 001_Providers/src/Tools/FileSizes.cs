/*
 * Sums disk usage per storage category by listing folders and adding up file sizes. Collect fills
 * one FileSizes from the channels folder, every logo folder and the optional log, recording and
 * timeshift folders. Errors while listing or sizing are swallowed, so a category holds whatever
 * was summed before the failure, or 0.
 */
using ChList;
using ExchangeHub;
using NoPCL;
using System;
using System.Collections.Generic;

namespace Tools
{
    public class FileSizes
    {
        public long ChannelsBase = 0;
        public long GuideBase = 0;
        public long Logos = 0;
        public long TimeshiftFiles = 0;
        public long Logs = 0;
        public long RecordedFiles = 0;

        /// <summary>
        /// Returns the total size of the files matching mask. If a file fails, the sizes counted so
        /// far are kept and the remaining files are skipped.
        /// </summary>
        static long GetFolderSize(PclFolder folder, string mask)
        {
            long size = 0;
            try
            {
                foreach (string s in folder.GetShortFileNames(mask))
                {
                    size += folder.OpenFileInfo(s).GetFileSize();
                }
            }
            catch
            {
            }
            return size;
        }

        public static FileSizes Collect(PclFolder logsFolder, PclFolder recFolder, PclFolder tsFolder)
        {
            FileSizes fs = new FileSizes();

            PclFolder fi = ChannelList.GetDefaultChannelsPath();

            try
            {
                foreach (string s in fi.GetShortFileNames("*.*"))
                {
                    long fileSize = fi.OpenFileInfo(s).GetFileSize();
                    // Names longer than three characters that start with "epg" in any case count
                    // as guide data. Every other file in the channels folder counts as channel
                    // base.
                    if (s.Length > 3 && s.Substring(0, 3).ToLower() == "epg")
                        fs.GuideBase += fileSize;
                    else
                        fs.ChannelsBase += fileSize;
                }
            }
            catch
            {
            }


            List<PclFolder> l = LogosDownloader.GetLogoFolders();
            foreach (PclFolder logoFolder in l)
            {
                fs.Logos += GetFolderSize(logoFolder, "*.*");
            }

            if (logsFolder != null)
            {
                fs.Logs += GetFolderSize(logsFolder, "*.*");
                // Older log generations in prev1 to prev3 are added to the same Logs total when
                // those subfolders exist.
                PclFolder fprev1 = logsFolder.OpenDirInfo("prev1");
                PclFolder fprev2 = logsFolder.OpenDirInfo("prev2");
                PclFolder fprev3 = logsFolder.OpenDirInfo("prev3");

                if (fprev1 != null)
                    fs.Logs += GetFolderSize(fprev1, "*.*");
                if (fprev2 != null)
                    fs.Logs += GetFolderSize(fprev2, "*.*");
                if (fprev3 != null)
                    fs.Logs += GetFolderSize(fprev3, "*.*");
            }
            if (recFolder != null)
            {
                fs.RecordedFiles += GetFolderSize(recFolder, "*.*");
            }
            if (tsFolder!=null)
            {
                // Only files matching timeshift*.ts are counted, so other files in that folder are
                // ignored.
                fs.TimeshiftFiles += GetFolderSize(tsFolder, "timeshift*.ts");
            }

            return fs;
        }

    }
}
