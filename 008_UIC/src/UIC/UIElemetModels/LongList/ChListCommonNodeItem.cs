/*
 * Builds the description line for a channel list node and reports whether a guide progress bar
 * goes with it. GetDescription reads and updates the shared layout settings in _LC. It leaves its
 * progress results in _GuideProgress and _bGuideProgressPresent, which are read after each call.
 * LookNodeForEpgFolder picks, in EPG mode, a child channel with guide data to stand for a group or
 * folder.
 */
using BaseTypes;
using ChList;
using CPC;
using CPC.UI;
using UIC.MenuPanels;
using UIC.UIManager;
using ProgDvbCommon;
using Providers.Devices;


namespace UIC.UIElemetModels.LongList
{
  public class ChListCommonNodeItem
  {
    public ChListCommonNodeItem(ChListLayoutCreaterParams lc)
    {
      _LC = lc;
    }

    public ChListLayoutCreaterParams _LC;

    /// <summary>
    /// Progress value from the last GetDescription call, or -1 when there is none.
    /// </summary>
    public int _GuideProgress;
    public bool _bGuideProgressPresent;

    public string GetDescription(Node node)
    {
      string retStr = "";

      // The progress fields are reset before any early return, so no value carries over from a
      // previous node.
      _GuideProgress = -1;
      _bGuideProgressPresent = false;
      if (node == null || _LC._bNoDescription)
        return "";

      if (node.Type == Node.EType.Menu)
      {
        retStr = ChListMenus.GetDescription(node);
      }
      else if (node.Type == Node.EType.Folder)
      {
        int countOfChannels = 0;
        int countOfFiles = 0;

        // Counts cover the top level of the folder's tree and one level inside each group. Deeper
        // nodes are not counted.
        ChannelTree ts = node.ParentChannelTree;
        if (ts != null)
        {
          foreach (Node n0 in ts.Nodes)
          {
            if (n0.Type == Node.EType.Group)
            {
              foreach (Node n1 in n0.Nodes)
              {
                if (n1.Type == Node.EType.Channel)
                  countOfChannels++;
                else if (n1.Type == Node.EType.Media)
                  countOfFiles++;
              }
            }
            else if (n0.Type == Node.EType.Channel)
              countOfChannels++;
            else if (n0.Type == Node.EType.Media)
              countOfFiles++;
          }
        }

        // Files take precedence: a tree with 3 channels and 2 files is described as 2 files.
        if (countOfFiles > 0)
        {
          retStr = string.Format("{0} {1}", countOfFiles, CPC.Loc.GetString("FolderInfo_files"));
        }
        else
        {
          retStr = countOfChannels == 0 ? CPC.Loc.GetString("No channels") :
            string.Format("{0} {1}", countOfChannels, CPC.Loc.GetString("FolderInfo_channels"));
        }

      }


      // Visibility is worked out on the first call and cached in _LC. Descriptions are shown
      // unless compact style is on with a video panel mode other than NoneExt, and RadioOnTop2
      // always shows them.
      if (_LC._SizingMode == ChListLayoutCreaterParams.ESizingMode.NeedDetect)
      {
        EVideoPanelMode mode = MainUIManager._m.IUIMainApi_VideoPanel_GetMode();
        _LC._bShowDescriptionPresent =
          !(UIOptions.bChListCompactStyle && mode != EVideoPanelMode.NoneExt)
          || (mode == EVideoPanelMode.RadioOnTop2);

        _LC._SizingMode = ChListLayoutCreaterParams.ESizingMode.Detected;
      }

      // Menus and folders keep the text built above even when descriptions are hidden. Only
      // channels go further.
      if (!(node.Type == Node.EType.Channel))
        return retStr;

      if (!_LC._bShowDescriptionPresent)
        return retStr;


      Channel channel = node.Channel;

      bool bShowGuideDescriptionInChannelList = UIOptions.bShowGuideDescriptionInChannelList;

      bool progressNeed;
      retStr = Functions.GetChannelDescriptionOrEpg(channel, out _GuideProgress, UIOptions.bShowGuideDescriptionInChannelList, out progressNeed);


      // Empty text that still needs a progress bar becomes a single space. The bar is marked
      // present but has value -1.
      if (string.IsNullOrEmpty(retStr) && progressNeed)
      {
        retStr = " ";
        _GuideProgress = -1;
        _bGuideProgressPresent = true;
      }
      else
      {
        _bGuideProgressPresent = _GuideProgress >= 0;
      }

      // In root search mode the guide text is replaced by where the channel comes from: the
      // source's tree caption, plus /group name when the node sits in a group. A tree with an
      // empty caption keeps the guide text.
      if (_LC._IsRootSeachingMode)
      {
        Node src = (Node)node.Source;
        if (src != null)
        {
          ChannelTree ts = src.ParentChannelTree;
          if (ts != null && ts.GetTreeCaption() != "")
          {
            if (node.Parent.Type == Node.EType.Group)
            {
              retStr = ts.GetTreeCaption() + "/" + node.Parent.Text;
            }
            else
            {
              retStr = ts.GetTreeCaption();
            }
          }
        }
      }

      // For these devices the text is rebuilt by MakeChannelFormatDescription from the channel and
      // the text so far.
      if (IsBitrateImportantInChannelList(channel.m_ID.m_DevID))
      {
        retStr = CPC.Helpers.GetChannelDescription.MakeChannelFormatDescription(channel, retStr);
      }

      return retStr;
    }

    /// <summary>
    /// True only when channel parameters are enabled and the device is a network device with the
    /// same SubID as the base internet TV device.
    /// </summary>
    bool IsBitrateImportantInChannelList(DeviceID devID)
    {
      if (UIOptions.bShowChannelParameters && devID.IsNetDevice)
        return devID.SubID == VirtualDevID.g_BaseInternetTVDeviceID.SubID;
      return false;
    }

    /// <summary>
    /// Outside EPG mode, and for any node that is not a group or folder, the node itself is
    /// returned. Otherwise the first direct child channel found in the main EPG storage is
    /// returned, with the node as the fallback when none has data.
    /// </summary>
    public static Node LookNodeForEpgFolder(Node node)
    {
      if (!CPC.UI.UIChList.State.bEpgMode)
        return node;

      if (node.Type == Node.EType.Group || node.Type == Node.EType.Folder)
      {
        EPG.Data.EpgDataStorage storage = EPG.EpgInstance.MainStorage;

        foreach (Node n in node.Nodes)
        {
          if (n.Type != Node.EType.Channel)
            continue;

          EPG.Data.EpgChannel programm = storage.FindGlobal(n.Channel.m_ID);
          if (programm != null)
          {
            return n;
          }
        }
      } // if(Group || Folder)

      return node;
    }
  }
}
