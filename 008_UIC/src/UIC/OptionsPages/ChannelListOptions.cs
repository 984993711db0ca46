/*
 * Builds the channel-list options page from panels that appear according to customization hide
 * flags, engine availability, logo-folder support and platform, with dividers between groups. On
 * OK the base class writes all panels back. After that, a changed user-logo path is passed to the
 * logo manager.
 */
using System.Text;
using CPC;
using UIC.LeftMenuPages;
using UIC.UIElemetModels;
using CheckBox = UIC.UIElemetModels.CheckBox;
using ComboBox = UIC.UIElemetModels.ComboBox;
using Folder = UIC.UIElemetModels.Folder;

namespace UIC.OptionsPages
{
  using Customization = CPC.Customization;
  /// <summary>   страница опций - список каналов   </summary>
  public class ChannelListOptions : LeftMenuPageModelContext
  {
    

    /// <summary>
    /// A panel field stays null when the constructor's condition for that panel is false.
    /// </summary>
    ComboBox.ChListStyleForLogos _ChListStyleForLogos;

    CheckBox.ChListOnAllScreenOption _ChListOnAllScreenOption;
    CheckBox.ChListInOneСolumnOption _ChListInOneСolumnOption;
    CheckBox.ChannelsHistory _ChannelsHistory;
    CheckBox.ShowChannelParamsOptions _ShowChannelParamsOptionsCheckBoxPanel;
    CheckBox.ShowChannelGuideDescrOption _ShowChannelGuideDescrOption;
    ComboBox.ChNumberStrategy _ChNumberStrategy;
    CheckBox.SkipCryptedChannels _SkipCryptedChannels;

    CheckBox.TwoWeeksArchive _TwoWeeksArchiveCheckBoxPanel;

    Folder.EnterLogosPath _EnterLogosPathPanel;
    CheckBox.UserLogosMostPriority _UserLogosMostPriority;

    #region конструктор
    /// <summary>   конструктор    </summary>
    /// <param name="parentView">       родительский контрол   </param>
    /// <param name="state">            состояние - разный обвес    </param>
    /// <param name="cr">               фабрика контролов  </param>
    public ChannelListOptions(object parentView, MyBundle state, UIElemetModelsViewCreator cr) :
      base(state, cr)
    {

      // The history option is hidden when the current customization sets the History hide flag;
      // channel numbering below follows the same pattern with its own flag.
      if (!Customization.Manager.Current.IsHide(Customization.BaseCustom.EHideFlags.History))
      {
        _ChannelsHistory = new CheckBox.ChannelsHistory(this);
      }

      _ShowChannelGuideDescrOption = new CheckBox.ShowChannelGuideDescrOption(this);
      _ShowChannelParamsOptionsCheckBoxPanel = new CheckBox.ShowChannelParamsOptions(this);

      if (!Customization.Manager.Current.IsHide(Customization.BaseCustom.EHideFlags.ChannelNumberSettings))
        _ChNumberStrategy = new ComboBox.ChNumberStrategy(this);

      if (Customization.GlobalUI.IsProgDVBEnginePossible)
      {
        _SkipCryptedChannels = new CheckBox.SkipCryptedChannels(this);
      }

      // This divider closes the first group no matter which of the optional panels above were
      // created.
      Creater.CreateDivLiveView(Creater.RootGroup);

      // The logo path and its priority checkbox appear together and get a divider of their own.
      if (Customization.GlobalUI.bAllowLogosFromFolder)
      {
        _EnterLogosPathPanel = new Folder.EnterLogosPath(this);
        _UserLogosMostPriority = new CheckBox.UserLogosMostPriority(this);

        Creater.CreateDivLiveView(Creater.RootGroup);
      }

      _ChListStyleForLogos = new ComboBox.ChListStyleForLogos(this);

      // The full-screen and single-column options are shown only on platforms other than Window.
      if (Customization.GlobalUI.CpcPlatform != Customization.ECpcPlatform.Window)
      {
        _ChListOnAllScreenOption = new CheckBox.ChListOnAllScreenOption(this);
        _ChListInOneСolumnOption = new CheckBox.ChListInOneСolumnOption(this);
      }


      Creater.CreateDivLiveView(Creater.RootGroup);
      _TwoWeeksArchiveCheckBoxPanel = new CheckBox.TwoWeeksArchive(this);
    }


    #endregion


    #region создание контролов

    /// <summary>   заголовок менюшки   </summary>
    public override string GetCaption()
    {
      return Loc.GetString("Options_ChannelList");
    }

    /// <summary>   при нажатии на ОК, применить параметры на экране     </summary>
    /// <returns>   true - закрыть страницу, false - оставить</returns>
    public override bool ApplyOptions()
    {
      // The path is read before base.ApplyOptions writes the panels back, so the comparison below
      // sees both the old and the new path.
      string oldPath = UIOptions.UserLogosPath;

      base.ApplyOptions();

      if (oldPath != UIOptions.UserLogosPath)
      {
        // The logo manager gets the new path only when it changed; an unchanged path makes no
        // call.
        CPCMainManager.g_LogoManager.SetPath(UIOptions.UserLogosPath);
      }

      // Always returns true, so the page closes; the result of base.ApplyOptions is ignored.
      return true;
    }
    #endregion
  }
}
