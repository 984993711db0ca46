using System.Collections.Generic;
using CPC;
using CPC.UI;
using UIC.LeftMenuPages;
using UIC.UIElemetModels;
using CPC.UI.MenuPanels;

namespace UIC.OptionsPages
{
  /// <summary>   Страница с меню команд для таблицы зависимостей   </summary>
  public class ChannelsRelationsCommandPage : LeftMenuPageModelContext
  {
    /// <summary>
    /// The six items are added to _AllList in the same order as their menu indices 0..5, so a list
    /// position doubles as the focus index passed to ILeftMenuPageOwnerApi_SetFocus.
    /// </summary>
    MenuItemModel _StrictAutoSet;
    MenuItemModel _NotStrictAutoSet;
    MenuItemModel _OffsetForAll;
    MenuItemModel _Reset;
    MenuItemModel _TimeOffetMode;
    MenuItemModel _Relations;


    bool _RelationMode = false;
    bool _NotZeroMode = false;

    List<MenuItemModel> _AllList = new List<MenuItemModel>();

    /// <summary>   конструктор   </summary>
    /// <param name="parentView">       родительский контрол   </param>
    /// <param name="state">            состояние - разный обвес    </param>
    /// <param name="cr">               фабрика контролов  </param>
    public ChannelsRelationsCommandPage(object parentView, MyBundle state,UIElemetModelsViewCreator cr, ref int focusedItem) : 
      base(state, cr)
    {
      _StrictAutoSet = new MenuItemModel(this, 0,new MenuPanelItem(Loc.GetString("Strict auto set"), StrictAutoSetClick), -1);
      _NotStrictAutoSet = new MenuItemModel(this, 1, new MenuPanelItem(Loc.GetString("Not strict auto set"), NotStrictAutoSetClick), -1);
      _OffsetForAll = new MenuItemModel(this, 2, new MenuPanelItem(Loc.GetString("Offset for all"), OffsetForAllSetClick), -1);
      _Reset = new MenuItemModel(this, 3, new MenuPanelItem(Loc.GetString("Relation reset"), ResetClick), -1);
      _TimeOffetMode = new MenuItemModel(this, 4, new MenuPanelItem(Loc.GetString("Time offset table"), TimeOffetModeClick), -1);
      _Relations = new MenuItemModel(this, 5, new MenuPanelItem(Loc.GetString("Relations table"), RelationsClick), -1);

      _AllList.Add(_StrictAutoSet);
      _AllList.Add(_NotStrictAutoSet);
      _AllList.Add(_OffsetForAll);
      _AllList.Add(_Reset);
      _AllList.Add(_TimeOffetMode);
      _AllList.Add(_Relations);

      // The page starts in relation mode with the action commands hidden; a NoTasks or AnyTasks
      // command later keeps the mode and only changes the second flag.
      SetRalationMode(true,false);

      // This must come after SetRalationMode, because visibility is only set there; -1 is returned
      // when nothing is visible.
      focusedItem = FindFirstVisibleButton();
    }
    /// <summary>   кнопки нужны ?   </summary>
    public override bool IsNeedButtons()
    {
      return false;
    }
    /// <summary>   заголовок менюшки   </summary>
    public override string GetCaption()
    {
      return Loc.GetString("Channels Relations");
    }
    /// <summary>   отработка команд из меню   </summary>
    public override bool SendMenuPanelCommand(EMenuPanelCommands cmd)
    {
      switch (cmd)
      {
        // Both task commands keep the current table mode and change only whether the auto set and
        // offset commands are shown.
        case EMenuPanelCommands.NoTasks:
          // обновился список задач и теперь все плохо, показать редакторное меню
          SetRalationMode(_RelationMode, false);
          return true;
        case EMenuPanelCommands.AnyTasks:
          // обновился список задач и теперь все хорошо, показать меню действий
          SetRalationMode(_RelationMode, true);
          return true;
        case EMenuPanelCommands.BackFocusToMenuPanel:
          // отправлена команда возврата к менюхе
          int i = FindFirstVisibleButton();
          // FindFirstVisibleButton returns -1 when every item is hidden, and then focus is left
          // where it is.
          if (i >= 0)
          {
            Creater.LeftMenuPageOwnerApi.ILeftMenuPageOwnerApi_SetFocus(i);
          }
          return true;
      }

      return base.SendMenuPanelCommand(cmd);
    }
    /// <summary>   перед уничтожением страницы   </summary>
    public override void BeforeDestory()
    {
      // Once cleared, FindFirstVisibleButton returns -1 and IndexOf returns -1.
      _AllList.Clear();
      base.BeforeDestory();
    }


