/*
 * Keeps the teletext code page chosen for the current channel and converts between code page
 * values and the captions shown in a list. OnChannel takes the value from the channel, or resets
 * it to zero when there is no channel. GetCaptionsList builds the list and reports where the
 * current value sits. SetByCaption turns a chosen caption back into a code page and stores it. All
 * of them use the caption table built in the constructor.
 */
using System.Collections.Generic;
using BaseEngine;
using EEncodingCodepage = BaseEngine.TeletextApi.ECodePage;

namespace UIC.Teletext
{
  /// <summary>
  /// Выдает в UI текстовый элемент, соответствующий внутреннему свойству.
  /// Во время Ctrl-O записывает UI-данные в соответствующее свойство.
  /// </summary>
  class TeletextCodepages
  {
    /// <summary>
    /// Активирует экземпляр класса и записывает в него необходимые параметры.
    /// </summary>
    public TeletextCodepages()
    {
      // Captions are looked up by code page value. Add throws on a repeated key, so each value may
      // appear once. Auto is the only entry with a localized caption.
      _CodepageNames = new Dictionary<EEncodingCodepage, string>();


      _CodepageNames.Add(EEncodingCodepage.Auto, CPC.Loc.GetString("None"));
      _CodepageNames.Add(EEncodingCodepage.Arabic, "Arabic");
      _CodepageNames.Add(EEncodingCodepage.Czech, "Czech");
      _CodepageNames.Add(EEncodingCodepage.Danish, "Danish");
      _CodepageNames.Add(EEncodingCodepage.Estonian, "Estonian");
      _CodepageNames.Add(EEncodingCodepage.Swedish, "Swedish");
      _CodepageNames.Add(EEncodingCodepage.French, "French");
      _CodepageNames.Add(EEncodingCodepage.German, "German");
      _CodepageNames.Add(EEncodingCodepage.Italian, "Italian");
      _CodepageNames.Add(EEncodingCodepage.Lithuanian, "Lithuanian");
      _CodepageNames.Add(EEncodingCodepage.Polish, "Polish");
      _CodepageNames.Add(EEncodingCodepage.Portuguese, "Portuguese");
      _CodepageNames.Add(EEncodingCodepage.Romanian, "Romaian");
      _CodepageNames.Add(EEncodingCodepage.Russian, "Russian");
      _CodepageNames.Add(EEncodingCodepage.Slovak, "Slovak");
      _CodepageNames.Add(EEncodingCodepage.Turkish, "Turkish");
    } // TeletextCodepages

    Dictionary<BaseEngine.TeletextApi.ECodePage, string> _CodepageNames = new Dictionary<BaseEngine.TeletextApi.ECodePage, string>();
    /// <summary>
    /// Zero is the enum's default value and marks that no code page is chosen. SetByCaption falls
    /// back to it, and GetCurrentCaption shows a separate caption for it.
    /// </summary>
    BaseEngine.TeletextApi.ECodePage _Current = 0;

    
    public void OnChannel(BaseTypes.Channel ch)
    {
      if (ch == null)
        _Current = 0;
      else
        _Current = ProgDvbCommon.TeletextFunctions.GetCodePageByChannel(ch);

    } // OnChannel

    /// <summary>
    /// For a nonzero value the caption comes from the table, and the indexer throws
    /// KeyNotFoundException if the value has no entry.
    /// </summary>
    public string GetCurrentCaption()
    {
      if (_Current == 0)
        return CPC.Loc.GetString("M3u Codepage");
      else
        return _CodepageNames[_Current];
    } // GetCurrentCaption

    /// <summary>
    /// currentIndex is the position of the current value in the returned list, which follows the
    /// dictionary's key order. It stays 0 when the current value is not in the table.
    /// </summary>
    public List<string> GetCaptionsList(out int currentIndex)
    {
      List<string> l = new List<string>();
      currentIndex = 0;

      foreach (BaseEngine.TeletextApi.ECodePage cp in _CodepageNames.Keys)
      {
        l.Add(_CodepageNames[cp]);
        if (_Current == cp)
          currentIndex = l.Count - 1;
      }

      return l;
    } // GetCaptionsList

    /// <summary>
    /// Captions must match exactly. The first matching code page is stored and returned, and an
    /// unknown caption resets the current value to zero.
    /// </summary>
    public BaseEngine.TeletextApi.ECodePage SetByCaption(string caption)
    {
      foreach (BaseEngine.TeletextApi.ECodePage cp in _CodepageNames.Keys)
        if (_CodepageNames[cp] == caption)
        {
          _Current = cp;
          return cp;
        }

      _Current = 0;
      return _Current;
    } // SetByCaption
  }
} // namespace UIC.Teletext
