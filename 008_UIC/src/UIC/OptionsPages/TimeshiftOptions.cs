/*
 * Timeshift options page with mode and size controls and, unless the app is limited to its own
 * data folder, a file path. The mode combobox's change handler keeps the other controls consistent
 * with the chosen mode and engine, and it also runs once at construction. ApplyOptions saves mode,
 * size and folder through EnginesSettings.SetValues2 with the other engine settings unchanged. If
 * anything changed, it reapplies them and refreshes the channel.
 */
using System;
using System.Text;
using UIC.UIElemetModels.Folder;
using UIC.UIElemetModels;

using CPC.UI;
using CPC;
using CPC.Engines;
using UIC.LeftMenuPages;
using UIC.UIElemetModels.ComboBox;
using static UIC.UicApi;

namespace UIC.OptionsPages
{
    public class TimeshiftOptions : LeftMenuPageModelContext
    {
        #region -- Vars  --
        //таймшифт

        TimeshiftMode _TimeshiftModeComboBox;

        UIC.UIElemetModels.NumberUpDownPanel.TimeshiftSize _TimeshiftSizeNumberUpDownPanel;

        TimeshiftPath _TimeshiftFilePathPanel = null;

        #endregion

        #region --  Factory  --

        public TimeshiftOptions( object parentView, MyBundle state, UIElemetModelsViewCreator cr )
            : base( state, cr )
        {

            _TimeshiftModeComboBox = new TimeshiftMode(this);

            _TimeshiftSizeNumberUpDownPanel = new UIC.UIElemetModels.NumberUpDownPanel.TimeshiftSize(this, Creater.RootGroup);

            if (!CPC.Customization.GlobalUI.bAccessOnlyToAppDataFolder) 
            {
                _TimeshiftFilePathPanel = new TimeshiftPath(this);
            }



            _TimeshiftModeComboBox.ValueChanged += _TimeshiftModeComboBox_ValueChanged;
            // Initial call so the controls start in the state matching the stored mode.
            _TimeshiftModeComboBox_ValueChanged();

            
        }
        #endregion
        #region -- Overrides  --
        public override string GetCaption()
        {
            return Loc.GetString( "Timeshift" );
        }

        void _TimeshiftModeComboBox_ValueChanged()
        {
            // Timeshift controls are editable only for ProgDVBEngine; with another engine they
            // stay disabled.
            bool isProg = CPC.Engines.EnginesSettings.UsedEngine == CPC.Engines.EnginesSettings.EEngine.ProgDVBEngine;
            _TimeshiftModeComboBox.Enable(isProg);

            var en = _TimeshiftModeComboBox.GetCurrentMode();


            switch (en)
            {
                case EnginesSettings.ETimeshiftMode.Disabled:
                    if (_TimeshiftFilePathPanel!=null)
                        _TimeshiftFilePathPanel.Enable(false);

                    // Disabled mode turns off the size and path panels regardless of engine.
                    _TimeshiftSizeNumberUpDownPanel.Enable(false);
                    break;

                case EnginesSettings.ETimeshiftMode.Memory:
                    if (_TimeshiftFilePathPanel != null)
                        _TimeshiftFilePathPanel.Enable(false);

                    _TimeshiftSizeNumberUpDownPanel.Enable(isProg);
                    // Memory mode caps the size at 2000 and disables the path panel, while file
                    // mode raises the cap to 72000 and enables the path.
                    _TimeshiftSizeNumberUpDownPanel.SetMax(2000);
                    break;
                case EnginesSettings.ETimeshiftMode.File:
                    if (_TimeshiftFilePathPanel != null)
                        _TimeshiftFilePathPanel.Enable(isProg);

                    _TimeshiftSizeNumberUpDownPanel.Enable(isProg);
                    _TimeshiftSizeNumberUpDownPanel.SetMax(72000);
                    break;

            }
        }

        public override bool ApplyOptions()
        {
            string recpath = CPC.Engines.EnginesSettings.RecordPath;

            if (EnginesSettings.SetValues2(EnginesSettings.UsedEngine,
               EnginesSettings.RecordPath,
               _TimeshiftModeComboBox.GetCurrentMode(),
               _TimeshiftSizeNumberUpDownPanel.GetUiValue(),
               (_TimeshiftFilePathPanel)!=null ? _TimeshiftFilePathPanel.GetValueFromUI() : EnginesSettings.TimeShiftFolder,
               CPC.Engines.EnginesSettings.BufferingMS
               ))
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
