/*
 * Shows one codec combobox for each decoder, renderer and demultiplexer slot of WinCodec, with
 * dividers between groups. On OK it commits and saves all selections, but only if at least one
 * combobox changed. It then sends the engine custom mode to the platform engine and refreshes the
 * current channel. The engine settings are also sent once when the page is built.
 */
using System.Text;
using CPC;
using CPC.UI;
using UIC.UIElemetModels.ComboBox;
using CPC.Engines;
using BaseTypes;
using UIC.LeftMenuPages;
using UIC.UIElemetModels;
using UIC.Engines.ProgEngine;

namespace UIC.OptionsPages
{
  using Customization = CPC.Customization;
  /************************************************************************/
  /* Кодеки
  /************************************************************************/

  /// <summary>   Кодеки - панелька   </summary>
  class CodecsOptions : LeftMenuPageModelContext
  {
    CodecCombobox _VideoH264Codec;
    CodecCombobox _VideoMpegCodec;
    CodecCombobox _VideoH265Codec;
    CodecCombobox _VideoRenderer;
    CodecCombobox _AudioAAC;
    CodecCombobox _AudioMPG;
    CodecCombobox _AudioAC3;
    
    /// <summary>   рендер с 5.1   </summary>
    CodecCombobox _AudioRenderer;
    /// <summary>   рендер с 2.0   </summary>
    CodecCombobox _AudioAc3Renderer;
    CodecCombobox _Demux;

    public CodecsOptions(object parentView, MyBundle state, UIElemetModelsViewCreator cr) : 
      base(state, cr)
    {
      // Settings go to the engine before any combobox exists; nothing is sent when there is no
      // platform engine API.
      AppleSettingsToEngine();

      _VideoH264Codec = new CodecCombobox(this, WinCodec.VideoH264, "h.264/AVC", "");
      _VideoMpegCodec = new CodecCombobox(this, WinCodec.VideoMPEG2, "mpeg2", "");
      _VideoH265Codec = new CodecCombobox(this, WinCodec.VideoH265, "H.265/HEVC", "");

      Creater.CreateDivLiveView(Creater.RootGroup);

      _VideoRenderer = new CodecCombobox(this, WinCodec.VideoRenderer, "Video renderer", "");

      Creater.CreateDivLiveView(Creater.RootGroup);

      _AudioAAC = new CodecCombobox(this, WinCodec.AudioAAC, "AAC", "");
      _AudioMPG = new CodecCombobox(this, WinCodec.AudioMPG, "mpeg", "");
      _AudioAC3 = new CodecCombobox(this, WinCodec.AudioAC3, "AC3", "");

      Creater.CreateDivLiveView(Creater.RootGroup);

      _AudioRenderer = new CodecCombobox(this, WinCodec.AudioRenderer, "Audio renderer", "");
      _AudioAc3Renderer = new CodecCombobox(this, WinCodec.AudioAC3Renderer, "AC3 Audio renderer", "");

      Creater.CreateDivLiveView(Creater.RootGroup);

      _Demux = new CodecCombobox(this, WinCodec.Demultiplexor, "Demultiplexor", "");
    }



    #region создание контролов


    public override string GetCaption()
    {
      return Loc.GetString("Options_Playback");
    }

    /// <summary>
    /// Works in two passes: the first detects any change, the second commits. If only AC3 changed,
    /// all ten comboboxes still call OnOK, followed by one save and one engine update. With no
    /// change, nothing is saved or refreshed. The method always returns true.
    /// </summary>
    public override bool ApplyOptions()
    {
      CodecCombobox[] list = GetAllCodecsCB();

      bool changed = false;

      foreach(CodecCombobox item in list)
        if(item.IsChanged())
          changed = true;

      if (changed)
      {
        foreach (CodecCombobox item in list)
          item.OnOK();
        WinCodec.Save();
        AppleSettingsToEngine();

        // The channel refresh comes last, so it runs after the settings are saved and sent to the
        // engine.
        UicApi.Owner.RefreshChannelAfterUpdateSettings();

      }

      return true;
    }

    /// <summary>   отсылаем новый набор в движок   </summary>
    private void AppleSettingsToEngine()
    {
      // A null api is skipped without error.
      EnginePlatformApi api = UicApi.Owner.GetAdcEngines().GetEnginePlatformApi();
      if (api != null)
        api.ApplySettings(Customization.Manager.EngineCustomMode, Customization.Manager.EngineCustomModeParams);
    }

    #endregion


    #region общие методы
    /// <summary>   все комбобоксы    </summary>
    CodecCombobox[] GetAllCodecsCB()
    {
      // Uses the constructor's order; the constructor sets every field, so the array holds ten
      // non-null entries.
      return new CodecCombobox[] { 
        _VideoH264Codec,
        _VideoMpegCodec, 
        _VideoH265Codec,
        _VideoRenderer,

        _AudioAAC, 
        _AudioMPG, 
        _AudioAC3,

        _AudioRenderer,
        _AudioAc3Renderer,
        _Demux 
      };
    }

    #endregion

  }
}
