/*
 * Holds layout state shared by the rows of one channel list and offers static checks over a list
 * of nodes. OnChangeLauout stores whether logos and descriptions are present and reads the current
 * root search state. ChListCommonNodeItem reads these fields, and while _SizingMode is NeedDetect
 * it works out description visibility itself and moves the mode to Detected. IsLogoPresentInList
 * and IsDescriptionoPresentInList scan nodes to decide those flags.
 */
using ChList;
using CPC;
using CPC.UI;
using ProgDvbCommon;
using UIC.MenuPanels;
using UIC.UIManager;
using System.Collections.Generic;

namespace UIC.UIElemetModels.LongList
{
  public class ChListLayoutCreaterParams
  {
    /// <summary>
    /// Fixed leaves the flags set by OnChangeLauout alone. NeedDetect makes the next GetDescription
    /// call compute _bShowDescriptionPresent and switch to Detected.
    /// </summary>
    public enum ESizingMode
    {
      Fixed,
      NeedDetect,
      Detected
    }


    public bool _bShowDescriptionPresent;
    public bool _bLogoPresentInList;
    public bool _IsRootSeachingMode;

    // EPG mode, required just for optimization
    public bool _bEpgMode;

    public ESizingMode _SizingMode = ESizingMode.NeedDetect;

    public bool _bNoDescription = false;


    /// <summary>
    /// EPG mode is captured once at construction, so later changes to the global state are not seen
    /// by this object.
    /// </summary>
    public ChListLayoutCreaterParams()
    {
      // EPG mode, required just for optimization
      _bEpgMode = CPC.UI.UIChList.State.bEpgMode;
    }

    public void OnChangeLauout(bool isLogoPresent, bool bShowDescriptionPresent)
    {
      _bLogoPresentInList = isLogoPresent;
      _bShowDescriptionPresent = bShowDescriptionPresent;

      _IsRootSeachingMode = CPC.UI.UIChList.State.IsRootSeaching;
    }

    /// <summary>
    /// Stops at the first channel with a logo link. An empty list gives false.
    /// </summary>
    public static bool IsLogoPresentInList(List<Node> nodes)
    {
      foreach (Node node in nodes)
      {
        if (node.Type == Node.EType.Channel)
        {
          if (Tools.ChannelLogosManager.IsChannelHaveLinkToLogo(node.Channel))
          {
            return true;
          }
        }
      }
      return false;
    }

    public static bool IsDescriptionoPresentInList(List<Node> nodes, out bool progressNeed)
    {
      progressNeed = false;

      EVideoPanelMode mode = MainUIManager._m.IUIMainApi_VideoPanel_GetMode();
      // Uses the same rule as GetDescription: descriptions are hidden only under compact style
      // with a panel mode other than NoneExt, unless the mode is RadioOnTop2.
      bool bShowDescriptionPresent =
        !(UIOptions.bChListCompactStyle && mode != EVideoPanelMode.NoneExt)
        || mode == EVideoPanelMode.RadioOnTop2;
      if (!bShowDescriptionPresent)
        return false;

      // Any folder counts as having a description, and channels and menus count when they have
      // text. Other node types are skipped. progressNeed is passed by ref through the channel
      // checks, so it can end up true even when the result is false.
      foreach (Node node in nodes)
      {
        switch (node.Type)
        {
          case Node.EType.Channel:
            if (Functions.IsChannelDescriptionOrEpg(node.Channel, UIOptions.bShowGuideDescriptionInChannelList, ref progressNeed))
              return true;
            break;

          case Node.EType.Menu:
            if (ChListMenus.IsMenuHaveDescription(node))
              return true;
            break;

          case Node.EType.Folder:
            return true;


        }
      }
      return false;
    }
  }
}
