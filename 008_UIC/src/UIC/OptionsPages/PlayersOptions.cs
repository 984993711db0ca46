/*
 * Playback options page that collects the engine choice, per-codec playback ways, audio and VOD
 * modes, external players and buffering, and writes them back on apply. Many controls exist only
 * when the customization allows them, so their fields stay null otherwise and later uses check for
 * null. Choosing an engine other than ProgDVBEngine disables the engine-specific controls.
 * ApplyOptions commits each control and records whether anything changed. It stores the engine and
 * buffering through EnginesSettings.SetValues2. Only on a change does it reapply settings to the
 * running engine and refresh the channel.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UIC.UIElemetModels.Folder;
using UIC.UIElemetModels;
using CPC.UI;
using CPC;
using CPC.Engines;
using UIC.LeftMenuPages;
using CPC.Engines.ProgEngine;
using static UIC.UicApi;
using UIC.UIElemetModels.ComboBox;
using UIC.UIElemetModels.CheckBox;

namespace UIC.OptionsPages
{
    public class PlayersOptions : LeftMenuPageModelContext
    {
        #region -- Vars ---


        UIC.UIElemetModels.ComboBox.Engines _EnginesComboBox;
        UIC.UIElemetModels.NumberUpDownPanel.BufferingMS _BufferingMSNumberUpDownPanel;

        PlaybackWayCombobox _UseFFmpegHighRes;
        PlaybackWayCombobox _UseFFmpegH264CheckBoxPanel;
        PlaybackWayCombobox _UseFFmpegH265;

        PlaybackWayCombobox _UseFFmpegMpeg2CheckBoxPanel;



        Ac3PlaybackMode _Ac3PlaybackMode;
        RemuxTrafficForOpenMAX _RemuxTrafficForOpenMAX;
        SavePictureFromOldChannel _SavePictureFromOldChannel;
        /// <summary>
        /// Holds the four codec playback comboboxes so they can be enabled and committed together;
        /// stays empty when FFmpeg is not possible.
        /// </summary>
        List<PlaybackWayCombobox> _CodecsCombobox = new List<PlaybackWayCombobox>();

        ExternalPlayers _ExternalPlayers = null;
        UseEngineForExternalPlayer _UseEngineForExternalPlayer = null;

        VodPlaybackMode _VodPlaybackMode = null;
        #endregion

        #region  Factory
        public PlayersOptions(  object parentView, UIElemetModels.MyBundle state,  UIElemetModelsViewCreator cr  )           
            : base(state, cr)
        {
            _EnginesComboBox = new UIC.UIElemetModels.ComboBox.Engines(this);

            if (CPC.Customization.GlobalUI.IsFFMpegPossible) //libffmpeg
            {                
                _UseFFmpegH264CheckBoxPanel = new PlaybackWayCombobox(this, PlaybackWays._m.Find(EChannelCodecClass.H264_Low), Loc.GetString("Playback way for h.264 channels"), "");
                _UseFFmpegHighRes = new PlaybackWayCombobox(this, PlaybackWays._m.Find(EChannelCodecClass.H264_1080), Loc.GetString("Playback way for hi-resolution channels"), Loc.GetString("More then 720p"));
                // The h.265 caption reuses the h.264 text with the codec name replaced; if the
                // localized text contains neither spelling it is shown unchanged.
                _UseFFmpegH265 = new PlaybackWayCombobox(this, PlaybackWays._m.Find(EChannelCodecClass.H265), Loc.GetString("Playback way for h.264 channels").Replace("h.264", "h.265").Replace("H.264","h.265"), "");                               
                _UseFFmpegMpeg2CheckBoxPanel = new PlaybackWayCombobox(this, PlaybackWays._m.Find(EChannelCodecClass.Mpeg2), Loc.GetString("Playback way for MPEG-2 channels"), Loc.GetString("Playback mode tooltip"));

                _CodecsCombobox.Add(_UseFFmpegH264CheckBoxPanel);
                _CodecsCombobox.Add(_UseFFmpegHighRes);
                _CodecsCombobox.Add(_UseFFmpegH265);
                _CodecsCombobox.Add(_UseFFmpegMpeg2CheckBoxPanel);

                Creater.CreateDivLiveView(Creater.RootGroup);
            }

            // The OpenMAX remux option exists only in the Evlano engine mode.
            if (CPC.Customization.Manager.EngineCustomMode == BaseEngineCP.ECustomMode.Evlano)
            {

                _RemuxTrafficForOpenMAX = new RemuxTrafficForOpenMAX(this);
               
            }

            _SavePictureFromOldChannel = new SavePictureFromOldChannel(this);


            if (CPC.Customization.GlobalUI.IsFFMpegPossible)
            {
                _VodPlaybackMode = new VodPlaybackMode(this);

                _Ac3PlaybackMode = new Ac3PlaybackMode( this );
            }

            Creater.CreateDivLiveView(Creater.RootGroup);

            // Set only when the external player controls are added, so their divider is drawn only
            // then.
            bool isDelim = false;

            if (CPC.Customization.GlobalUI.IsExternalPossible)
            {
                isDelim = true;
                _ExternalPlayers = new ExternalPlayers( this );


                _UseEngineForExternalPlayer  =    new UseEngineForExternalPlayer( this );
            }
      

            if ( isDelim)
                Creater.CreateDivLiveView(Creater.RootGroup);


            _BufferingMSNumberUpDownPanel = new UIC.UIElemetModels.NumberUpDownPanel.BufferingMS(this, Creater.RootGroup);

            _EnginesComboBox.ValueChanged += this.UseProgEngineCheckBoxPanel_ValueChanged;
            // Called once by hand so the enabled state matches the engine shown when the page
            // opens, before any change event fires.
            UseProgEngineCheckBoxPanel_ValueChanged(_EnginesComboBox.GetCurrentMode());

        }
        #endregion
       
        #region -- Overrides  --
        public override string GetCaption()
        {
            return Loc.GetString("Options_Playback");
        }

        void UseProgEngineCheckBoxPanel_ValueChanged(EnginesSettings.EEngine en)
        {
            // Every engine-dependent control is enabled only for ProgDVBEngine. For example,
            // picking any other engine greys out buffering, the codec ways and the AC3, VOD, remux
            // and picture-keeping options.
            var isProgEngine = en == EnginesSettings.EEngine.ProgDVBEngine;
            _BufferingMSNumberUpDownPanel.Enable(isProgEngine);
            foreach (var a in _CodecsCombobox) a.Enable(isProgEngine);
            if (_Ac3PlaybackMode != null) _Ac3PlaybackMode.Enable(isProgEngine);
            if (_VodPlaybackMode != null) _VodPlaybackMode.Enable(isProgEngine);
            if (_RemuxTrafficForOpenMAX != null) _RemuxTrafficForOpenMAX.Enable(isProgEngine);
            _SavePictureFromOldChannel.Enable(isProgEngine);
        }
        public override bool ApplyOptions()
        {
            bool isChanged = false;

            // The external player package and flag are captured before the controls commit, so a
            // change to them can be detected afterwards.
            var oldp = Owner.GetAdcEngines().ExternalPlayer_GetPackageName();
            var oldu = EnginesSettings.bUseEngineForExternalPlayer;


            foreach (var a in _CodecsCombobox)
            {
                a.OnOK();
                // Each codec combobox reports its own change after OnOK; one changed codec is
                // enough to save PlaybackWays.
                isChanged = isChanged || a.bIsChanged;
            }


            if ( isChanged )
                PlaybackWays._m.Save();


            if (_Ac3PlaybackMode != null)
            {
                // The current mode is compared with the stored EnginesSettings value before OnOK
                // runs.
                isChanged = isChanged || (_Ac3PlaybackMode.GetCurrentMode() != EnginesSettings.Ac3PlaybackWay);

                _Ac3PlaybackMode.OnOK();
            }


            if (_VodPlaybackMode != null)
            {
                isChanged = isChanged || (_VodPlaybackMode.GetCurrentMode() != EnginesSettings.VodPlaybackWay);

                _VodPlaybackMode.OnOK();
            }

            if (_RemuxTrafficForOpenMAX != null) 
                _RemuxTrafficForOpenMAX.OnOK();



            _SavePictureFromOldChannel.OnOK();

            

            if (_ExternalPlayers!=null)
                _ExternalPlayers.OnOK();

            if (_UseEngineForExternalPlayer!=null)
                _UseEngineForExternalPlayer.OnOK();


            // External player changes count only through this before-and-after comparison, since
            // no change flag is read from those controls.
            isChanged = isChanged 
                       || (oldp != Owner.GetAdcEngines().ExternalPlayer_GetPackageName())
                       || (oldu != EnginesSettings.bUseEngineForExternalPlayer);




            var recpath = EnginesSettings.RecordPath;

            var newEngine = _EnginesComboBox.GetCurrentMode();

            // Only the engine and buffering come from the UI; the record path and timeshift values
            // are passed through as they are. A true return is treated as a change.
            if (EnginesSettings.SetValues2(newEngine,
                    EnginesSettings.RecordPath,
                    EnginesSettings.TimeShiftMode,
                    EnginesSettings.TimeShiftSize,
                    EnginesSettings.TimeShiftFolder,
					_BufferingMSNumberUpDownPanel.GetValueFromUI()
                    ))
            {				
   				isChanged = true;
			}

            // Settings reach the running engine, if there is one, and the channel is refreshed
            // only when something changed.
            if (isChanged)
            {

                //применить настройки
                var en = CPC.Engines.Main.Engine;
                if (en != null)
                    en.Engine_ApplySettings();


                Owner.RefreshChannelAfterUpdateSettings();
            }
            return true;
        }
        #endregion


    }

}
