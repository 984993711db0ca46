/*
 * Builds one key-binding row per action from the shared actions manager, and puts a divider
 * wherever the action type changes between neighbouring actions. It keeps the rows so that a key
 * assigned to one action can be removed from every other row. OK applies the rows and saves the
 * manager, while cancel reloads the manager's backup.
 */
using System.Collections.Generic;
using UIC.LeftMenuPages;
using UIC.UIElemetModels;

using CPC;
using CPC.Actions;

namespace UIC.OptionsPages
{
  /// <summary>   страница биндинга кнопок   </summary>
  public class BindPageOptions : LeftMenuPageModelContext, IBindKeyItemModelOwner
  {
    /// <summary>
    /// Holds one row per action, in the manager's list order; ClearForConflicts scans it.
    /// </summary>
    List<BindKeyItemModel> _Panels;

    #region конструктор

    /// <summary>   конструктор    </summary>
    /// <param name="parentView">       родительский контрол   </param>
    /// <param name="state">            состояние - разный обвес    </param>
    /// <param name="cr">               фабрика контролов  </param>
    public BindPageOptions(object parentView, MyBundle state, UIElemetModelsViewCreator cr) : 
      base(state, cr)
    {
      _Panels = new List<BindKeyItemModel>();

      List<BaseAction> list = ActionsManager._m.ActionsList;
      // The first action seeds the type, so the list must not be empty, and no divider goes before
      // the first group.
      ProgDvbCommon.Actions.EActionType oldType = list[0].GetActionType();

      foreach (BaseAction action in list)
      {

        // Only adjacent actions of one type form a group: types A, A, B, A give three groups and
        // two dividers.
        if (action.GetActionType() != oldType)
        {
          oldType = action.GetActionType();
          Creater.CreateDivLiveView(Creater.RootGroup);
        }

        BindKeyItemModel bindp = new BindKeyItemModel(this,Creater.RootGroup, action, this);
        _Panels.Add(bindp);

      }

    }

    #endregion

    /// <summary>   по нажатию кнопки ОК   </summary>
    public override EResult DoSelfOK(bool isHardwareKey)
    {
      ApplyOptions();
      ActionsManager._m.Save();
      return EResult.Normal;
    }
    /// <summary>   заголовок менюшки   </summary>
    public override string GetCaption()
    {
      return Loc.GetString("Options_Bind_Keys");
    }

    /// <summary>   нажатие кнопки отмены   </summary>
    public override bool OnCancel()
    {
      // Drops the key edits made on this page by reloading the manager's backup.
      ActionsManager._m.LoadBackup();
      return false;
    }

    #region поиск конфликтов

    /// <summary>   найти конфликты   </summary>
    public void ClearForConflicts(BaseAction ac, MyKeycode key, string rc)
    {
      // Every row except the one for ac loses a matching binding. Assigning F5 to one action
      // clears F5 from the OS-key and user-key slots of every other row, and a non-empty remote
      // code is cleared the same way. Each cleared slot refreshes that row's view. Unknown or
      // empty input clears nothing.
      foreach (BindKeyItemModel item in _Panels)
      {
        if (item._Action == ac)
          continue;
        if (key != MyKeycode.Unknown && item._OsKey == key)
        {
          item._OsKey = MyKeycode.Unknown;
          item.UpdateValuesInView();
        }

        if (key != MyKeycode.Unknown && item._UserKey == key)
        {
          item._UserKey = MyKeycode.Unknown;
          item.UpdateValuesInView();
        }

        if (!string.IsNullOrEmpty(rc) && item._RcKey == rc)
        {
          item._RcKey = "";
          item.UpdateValuesInView();
        }

      }
    }
    #endregion
  }
}
