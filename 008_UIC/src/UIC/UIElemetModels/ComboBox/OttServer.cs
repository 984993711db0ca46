/*
 * Shows the source servers of an OTT session by caption and writes the chosen server address into
 * session settings on OK. Each entry carries a Caption for display and an Addr that is stored.
 * m_SourceServer is compared against Addr to find the current entry. UpdateCurrent, UpdateVisible
 * and UpdateSettings keep the selection and the control's visibility in step with the settings
 * object, and the control is hidden when there are no servers.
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
  internal class OttServer : BaseModel
  {
    public OttServer(LeftMenuPageModelContext context, SessionSettings ss)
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
      // False for missing settings or for a missing or empty server list. The other members read
      // the list only when this is true.
      _bPossible = _SS != null && _SS.m_SourceServerValues != null && _SS.m_SourceServerValues.Count != 0;

      _Current = 0;
      if (_bPossible)
      {
        // Entries are matched by address. The last match wins, and no match selects the first
        // server.
        for (int i = 0; i < _SS.m_SourceServerValues.Count; i++)
        {
          if (_SS.m_SourceServer == _SS.m_SourceServerValues[i].Addr)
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
      // Shows the caption, not the address, of the selected entry, or empty text when nothing can
      // be chosen.
      return !_bPossible || _Current >= _SS.m_SourceServerValues.Count ? "" : _SS.m_SourceServerValues[_Current].Caption;
    }

    protected override string GetValueName()
    {
      return "Options_OTT_Server";
    }

    protected override string GetCaption()
    {
      return CPC.Loc.GetString("Server");
    }

    public void OnOK(SessionSettings ss)
    {
      string str = GetValueFromUI();

      if (_bPossible)
      {
        // Captions map back to addresses in the ss argument, and the first entry with the UI
        // caption is used. No match leaves m_SourceServer unchanged.
        for (int i = 0; i < ss.m_SourceServerValues.Count; i++)
        {
          if (str == ss.m_SourceServerValues[i].Caption)
          {
            ss.m_SourceServer = ss.m_SourceServerValues[i].Addr;
            break;
          }
        }
      }
    }
    public override void OpenPopupMenuHelper(string currentValue, List<string> list, ref int current)
    {
      // current is the index in the server list and equals the list position only when list comes
      // in empty. It stays -1 when nothing matches.
      current = -1;
      if (_bPossible)
      {
        for (int i = 0; i < _SS.m_SourceServerValues.Count; i++)
        {
          list.Add(_SS.m_SourceServerValues[i].Caption);
          if (currentValue == _SS.m_SourceServerValues[i].Caption)
            current = i;
        }
      }
    }
  }
}
