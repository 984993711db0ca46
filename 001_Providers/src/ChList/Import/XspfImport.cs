using BaseTypes;
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Xml;
using Tools;
using NoPCL;

namespace ChList.Import
{

    /// <summary>
    /// Reads VLC-style XSPF playlists into channels. Tracks become channels; the vlc:node tree that
    /// follows the track list puts tracks into folders, and the folder path becomes network and
    /// provider name.
    /// </summary>
    public class XspfImport
    {

        /// <summary>
        /// Any failure, including I/O errors, gives false rather than an exception.
        /// </summary>
        public static bool IsXspf(PclFile file)
        {
            try
            {
                if (file == null) return false;
                string ext = Path.GetExtension(file.GetShortFileName2());
                // With no extension, or one longer than 10 characters, the content is sniffed
                // instead, so names like "list.php?id=5" are still checked.
                if (ext == "" || ext.Length > 10)
                {
                    bool bIsXml = false;
                    bool bIsPlayList=false;
                    bool bIsXspf = false;
                    if (file.IsExists())
                    {
                        using (Stream streamOfXmlReader = file.OpenExistsStreamForRead())
                        using (StreamReader sr = new StreamReader(streamOfXmlReader, Encoding.UTF8))
                        {
                            while (!sr.EndOfStream)
                            {
                                // Scans line by line. The three markers may sit on different
                                // lines, but the "<?xml " declaration must appear on the very
                                // first line or the file is rejected at once.
                                string s = CfgString.ToLower(sr.ReadLine());
                                if (!bIsXml)
                                    bIsXml = s.IndexOf("<?xml ") >= 0;
                                // This return leaves the using blocks, so AfterCloseLastStream
                                // below is skipped on this path.
                                if (!bIsXml) return false;
                                if (!bIsPlayList)
                                    bIsPlayList = s.IndexOf("<playlist") >= 0;
                                if (!bIsXspf)
                                    bIsXspf = s.IndexOf("xspf") >= 0;
                                if (bIsXml && bIsPlayList && bIsXspf)
                                    return true;
                            }
                        }
                        file.AfterCloseLastStream();
                    }
                    return false;
                }
                // The extension check ignores case: ".XSPF" also passes.
                return CfgString.ToLower(ext)== ".xspf";
            }
            catch
            {
                return false;
            }  
        }


        /// <summary>
        /// Separator used to join nested folder captions, e.g. "Sport" and "HD" give "Sport\HD".
        /// </summary>
        static string NodesDiv= @"\";



        /// <summary>
        /// Where in the document the reader is, which decides what a &lt;title&gt; belongs to.
        /// </summary>
        enum EState
        {
            Root,
            Channels,
            Nodes
        }
        class BaseXspfNode
        {
            internal string Caption = "";
        }
        class ChannelXspfNode : BaseXspfNode
        {
            internal string Url = "";
            internal string ID = "";
        }
        class FolderXspfNode : BaseXspfNode
        {
            internal FolderXspfNode Owner=null;
            internal List<BaseXspfNode> SubChannels = new List<BaseXspfNode>();
        }
        /// <summary>
        /// Builds a folder tree from the file. Tracks that no vlc:item claims stay in a flat list
        /// and are added to the root after all folders.
        /// </summary>
        static FolderXspfNode ImportFromXspf(PclFile file, out string caption)
        {
            var ar = new List<ChannelXspfNode>();
            var dictChannels = new SortedDictionary<string, ChannelXspfNode>();
            var root_folder = new FolderXspfNode();

            FolderXspfNode curr_folder = root_folder;
            caption = "";
            EState state = EState.Root;
            string folder_caption = "";
            using (Stream streamOfXmlReader = file.OpenExistsStreamForRead())
            using (StreamReader sr = new StreamReader(streamOfXmlReader, Encoding.UTF8))
            using (XmlReader reader= MyFileFunctions.CreateXmlReader(sr))
            {
                // A single track buffer is filled by child elements and replaced when </track> is
                // seen.
                ChannelXspfNode ch = new ChannelXspfNode();
                while (reader.Read())
                {
                    switch (reader.NodeType)
                    {
                        case XmlNodeType.Element:
                            switch (CfgString.ToLower(reader.Name))
                            {

                                // Parsing is by element name only. Nesting is not checked, so a
                                // <location> outside a track still writes to the current buffer.
                                case "tracklist":
                                    state = EState.Channels;
                                    break;
                                case "title":
                                    {
                                        switch (state)
                                        {
                                            case EState.Root:
                                                // The playlist's own title comes out through the
                                                // caption parameter.
                                                caption = reader.ReadString();
                                                break;
                                            case EState.Channels:
                                                ch.Caption = reader.ReadString();
                                                break;
                                            case EState.Nodes:
                                                folder_caption = reader.ReadString();
                                                break;
                                        }
                                        break;
                                    }
                                case "location":
                                    ch.Url = reader.ReadString();
                                    break;
                                case "vlc:id":
                                    ch.ID = reader.ReadString();
                                    break;

                                // Moves an already-parsed track into the current folder. Tids that
                                // are unknown or repeated are ignored, because the track was
                                // already removed from the flat list.
                                case "vlc:item":
                                    if (reader.MoveToAttribute("tid"))
                                    {
                                        string tid = reader.Value;
                                        ChannelXspfNode item = null;
                                        if (dictChannels.TryGetValue(tid, out item))
                                        {
                                            ar.Remove(item);
                                            curr_folder.SubChannels.Add(item);
                                        }
                                    }
                                    break;
                                // Opens a new folder level. The matching end element moves back up
                                // through Owner.
                                case "vlc:node":
                                    {
                                        var new_folder = new FolderXspfNode();
                                        if (reader.MoveToAttribute("title"))
                                        {
                                            new_folder.Caption = reader.Value;
                                        }
                                        curr_folder.SubChannels.Add(new_folder);
                                        new_folder.Owner = curr_folder;
                                        curr_folder = new_folder;
                                        break;
                                    }
                                default:
                                    break;
                            }
                            break;
                        case XmlNodeType.EndElement:


                            switch (CfgString.ToLower(reader.Name))
                            {
                                case "track":
                                    // Tracks without a location are dropped. A repeated or missing
                                    // vlc:id overwrites the earlier dictionary entry, so only the
                                    // last such track can be put into a folder.
                                    if (ch.Url != "")
                                    {
                                        ar.Add(ch);
                                        dictChannels[ch.ID] = ch;
                                    }
                                    ch = new ChannelXspfNode();
                                    break;
                                case "tracklist":
                                    // After the track list comes the playlist tree, so any later
                                    // <title> is a folder caption.
                                    state = EState.Nodes;// вторая часть - дерево плейлиста
                                    break;

                                case "vlc:node":
                                    // Relies on balanced vlc:node tags. An extra closing tag sets
                                    // curr_folder to null, and a following vlc:item or vlc:node
                                    // would then throw.
                                    curr_folder = curr_folder.Owner;
                                    break;
                                default:
                                    break;
                            }
                            break;
                    }
                }

            }
            file.AfterCloseLastStream();
            // Tracks not placed in any folder come after the folder entries in the root.
            root_folder.SubChannels.AddRange(ar.ToArray());
            return root_folder;
        }


