/*
 * Shows the bitrate choices of an OTT session and writes the chosen bitrate value into session
 * settings on OK. UpdateCurrent decides whether there is anything to choose, finds the index of
 * the current bitrate and pushes its caption to the view. UpdateVisible hides the control when
 * there is nothing to choose, and UpdateSettings repeats both steps for a new settings object.
 * OnOK takes the settings object to write to as an argument.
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
  internal class OttBitrate : BaseModel
  {
    public OttBitrate(LeftMenuPageModelContext context, SessionSettings ss)
      : base(context)
    {
      _SS = ss;
      CreateView(context, null);
      UpdateCurrent();
      UpdateVisible();
    }

    int _Current;
    /// <summary>
    /// True only when the settings exist and hold at least one bitrate. The other members check it
    /// before reading m_Bitrates.
    /// </summary>
    bool _bPossible;
    SessionSettings _SS;

    void UpdateCurrent()
    {
      _bPossible = _SS != null && _SS.m_Bitrates != null && _SS.m_Bitrates.Count != 0;

      _Current = 0;
      if(_bPossible)
      {
        // There is no break, so the last matching entry wins. With no match, index 0 is used.
        for(int i = 0; i < _SS.m_Bitrates.Count; i++)
        {
          if(_SS.m_Bitrate == _SS.m_Bitrates[i].m_Value)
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
      return !_bPossible || _Current >= _SS.m_Bitrates.Count ? "" : _SS.m_Bitrates[_Current].Caption;
    }

    protected override string GetValueName()
    {
      return "Options_OTT_Bitrate";
    }

    protected override string GetCaption()
    {
      return CPC.Loc.GetString("Bitrate");
    }

    public void OnOK(SessionSettings ss)
    {
      string str = GetValueFromUI();

      // _bPossible reflects the stored settings, but the captions are searched in the ss argument.
      // An unmatched caption leaves ss.m_Bitrate unchanged.
      if(_bPossible)
      {
        for(int i = 0; i < ss.m_Bitrates.Count; i++)
        {
          if(str == ss.m_Bitrates[i].Caption)
          {
            ss.m_Bitrate = ss.m_Bitrates[i].m_Value;
            break;
          }
        }
      }
    }
    public override void OpenPopupMenuHelper(string currentValue, List<string> list, ref int current)
    {
      // current is the index in m_Bitrates, which equals the list position when list arrives
      // empty. It stays -1 when no caption matches or nothing can be chosen.
      current = -1;
      if(_bPossible)
      {
        for(int i = 0; i < _SS.m_Bitrates.Count; i++)
        {
          list.Add(_SS.m_Bitrates[i].Caption);
          if(currentValue == _SS.m_Bitrates[i].Caption)
            current = i;
        }
      }
    }
  }
}
