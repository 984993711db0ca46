/*
 * Builds the controls options page, picking panels by platform, touch-only UI, display format and
 * customization flags, with dividers between groups. On the Window platform it adds a
 * remote-control module combobox and a button that opens that module's dialog. Unless the UI is
 * touch-only, a custom button switches the left panel to the key-binding mode.
 */
using CPC;
using CPC.UI;
using UIC.LeftMenuPages;
using UIC.UIElemetModels;
using CheckBox = UIC.UIElemetModels.CheckBox;
using ComboBox = UIC.UIElemetModels.ComboBox;

namespace UIC.OptionsPages
{
  using Customization = CPC.Customization;
  


  /// <summary>   страница управления   </summary>
  public class ControlsOptions : LeftMenuPageModelContext
  {
    /// <summary>
    /// A panel field stays null when its panel is not created for the current configuration.
    /// </summary>
    CheckBox.StartAppAfterBoot _StartAppAfterBootCheckBoxPanel;
    ComboBox.SetLastChannelMode _SetLastChannelComboBox;



    CheckBox.RemoteControlOptions _RemoteControlOptionsCheckBoxPanel;
    CheckBox.TouchControlOptions _TouchControlOptionsCheckBoxPanel;
    ComboBox.InputTextType _InputTextType;
    CheckBox.CyclicMoving _CyclicMovingCheckBoxPanel;

    CheckBox.NextChannelByUpKey _NextChannelByUpKeyCheckBoxPanel;
    CheckBox.LeftKeyForBack _LeftKeyForBack;

    CheckBox.OpenChannelListOnFirstTap _OpenChannelListOnFirstTapCheckBoxPanel;
    CheckBox.StopRadioInBackground _StopEngineInBackgroundCheckBoxPanel;
    ComboBox.LeftRightControl _LeftRightControlComboxPanel;
    ComboBox.LongPressInTvModeControl _LongPressInTvModeControl;
    ComboBox.LockOrientation _LockOrientation;


    ComboBox.SleepTimerDelay _SleepTimerDelay;

    /// <summary>
    /// Set only on the Window platform, in the same block that creates the button whose handler
    /// uses it.
    /// </summary>
    ComboBox.RcModulesCombobox _RcModulesCombobox = null;

    #region конструктор
    /// <summary>   конструктор    </summary>
    /// <param name="parentView">       родительский контрол   </param>
    /// <param name="state">            состояние - разный обвес    </param>
    /// <param name="cr">               фабрика контролов  </param>
    public ControlsOptions(object parentView, MyBundle state, UIElemetModelsViewCreator cr) :
      base(state, cr)
    {

      if (Customization.GlobalUI.bPossibleStartAfterBoot)
      {
        _StartAppAfterBootCheckBoxPanel = new CheckBox.StartAppAfterBoot(this);
      }

      _SetLastChannelComboBox = new ComboBox.SetLastChannelMode(this);

      // Platforms other than Window show the background-stop checkbox; on Window a divider takes
      // its place.
      if (Customization.GlobalUI.CpcPlatform != Customization.ECpcPlatform.Window)
      {
        _StopEngineInBackgroundCheckBoxPanel = new CheckBox.StopRadioInBackground(this);
      }
      else
      {
        Creater.CreateDivLiveView(Creater.RootGroup);
      }



      // The touch, remote and text-input group has a divider on each side and appears only when
      // the UI is not touch-only and the platform is not Window.
      if (!Customization.GlobalUI.IsOnlyTouchUI && Customization.GlobalUI.CpcPlatform != Customization.ECpcPlatform.Window)
      {
        Creater.CreateDivLiveView(Creater.RootGroup);

        _TouchControlOptionsCheckBoxPanel = new CheckBox.TouchControlOptions(this);
        _RemoteControlOptionsCheckBoxPanel = new CheckBox.RemoteControlOptions(this);
        _InputTextType = new ComboBox.InputTextType(this);

        Creater.CreateDivLiveView(Creater.RootGroup);
      }

      _OpenChannelListOnFirstTapCheckBoxPanel = new CheckBox.OpenChannelListOnFirstTap(this);

      // The key-navigation options (cyclic moving, next channel by Up, Left as back, left/right
      // control) are skipped when the UI is touch-only.
      if (!Customization.GlobalUI.IsOnlyTouchUI)
        _CyclicMovingCheckBoxPanel = new CheckBox.CyclicMoving(this);


      if(!Customization.GlobalUI.IsOnlyTouchUI)
       _NextChannelByUpKeyCheckBoxPanel = new CheckBox.NextChannelByUpKey(this);

    
      if (!Customization.GlobalUI.IsOnlyTouchUI)
        _LeftKeyForBack = new CheckBox.LeftKeyForBack(this);

      if (!Customization.GlobalUI.IsOnlyTouchUI)
        _LeftRightControlComboxPanel = new ComboBox.LeftRightControl(this);

      _LongPressInTvModeControl = new ComboBox.LongPressInTvModeControl(this);

      

      // The TV display format gets no orientation lock; other formats get it only when the
      // customization allows it.
      if (DisplayState.DisplayFormat == EDisplayFormat.TV)
      {
        _LockOrientation = null;
      }
      else        
      {

        if (Customization.GlobalUI.bPossibleLockOrientation)
        {
          _LockOrientation = new ComboBox.LockOrientation(this);
        }
      }

      _SleepTimerDelay = new ComboBox.SleepTimerDelay(this);

      // The divider, the module combobox and its button are created together only here.
      if (Customization.GlobalUI.CpcPlatform == Customization.ECpcPlatform.Window)
      {
        Creater.CreateDivLiveView(Creater.RootGroup);
        _RcModulesCombobox = new ComboBox.RcModulesCombobox(this);

        // Gets the root group and OnRcModuleShow as its click handler.
        ButtonModel mod = new ButtonModel(this, Creater.RootGroup, Loc.GetString("UI Options"), "", OnRcModuleShow);
      }


    }

    /// <summary>   нажата кнопка "ui options"   </summary>
    private void OnRcModuleShow(object sender, System.EventArgs e)
    {
      // Can be reached only through the Window-only button, and the combobox is created just
      // before that button.
      _RcModulesCombobox.ShowDialog();
    }
    #endregion

    #region создание контролов

    /// <summary>   заголовок менюшки   </summary>
    public override string GetCaption()
    {
      return Loc.GetString("Options_Controls");
    }

    /// <summary>   заголовок кнопки, если не null, то кнопка видна     </summary>
    public override string GetCustomButtomCaptionOrNull()
    {
      // A touch-only UI returns an empty string in place of the bind-keys caption.
      return Customization.GlobalUI.IsOnlyTouchUI ? "" : Loc.GetString("Options_Bind_Keys");
    }

    /// <summary>   нажатие кнопки    </summary>
    public override bool DoCustomButton()
    {
      // Opens the key-binding left panel with no video panel mode and fresh menu init parameters.
      UIManager.MainUIManager._m.IUIMainApi_SwitchMode(ELeftPanelMode.Options_Controls_Bind, EVideoPanelMode.NoneNone, new MenuPanelInitParams());
      return true;
    }


    #endregion
  }
}
