/*
 * Builds a generic menu page. GenMenuItems supplies the item descriptions for the requested menu
 * mode, each description becomes a MenuItemModel, and items flagged as dividers get a divider view
 * placed before them. The constructor also reports which view row should take focus. The caption
 * is chosen by mode, and some modes take it from current playback, the current channel or the
 * channel-list node.
 */
using System;
using System.Collections.Generic;
using CPC;
using CPC.UI;
using CPC.UI.MenuPanels;
using CPC.Engines;
using UIC.LeftMenuPages;
using UIC.UIElemetModels;
using UIC.MenuPanels;
using System.IO;
using ChList;

namespace UIC.OptionsPages
{
  using Customization = CPC.Customization;
  using UIChList = CPC.UI.UIChList;
  using GraphStatus = BaseEngineCP.GraphStatus;

  /// <summary>   Страница menupanel - реализация   </summary>
  public class MenuPage : LeftMenuPageModelContext
  {

    MenuPanelInitParams _Params;

    /// <summary>
    /// Picks the caption; OnUpdateOfParameter replaces it when the page is reused.
    /// </summary>
    EMenuMode _Mode;

    #region конструктор


    /// <summary>   конструктор    </summary>
    /// <param name="cr">               фабрика контролов  </param>
    public MenuPage(object parentView, MyBundle state, UIElemetModelsViewCreator cr, EMenuMode mode, MenuPanelInitParams imps, ref int focusedItem) :
      base(state, cr)
    {
      _Mode = mode;
      _Params = imps;

      List<MenuPanelItem> list = new List<MenuPanelItem>();
      int focus = -1;

      // Fills the list and may set focus to the index of the item to focus; if focus stays -1, no
      // row matches below.
      GenMenuItems.CreateMenus2(mode, imps, list, ref focus);

      // i counts items and j counts created views, dividers included. With items A, B (divider)
      // and C and focus 2: A is view 0, the divider is view 1, B is view 2 and C is view 3, so
      // focusedItem becomes 3.
      for (int i = 0, j = 0; i < list.Count; i ++, j++)
      {
        if (list[i].IsDiv)
        {
          Creater.CreateDivLiveView(Creater.RootGroup);
          j ++;
        }
        // Each item model gets the item index i, not the view index j.
        MenuItemModel item = new MenuItemModel(this, i, list[i], focus);

        // If no item matches, focusedItem keeps the value the caller passed in.
        if (focus == i)
        {
          focusedItem = j;
        }
      }
    }
    /// <summary>   обновились параметры после возврата в прошлой меню - надо перерисовать    </summary>
    public override void OnUpdateOfParameter(MenuPanelInitParams imps)
    {
      // Only the mode is taken from imps before the main UI is asked to redraw the menu panel
      // view.
      _Mode = imps.MenuMode;

      UIManager.MainUIManager._m.IUIMainApi_UpdateMenuPanelView();
    }
    /// <summary>   кнопки нужны ?   </summary>
    public override bool IsNeedButtons()
    {
      return false;
    }

