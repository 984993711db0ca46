/*
 * Shows the M3u code page of a custom list provider as a combo box and stores the chosen code page
 * back into the provider on OK.
 */
using ProgDvbCommon;
using UIC.LeftMenuPages;
using Providers;
using System.Collections.Generic;

namespace UIC.UIElemetModels.ComboBox
{
  internal class Codepage : BaseModel
  {
    public Codepage(LeftMenuPageModelContext context, CustomListProvider prov)
      : base(context)
    {
      m_Codepages = new List<int>();
      m_CodepageCaptions = new List<string>();

      _Current = -1;
      _Provider = prov;
      // GetCodePages fills the captions and the code page numbers as parallel lists and sets
      // _Current to an index. OnOK relies on index i of one list belonging to index i of the
      // other.
      Functions.GetCodePages(_Provider.M3uCodepage, ref _Current, m_CodepageCaptions, m_Codepages);

      CreateView(context, null);

      SetMinWidthID(ESetMinWidthIDParam.TextBoxWidth);
    }

    int _Current;
    List<int> m_Codepages;
    List<string> m_CodepageCaptions;
    CustomListProvider _Provider;

    /// <summary>
    /// _Current is used as an index directly, so GetCodePages must have replaced the starting -1
    /// with a valid index.
    /// </summary>
    protected override string GetValue()
    {
      return m_CodepageCaptions[_Current];
    }
    protected override string GetValueName()
    {
      return "Options_Codepage";
    }
    protected override string GetCaption()
    {
      return CPC.Loc.GetString("M3u Codepage");
    }

    public override void OnOK()
    {
      string capFromUI = GetValueFromUI();

      // Text that matches no caption leaves the provider's code page as it was.
      for (int i = 0; i < m_CodepageCaptions.Count; i++)
        if (capFromUI == m_CodepageCaptions[i])
        {
          _Provider.M3uCodepage = m_Codepages[i];
          break;
        }
    }
    public override void OpenPopupMenuHelper(string currentValue, List<string> list, ref int current)
    {
      foreach (string name in m_CodepageCaptions)
      {
        if (currentValue == name)
          current = list.Count;
        list.Add(name);
      }
    }
  }
}