        /// <summary>
        /// Turns one parsed track into an IPTV Channel. Index numbers the channels from 1 in output
        /// order and is increased on every call.
        /// </summary>
        static void AddXspfChannelToBaseChannels(List<Channel> result, ChannelXspfNode ch, string folderName, DeviceIDWT devID, ref ushort index)
        {
            Channel new_ch = new BaseTypes.Channel();
            new_ch.m_Caption = ch.Caption;
            new_ch.m_Url = ch.Url;
            // IPTV entries have no real PIDs. Fake audio and video PIDs are set and the format is
            // fixed to MPEG2.
            ItvFunctions.SetChannelFakeAudioVideoPids(new_ch, true);
            new_ch.m_VideoFormat = EVideoFormatType.MPEG2;
            new_ch.m_IndexInSourceList = index++;
            new_ch.m_NetworkName = folderName;
            new_ch.m_ProviderName = folderName;
            // The ID is derived from device, caption, URL and folder, so the same track in another
            // folder gets a different ID.
            new_ch.m_ID.SetIptvID(devID.m_ID.All, ch.Caption, ch.Url, folderName, 0xABCD);
            new_ch.m_ID.m_DevID = devID.m_ID;
            new_ch.m_TunerType = devID.m_TunerType; 
            result.Add(new_ch);
        }


        /// <summary>
        /// Adds every track of a nested folder as an extra link of the channel last added to
        /// result, not as a channel of its own. Before any channel exists, such tracks are dropped.
        /// </summary>
        static void AddXspfFolderToBaseChannels(List<Channel> result,FolderXspfNode folder, string folderName, DeviceIDWT devID, ref ushort index)
        {
            foreach (var item in folder.SubChannels)
            {
                if(item is ChannelXspfNode)
                {
                    if (result.Count > 0)
                    {
                        var res = result[result.Count - 1];
                        if (res.m_AdditionLinks == null) res.m_AdditionLinks = new List<AdditionLink>();
                        AdditionLink adl = new AdditionLink();
                        if (string.IsNullOrEmpty(folderName))
                        {
                            adl.m_Caption = item.Caption;
                        }
                        else
                        {
                            adl.m_Caption = folderName + NodesDiv + item.Caption;
                        }
                        adl.m_Url = ((ChannelXspfNode)item).Url;
                        
                        res.m_AdditionLinks.Add(adl);
                    }
                }
                else
                {
                    // Subfolders are walked depth-first, and their captions are joined to the path
                    // with NodesDiv.
                    string new_folder_name = (string.IsNullOrEmpty(folderName)) ? item.Caption : folderName + NodesDiv + item.Caption;
                    AddXspfFolderToBaseChannels(result, (FolderXspfNode)item, new_folder_name, devID, ref index);
                }
            }
        }

       
 
        /// <summary>
        /// Only root tracks and tracks of first-level folders become channels. Deeper folders are
        /// not visited here; AddXspfFolderToBaseChannels is not called.
        /// </summary>
        static List<Channel> ConvertToBaseChannels(FolderXspfNode folder, DeviceIDWT devID)
        {
            
            // Numbering starts at 1.
            ushort index = 1;

            List<Channel> result = new List<Channel>();
            foreach (var item in folder.SubChannels)
            {
                if (item as ChannelXspfNode != null)
                {
                    AddXspfChannelToBaseChannels(result, (ChannelXspfNode)item, "", devID, ref index);
                }
                else
                {
                    if (item as FolderXspfNode != null)
                    {
                        var subitem = (FolderXspfNode)item;
                        foreach (var subitem2 in subitem.SubChannels)
                        {
                            if (subitem2 as ChannelXspfNode != null)
                            {
                                AddXspfChannelToBaseChannels(result, (ChannelXspfNode)subitem2, item.Caption, devID, ref index);
                            }
                            else
                            {
                                // тут другая папка 2 порядка вложенности - ниче не делаем
                            }

                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Reads the file and converts it in one call. Reading errors are passed on to the caller.
        /// </summary>
        public static List<Channel> Import(PclFile file, DeviceIDWT devID, out string caption)
        {
            var folder = ImportFromXspf(file, out caption);
            var result = ConvertToBaseChannels(folder, devID);
            return result;
        }
    }
}