    #region Поиск первого доступного
    /// <summary>   найти первый видимый элемент       </summary>
    private int FindFirstVisibleButton()
    {
      for (int i = 0; i < _AllList.Count; i++)
      {
        if (_AllList[i].IsVisible())
          return i;
      }

      return -1;
    }

    #endregion

    #region клики

    /// <summary>   клик по команде      </summary>
    private void StrictAutoSetClick()
    {
      UIManager.MainUIManager._m.IUIMainApi_SendVideoPanelCommand(EVideoPanelsCommands.Relation_StrictAutoSet);
    }

    /// <summary>   клик по команде      </summary>
    private void NotStrictAutoSetClick()
    {
      UIManager.MainUIManager._m.IUIMainApi_SendVideoPanelCommand(EVideoPanelsCommands.Relation_NotStrictAutoSet);
    }
    /// <summary>   клик по команде       </summary>
    private void ResetClick()
    {
      UIManager.MainUIManager._m.IUIMainApi_SendVideoPanelCommand(EVideoPanelsCommands.Relation_Reset);
    }

    /// <summary>   клик по команде       </summary>
    private void OffsetForAllSetClick()
    {
      UIManager.MainUIManager._m.IUIMainApi_SendVideoPanelCommand(EVideoPanelsCommands.Relation_OffsetForAll);
    }


    /// <summary>   изменить режим зависимостей таблицы С(зависимости) или D (дельта) </summary>
    private void SetRalationMode(bool en, bool notZero)
    {
      // The flags are stored so that later mode switches and task updates can keep whichever value
      // they do not change.
      _RelationMode = en;
      _NotZeroMode = notZero;

      // The auto set commands show only in relation mode with tasks present, Offset for all only
      // in offset mode with tasks present, and exactly one of the two table switch items shows at
      // any time. Reset never has its visibility set here.
      _StrictAutoSet.SetVisible(en && notZero);
      _NotStrictAutoSet.SetVisible(en && notZero);
      _OffsetForAll.SetVisible(!en && notZero);
      _TimeOffetMode.SetVisible(en);
      _Relations.SetVisible(!en);

      Creater.LeftMenuPageOwnerApi.ILeftMenuPageOwnerApi_UpdateAfterVisibleChange();
    }
    /// <summary>   переключение режима концигурации таблицы    </summary>
    private void TimeOffetModeClick()
    {
      UIManager.MainUIManager._m.IUIMainApi_SendVideoPanelCommand(EVideoPanelsCommands.Relation_TimeOffset);
      // The offset mode is entered while the current task flag is kept; focus then moves to the
      // Relations item, which is now the visible way back.
      SetRalationMode(false, _NotZeroMode);
      Creater.LeftMenuPageOwnerApi.ILeftMenuPageOwnerApi_UpdateAfterVisibleChange();
      Creater.LeftMenuPageOwnerApi.ILeftMenuPageOwnerApi_SetFocus(_AllList.IndexOf(_Relations));
    }
    /// <summary>   переключается режим активной к редакции таблицы    </summary>
    private void RelationsClick()
    {
      UIManager.MainUIManager._m.IUIMainApi_SendVideoPanelCommand(EVideoPanelsCommands.Relation_RalatioMode);
      // This mirrors TimeOffetModeClick: focus moves to the Time offset table item, the only
      // switch item shown in relation mode.
      SetRalationMode(true, _NotZeroMode);
      Creater.LeftMenuPageOwnerApi.ILeftMenuPageOwnerApi_UpdateAfterVisibleChange();
      Creater.LeftMenuPageOwnerApi.ILeftMenuPageOwnerApi_SetFocus(_AllList.IndexOf(_TimeOffetMode));
    }
    #endregion
  }
}
