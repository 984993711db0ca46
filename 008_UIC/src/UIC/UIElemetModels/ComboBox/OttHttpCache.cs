/*
 * Shows the HTTP caching choices of an OTT session and writes the chosen value into session
 * settings on OK. Values are shown, and matched back, by their ToString text. UpdateCurrent works
 * out whether any values exist, selects the current one and pushes its text to the view.
 * UpdateVisible hides the control when the list is missing or empty, and UpdateSettings reruns
 * both steps for a new settings object.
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
  internal class OttHttpCache : BaseModel
  {
    public OttHttpCache(LeftMenuPageModelContext context, SessionSettings ss)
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
      // False for missing settings or for a missing or empty value list. The other members read
      // the list only when this is true.
      _bPossible = _SS != null && _SS.m_HttpCachingValues != null && _SS.m_HttpCachingValues.Count != 0;

      _Current = 0;
      if (_bPossible)
      {
        // The last value equal to m_HttpCaching is selected, and no match selects index 0.
        for (int i = 0; i < _SS.m_HttpCachingValues.Count; i++)
        {
          if (_SS.m_HttpCaching == _SS.m_HttpCachingValues[i])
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
      // Returns empty text when there is nothing to choose.
      return !_bPossible || _Current >= _SS.m_HttpCachingValues.Count ? "" : _SS.m_HttpCachingValues[_Current].ToString();
    }

    protected override string GetValueName()
    {
      return "Options_OTT_HttpCache";
    }

    protected override string GetCaption()
    {
      return CPC.Loc.GetString("HTTP Caching");
    }

    public void OnOK(SessionSettings ss)
    {
      string str = GetValueFromUI();

      if (_bPossible)
      {
        for (int i = 0; i < ss.m_HttpCachingValues.Count; i++)
        {
          // A value is found by comparing its ToString text with the UI text, so two values with
          // the same text resolve to the first of them. No match leaves ss.m_HttpCaching
          // unchanged.
          if (str == ss.m_HttpCachingValues[i].ToString())
          {
            ss.m_HttpCaching = ss.m_HttpCachingValues[i];
            break;
          }
        }
      }
    }

    public override void OpenPopupMenuHelper(string currentValue, List<string> list, ref int current)
    {
      // current is the index in the value list and equals the list position only when list comes
      // in empty. It stays -1 when nothing matches.
      current = -1;
      if (_bPossible)
      {
        for (int i = 0; i < _SS.m_HttpCachingValues.Count; i++)
        {
          list.Add(_SS.m_HttpCachingValues[i].ToString());
          if (currentValue == _SS.m_HttpCachingValues[i].ToString())
            current = i;
        }
      }
    }
  }
}
