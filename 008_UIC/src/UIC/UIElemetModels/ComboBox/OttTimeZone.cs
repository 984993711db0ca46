/*
 * Shows the time zone choices of an OTT session and writes the chosen value into session settings
 * on OK. Each value is shown through Tools.MyStrings.TimeZoneString. OnOK finds the value again by
 * formatting every candidate and comparing the text. UpdateCurrent picks the entry equal to
 * m_TimeZone and pushes its text to the view. UpdateVisible hides the control when the list is
 * missing or empty, and UpdateSettings reruns both steps for new settings.
 */
using Providers.OTTBase;
using UIC.LeftMenuPages;
using System.Collections.Generic;


namespace UIC.UIElemetModels.ComboBox
{
  /// <summary>
  /// Выдаёт в UI текстовый элемент, соответствующий внутреннему свойству провайдера.
  /// Во время Ctrl-O записывает UI-данные в соответствующее свойство провайдера.
  /// </summary>
  internal class OttTimeZone : BaseModel
  {
    public OttTimeZone(LeftMenuPageModelContext context, SessionSettings ss)
      : base(context)
    {
      _SS = ss;
      CreateView(context, null);
      UpdateCurrent();
      UpdateVisible();
    }

    int _Current;
    bool _bPossible;
    SessionSettings _SS;

    void UpdateCurrent()
    {
      // False for missing settings or for a missing or empty time zone list. The other members
      // read the list only when this is true.
      _bPossible = _SS != null && _SS.m_TimeZoneValues != null && _SS.m_TimeZoneValues.Count != 0;

      _Current = 0;
      if (_bPossible)
      {
        // The last value equal to m_TimeZone is selected, and no match selects index 0.
        for (int i = 0; i < _SS.m_TimeZoneValues.Count; i++)
        {
          if (_SS.m_TimeZone == _SS.m_TimeZoneValues[i])
            _Current = i;
        }
      }

      SetValue(GetValue());
    }

    void UpdateVisible()
    {
      SetVisible(_bPossible);
    }

    public void UpdateSettings(SessionSettings ss)
    {
      _SS = ss;
      _Current = 0;
      UpdateCurrent();
      UpdateVisible();
    }

    protected override string GetValue()
    {
      return !_bPossible || _Current >= _SS.m_TimeZoneValues.Count ? "" : Tools.MyStrings.TimeZoneString(_SS.m_TimeZoneValues[_Current]);
    }

    protected override string GetValueName()
    {
      return "Options_OTT_TimeZone";
    }

    protected override string GetCaption()
    {
      return CPC.Loc.GetString("Timezone");
    }

    public void OnOK(SessionSettings ss)
    {
      string str = GetValueFromUI();

      if (_bPossible)
      {
        // Each candidate is formatted and compared as text, so two values with the same formatted
        // text resolve to the first. No match leaves m_TimeZone unchanged.
        for (int i = 0; i < ss.m_TimeZoneValues.Count; i++)
        {
          if (str == Tools.MyStrings.TimeZoneString(ss.m_TimeZoneValues[i]))
          {
            ss.m_TimeZone = ss.m_TimeZoneValues[i];
            break;
          }
        }
      }
    }

    public override void OpenPopupMenuHelper(string currentValue, List<string> list, ref int current)
    {
      // current is the index in the time zone list and equals the list position only when list
      // comes in empty. It stays -1 when nothing matches.
      current = -1;
      if (_bPossible)
      {
        for (int i = 0; i < _SS.m_TimeZoneValues.Count; i++)
        {
          string v = Tools.MyStrings.TimeZoneString(_SS.m_TimeZoneValues[i]);
          list.Add(v);
          if (currentValue == v)
            current = i;
        }
      }
    }
  }
}
