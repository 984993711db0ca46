using System.Collections.Generic;
using BaseTypes;
using NoPCL;

namespace ChList.Import
{
    /// <summary>
    /// M3U / M3U8 playlists (#EXTM3U with #EXTINF entries).
    /// </summary>
    public class M3uFormat
    {
        /// <summary>
        /// Header data of a playlist, filled while it is read.
        /// </summary>
        public class M3uFileInfo
        {
            /// <summary>
            /// Playlist title (#PLAYLIST or the XSPF title), empty when the file has none.
            /// </summary>
            public string ListCaption = "";
            /// <summary>
            /// Guide URL(s) from the header (url-tvg / x-tvg-url), empty when none.
            /// </summary>
            public string EpgUrl = "";
        }

        /// <summary>
        /// Reads the channels of pr.File; null when the file is missing (then pr.bNoFileError is set).
        /// </summary>
        public static List<Channel> ReadChannelsFromM3u(ImportParams pr, M3uFileInfo fileInfo)
        {
            // FILL: parse pr.File (encoding: CommonImport.DetectTextEncoding(pr.Codepage, file
            // name)) as M3U: header attributes into fileInfo (ListCaption from #PLAYLIST,
            // EpgUrl from url-tvg/x-tvg-url), each #EXTINF (name after the last comma, group-title
            // or #EXTGRP as Group, tvg-logo as LogoName, radio="true" as Radio, #EXTVLCOPT
            // http-user-agent / http-referrer) plus the following URL line into a
            // CommonImport.CommonImportChannelInfo (IndexInList = running index from 1), then
            // return CommonImport.ConvertToProgDVBChannels(list, pr). Missing file:
            // pr.bNoFileError = true and return null. Caller: ListFormatsManager.Import:25.
            throw new System.NotImplementedException("FILL");
        }

        /// <summary>
        /// Reads the entries of a playlist as transponders of a custom IPTV list (channel name and
        /// URL per entry) for the scanner.
        /// </summary>
        public static void LoadM3uTransponders(List<TransponderInfo> list, PclFile file, M3uFileInfo fileInfo, Providers.CustomListProvider provider)
        {
            // FILL: parse file like ReadChannelsFromM3u (header into fileInfo) and add one
            // TransponderInfo per entry with m_ChName = entry name, m_GroupName = group, m_Url =
            // URL; nothing when the file is missing or null. provider gives the import options of
            // the list (radio flag, codepage). Caller: TransponderList.LoadTranspondersList:662
            // for IPTV/InternetTV lists of a CustomListProvider.
            throw new System.NotImplementedException("FILL");
        }
    }
}