    /// <summary>   заголовок менюшки   </summary>
    public override string GetCaption()
    {
      switch (_Mode)
      {
        case EMenuMode.MainMenu:
          return Customization.Manager.OrigenalAppName;

        // Ratio and channel-list ratio-for-all share one caption; further down, the three custom
        // submenus share one branch, and so do the three plugin levels.
        case EMenuMode.Ratio:
        case EMenuMode.ChannelList_RatioForAll:
          return Loc.GetString("Ratio");
        case EMenuMode.EpgGridZoom:
          return Loc.GetString("Zoom");
        case EMenuMode.LetterBox:
          return Loc.GetString("LetterBox");
        case EMenuMode.OptionsRoot:
          return Loc.GetString("UI Options");
        case EMenuMode.ChannelList_SortBy:
          return Loc.GetString("Sort By");
        case EMenuMode.ChannelList_GroupBy:
          return Loc.GetString("GroupBy");
        case EMenuMode.ChannelList_LogoStyle:
          return Loc.GetString("StyleOfChannelsWithLogo");
        case EMenuMode.ChannelList_Numbers:
          return Loc.GetString("Channel numbers");

        case EMenuMode.ChannelSubStreams:
          return Loc.GetString("Streams");
        case EMenuMode.ChannelSubtitles:
          return Loc.GetString("Subtitles");
        case EMenuMode.EpgLanguage:
          return Loc.GetString("Language");

        case EMenuMode.ChannelContext_Edit:
          return Loc.GetString("Edit");
        case EMenuMode.ChannelContext_Playback:
          return Loc.GetString("Options_Playback");
        case EMenuMode.Video2:
          return Loc.GetString("Video functions");
        case EMenuMode.Audio:
          return Loc.GetString("Options_Audio");
        case EMenuMode.AudioStreams:
          return Loc.GetString("Audio streams");

        case EMenuMode.WinGraphCodecList:
          return Loc.GetString("Media Codec list");


        case EMenuMode.MultiFavoritesList:
          return Loc.GetString("Favorite");

        case EMenuMode.MultiFavoritesRenameList:
          return Loc.GetString("ListName");


        case EMenuMode.CustomSubMenu1:
        case EMenuMode.CustomSubMenu2:
        case EMenuMode.CustomSubMenu3:
          return Customization.Manager.Current.GetCustomMenuCaption(_Mode);

        case EMenuMode.PluginsLevel1:
        case EMenuMode.PluginsLevel2:
        case EMenuMode.PluginsLevel3:
          return PluginsMenu.GetCurrentCaption();

        case EMenuMode.ChannelContext:
          // During file playback the caption is the file name without its extension, so a path
          // ending "movie.ts" gives "movie". Otherwise it is the current channel's caption, or
          // sample channel 1 in screenshot or demo mode. An empty file name or a missing channel
          // caption falls back to "Properties".
          GraphStatus state = Main.GetCurrentState();
          if (state != null && state.IsFile)
          {
            string fileName = Main.GetPlaybackFileName();
            if (!string.IsNullOrEmpty(fileName))
            {
              fileName = Path.GetFileNameWithoutExtension(fileName);
              if (!string.IsNullOrEmpty(fileName))
                return fileName;
            }
          }
          else
          {

            if (Customization.GlobalUI.bScreenShortModeOrDemoVideoMode)
            {
              return ScreenShotSamples.GetChannelName(1);
            }
            else
            {
              BaseTypes.Channel cn = Main.GetCurrentChannel();
              if (cn != null && cn.m_Caption != null)
                return cn.m_Caption;
            }
          }
          return Loc.GetString("Properties");

        case EMenuMode.EpgToolsMenu_List:
          return Loc.GetString("EPG_Menu");
        case EMenuMode.EpgToolsMenu_Grid:
          return Loc.GetString("EPG_Menu");
        case EMenuMode.ChannelListContext:
          return Loc.GetString("Properties");
        case EMenuMode.TeletextLanguages:
          return Loc.GetString("Language");
        case EMenuMode.ChannelFolderContext:

          // A folder node shows its own text. Any other node shows its parent's text when the
          // parent is a folder. With no node, or with a parent that is missing or not a folder,
          // the caption is empty.
          ChList.Node node = UIChList.State.CurrentNode;
          if (node == null)
            return "";
          else if (node.Type == Node.EType.Folder)
            return node.Text;
          else
            return node.Parent == null ? "" : node.Parent.Type == Node.EType.Folder ? node.Parent.Text : "";

        case EMenuMode.HistoryContext:
          return Loc.GetString("Properties");

        case EMenuMode.ChannelLongPressMenu:
          // The caption is empty when no node is current.
          return UIChList.State.CurrentNode == null ? "" : UIChList.State.CurrentNode.Text;

        default:
          // Modes not listed above use the app name, the same as the main menu.
          return Customization.Manager.OrigenalAppName;
      }
    }

    #endregion

  }
}
