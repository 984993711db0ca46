/*
 * Lets the user pick an OTT provider's API server from the provider's list and stores the matching
 * URL on OK. _Servers holds the URLs and _Names holds the shown captions at the same indices. When
 * the provider gives no names, the URLs themselves are shown. The constructor pushes the current
 * caption into the view after creating it.
 */
using Providers.OTTBase;
using UIC.LeftMenuPages;
using System;
using System.Collections.Generic;


namespace UIC.UIElemetModels.ComboBox
{
  /// <summary>
  /// Выдаёт в UI текстовый элемент, соответствующий внутреннему свойству провайдера.
  /// Во время Ctrl-O записывает UI-данные в соответствующее свойство провайдера.
  /// </summary>
  internal class OttApiServers : BaseModel
  {
    public OttApiServers(LeftMenuPageModelContext context, OTTBaseProviderType pt)
      : base(context)
    {
      _ProviderType = pt;
      _Servers = pt.GetApiServerUrlCasesOrNull();
      _Names   = pt.GetApiServerNamesCasesOrNull();
      if (_Names == null)
        _Names = _Servers;

      CreateView(context, null);
      SetValue(GetValue());
    }

    protected override string GetValue()
    {
      // If the provider's current URL is not in the list, the first entry is shown. This needs
      // _Servers to be non-empty.
      int currIndex = Array.IndexOf(_Servers, _ProviderType.GetApiServerUrlOrNull());
      if (currIndex<0)
        currIndex = 0;
      return _Names[currIndex];
    }

    protected override string GetValueName()
    {
      return "Options_OTT_ApiServers";
    }

    protected override string GetCaption()
    {
      return CPC.Loc.GetString("Host");
    }

    public override void OnOK()
    {
      string str = GetValueFromUI();
      int currIndex = Array.IndexOf(_Names, str);
      // The caption becomes an index in _Names, and that index gives the URL in _Servers.
      str = _Servers[currIndex];
      if (str.IndexOf("://") < 0)
        str = "http://" + str;
      _ProviderType.SetApiServerUrl(str);
    }

    public override void OpenPopupMenuHelper(string currentValue, List<string> list, ref int current)
    {
      current = -1;
      // Selection follows the text currently in the UI, not currentValue. current stays -1 when
      // that text matches no name.
      string curr = GetValueFromUI();
      foreach (string str in _Names)
      {
        list.Add(str);
        if (str == curr)
          current = list.Count - 1;
      }
    }

    string[] _Servers;
    string[] _Names;

    OTTBaseProviderType _ProviderType;
  }
}
