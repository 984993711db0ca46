/*
 * Lets the user choose a guide time offset for a network provider from a fixed list and applies it
 * to the provider on OK. The constructor reads the provider's offset once into _Current. It also
 * builds two parallel lists: captions in _StringList and the matching TimeSpan values returned by
 * GenTimeSpanList. GetValue maps the current offset to its caption, and OnOK2 maps the chosen
 * caption back to an offset.
 */
using Providers;
using System;
using System.Collections.Generic;
using ProgDvbCommon;
using UIC.LeftMenuPages;

namespace UIC.UIElemetModels.ComboBox
{
  /// <summary>
  /// Выдаёт в UI текстовый элемент, соответствующий внутреннему свойству провайдера.
  /// Во время Ctrl-O записывает UI-данные в соответствующее свойство провайдера.
  /// </summary>
  internal class ProviderEpgShift : BaseModel
  {
    BaseNetProviderType _Provider = null;

    public ProviderEpgShift(LeftMenuPageModelContext context, BaseNetProviderType prov)
      :
      base(context)
    {
      _Provider = prov;
      _Current = _Provider.ProviderEpgShift;
      // GenTimeSpanList fills _StringList, so the list must already exist. Its field initializer
      // runs before the constructor body.
      _TimeSpanList = Functions.GenTimeSpanList(_StringList);

      CreateView(context, null);
    }

    TimeSpan _Current;
    List<TimeSpan> _TimeSpanList;
    List<string> _StringList = new List<string>();

    /// <summary>
    /// Returns empty text when the provider's offset is not one of the listed values.
    /// </summary>
    protected override string GetValue()
    {
      for (int i = 0; i < _StringList.Count; i++)
      {
        if (_TimeSpanList[i] == _Current)
          return _StringList[i];
      }
      return "";
    }
    protected override string GetValueName()
    {
      return "Options_EpgShift";
    }
    protected override string GetCaption()
    {
      return CPC.Loc.GetString("Guide time offset");
    }

    /// <summary>
    /// The pages that hold the list (OttProperties, AdditionIptvOptionsPanel) apply it by OnOK.
    /// </summary>
    public override void OnOK()
    {
      OnOK2();
    }

    /// <summary>
    /// Returns true only when a listed caption was chosen and its offset differs from the one read
    /// at construction. In that case the provider and its channels are updated. Unmatched text or
    /// an unchanged offset returns false.
    /// </summary>
    public bool OnOK2()
    {
      string capFromUI = GetValueFromUI();

      for (int i = 0; i < _StringList.Count; i++)
        if (capFromUI == _StringList[i])
        {
          if (_TimeSpanList[i] != _Current)
          {
            _Provider.SetProviderEpgShiftAndUpdateChannels(_TimeSpanList[i]);
            return true;
          }
          break;
        }
      return false;
    }

    public override void OpenPopupMenuHelper(string currentValue, List<string> list, ref int current)
    {
      // current is the index in _StringList, so it equals the list position only when list comes
      // in empty. It stays -1 when nothing matches.
      current = -1;
      for (int i = 0; i < _StringList.Count; i++)
      {
        list.Add(_StringList[i]);
        if (currentValue == _StringList[i])
          current = i;
      }
    }
  }
}
