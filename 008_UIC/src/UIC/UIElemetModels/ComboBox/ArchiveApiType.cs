/*
 * Shows the archive request types of a custom list provider as a combo box and writes the chosen
 * type back to the provider on OK. The constructor reads the provider's type once into _Current,
 * and GetValue shows its caption. OpenPopupMenuHelper fills the choices from _Types. OnOK maps the
 * chosen caption back through GetCaption and stores it only when it changed.
 */
using BaseTypes;


namespace UIC.UIElemetModels.ComboBox
{

  /// <summary>
  /// Отображает в UI возможные варианты архивных запросов.
  /// В Ctrl-O добавляет данные к существующим в соответствующем провайдере.
  /// </summary>
  internal class ArchiveApiType : BaseModel
  {
    public ArchiveApiType(LeftMenuPages.LeftMenuPageModelContext context, Providers.CustomListProvider prov)
      :
      base(context)
    {
      _Provider = prov;
      // Only the five types below are kept. Any other provider value, TypeFlussonicTs included,
      // starts as TypeNone.
      switch (prov.m_CatchupType)
      {
        case ECatchupType.TypeXCISDTransweb:
          _Current  = ECatchupType.TypeXCISDTransweb;
          break;

        case ECatchupType.TypePlanetaTC:
          _Current = ECatchupType.TypePlanetaTC;
          break;

        case ECatchupType.TypeXtreamCodes:
          _Current = ECatchupType.TypeXtreamCodes;
          break;

        case ECatchupType.TypeFlussonic:
          _Current = ECatchupType.TypeFlussonic;
          break;

        case ECatchupType.TypeUtcArchive:
          _Current = ECatchupType.TypeUtcArchive;
          break;

        default:
          _Current = ECatchupType.TypeNone;
          break;
      }

      CreateView(context, null);
    }

    ECatchupType _Current;
    Providers.CustomListProvider _Provider;

    /// <summary>
    /// The order of this array is the order of the popup entries, and UI captions are matched only
    /// against these entries.
    /// </summary>
    ECatchupType[] _Types = new ECatchupType[]
    {
      ECatchupType.TypeNone,
        ECatchupType.TypeUtcArchive,
        ECatchupType.TypePlanetaTC,
        ECatchupType.TypeXCISDTransweb,
        ECatchupType.TypeXtreamCodes,
        ECatchupType.TypeFlussonic
    };

    
    protected override string GetValue()
    {
      return GetCaption(_Current);
    }

    protected override string GetValueName()
    {
      return "ArchiveType";
    }

    protected override string GetCaption()
    {
      return CPC.Loc.GetString("Archive API");
    }

    /// <summary>
    /// Works as a reverse lookup: the UI text is compared with each type's caption, and text that
    /// matches none yields TypeNone.
    /// </summary>
    ECatchupType GetArchiveType()
    {
      string str = GetValueFromUI();
      foreach (ECatchupType item in _Types)
      {
        if (str == GetCaption(item))
        {
          return item;
        }
      }
      return ECatchupType.TypeNone;
    }

    public override void OnOK()
    {
      ECatchupType innerType = GetArchiveType();
      // An unchanged choice leaves the provider untouched.
      if (_Current == innerType)
        return;

      _Provider.m_CatchupType = innerType;
      _Current = innerType;
    }

    /// <summary>
    /// Appends the captions to list. current gets the list position of the entry equal to
    /// currentValue and keeps its passed value when none matches.
    /// </summary>
    public override void OpenPopupMenuHelper(string currentValue, System.Collections.Generic.List<string> list, ref int current)
    {
      foreach (ECatchupType type in _Types)
      {
        string name = GetCaption(type);
        if (name == currentValue)
          current = list.Count;
        list.Add(name);
      }
    }

    /// <summary>
    /// Unknown values give an empty caption.
    /// </summary>
    public static string GetCaption(ECatchupType type)
    {
      switch (type)
      {
        case ECatchupType.TypeNone:
          return CPC.Loc.GetString("None");

        case ECatchupType.TypeUtcArchive:
          return "?utc=xxxx&lutc=yyyy";

        case ECatchupType.TypePlanetaTC:
          return "planeta.tc (-${offset}-master.m3u8)";

        case ECatchupType.TypeXCISDTransweb:
          return "?utc=xxxx (clubtv,siptv)";

        case ECatchupType.TypeXtreamCodes:
          return "XtreamCodes";

        case ECatchupType.TypeFlussonic:
          return "Flussonic";

        case ECatchupType.TypeFlussonicTs:
          return "Flussonic-TS";

        default:
          return "";
      }
    }
  }
}
