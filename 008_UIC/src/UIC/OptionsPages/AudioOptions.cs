using System.Text;
using CPC;
using CPC.Engines;
using UIC.LeftMenuPages;
using UIC.UIElemetModels;
using CheckBox = UIC.UIElemetModels.CheckBox;
using ComboBox = UIC.UIElemetModels.ComboBox;
using NumberUpDownPanel = UIC.UIElemetModels.NumberUpDownPanel;

namespace UIC.OptionsPages
{
  using Customization = CPC.Customization;
  /// <summary>   страница опции аудио     </summary>
  public class AudioOptions : LeftMenuPageModelContext
  {
    CheckBox.NotUseGlobalVolume _NotUseGlobalVolumeCheckBoxPanel;
    CheckBox.Agc _AgcCheckBoxPanel;
    CheckBox.AgcFirstPeriud _AgcFirstPeriudCheckBoxPanel;
    ComboBox.PreferredAudioLng _PreferredAudioLngBoxComboxPanel;

    NumberUpDownPanel.AudioDelayMS _AudioDelayMS;

    /// <summary>   конструктор   </summary>
    /// <param name="parentView">       родительский контрол   </param>
    /// <param name="state">            состояние - разный обвес    </param>
    /// <param name="cr">               фабрика контролов  </param>
    public AudioOptions(object parentView, MyBundle state, UIElemetModelsViewCreator cr) : 
      base(state, cr)
    {
      if (Customization.GlobalUI.IsProgDVBEnginePossible)
      {

        // The divider is added only together with the global volume box, so it separates it from
        // the AGC group.
        if (Customization.GlobalUI.IsGlobalAudioVolumePossible)
        {
          _NotUseGlobalVolumeCheckBoxPanel = new CheckBox.NotUseGlobalVolume(this);

          Creater.CreateDivLiveView(Creater.RootGroup);
        }


        _AgcCheckBoxPanel = new CheckBox.Agc(this);
        _AgcFirstPeriudCheckBoxPanel = new CheckBox.AgcFirstPeriud(this);

        Creater.CreateDivLiveView(Creater.RootGroup);

        _PreferredAudioLngBoxComboxPanel = new ComboBox.PreferredAudioLng(this);

        _AudioDelayMS = new NumberUpDownPanel.AudioDelayMS(this, Creater.RootGroup);
      }
    }

    #region создание контролов

    /// <summary>   заголовок менюшки   </summary>
    public override string GetCaption()
    {
      return Loc.GetString("Options_Audio");
    }

    /// <summary>   при нажатии на ОК, применить параметры на экране     </summary>
    /// <returns>   true - закрыть страницу, false - оставить</returns>
    public override bool ApplyOptions()
    {
      // The base applies the on-screen values first, so the engine then reads the updated language
      // and delay.
      bool fl = base.ApplyOptions();

      if (Main.Engine != null)
      {
        Main.Engine.Engine_ApplyPreferredLngAndAudioDelay();
      }

      return fl;
    }
    #endregion

  }
}
