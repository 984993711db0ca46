/*
 * Shows what a scheduler item does after its task finishes and writes the chosen command into the
 * item on OK. The popup and OnOK both walk the commands array. GetSchedulerCaption turns each
 * command into the localized caption that is shown and also compared against the UI text.
 */
using ProvidersEngine.Scheduler;
using UIC.LeftMenuPages;
using System.Collections.Generic;
using ECommand = BaseEngineCP.ESchedulerCommand;

namespace UIC.UIElemetModels.ComboBox
{
  /// <summary>
  /// Выдаёт в UI текстовый элемент, соответствующий внутреннему свойству провайдера.
  /// Во время Ctrl-O записывает UI-данные в соответствующее свойство провайдера.
  /// </summary>
  internal class CommandAfterSchedulerTask : BaseModel
  {
    public CommandAfterSchedulerTask(LeftMenuPageModelContext context, SchedulerItem item)
      : base(context)
    {
      _SchedulerItem = item;

      CreateView(context, null);
    }

    SchedulerItem _SchedulerItem;

    /// <summary>
    /// Only None and Exit are offered. An item already holding Sleep still shows its Sleep caption,
    /// but that caption is not in the popup.
    /// </summary>
    ECommand[] commands = new ECommand[] { ECommand.None, ECommand.Exit };

    protected override string GetValue()
    {
      return GetSchedulerCaption(_SchedulerItem.m_FinishCommand);
    }

    protected override string GetValueName()
    {
      return "Scheduler_AfterThat";
    }

    protected override string GetCaption()
    {
      return CPC.Loc.GetString("After that");
    }

    public override void OnOK()
    {
      string capFromUI = GetValueFromUI();

      // Matching is by caption, so text that fits no offered command leaves m_FinishCommand
      // unchanged.
      foreach (ECommand cmd in commands)
        if (capFromUI == GetSchedulerCaption(cmd))
        {
          _SchedulerItem.m_FinishCommand = cmd;
          break;
        }
    }

    public override void OpenPopupMenuHelper(string currentValue, List<string> list, ref int current)
    {
      foreach (ECommand cmd in commands)
      {
        string name = GetSchedulerCaption(cmd);
        if (name == currentValue)
          current = list.Count;
        list.Add(name);
      }
    }

    /// <summary>
    /// Any command other than Exit and Sleep, None included, gets the None caption.
    /// </summary>
    string GetSchedulerCaption(ECommand cmd)
    {
      switch (cmd)
      {
        case ECommand.Exit:
          return CPC.Loc.GetString("Action_Exit");

        case ECommand.Sleep:
          return CPC.Loc.GetString("Action_Sleep");
      }

      return CPC.Loc.GetString("None");
    }
  }
}
