/*
 * Recording options page with a single record path panel, editable only while ProgDVBEngine is the
 * used engine. ApplyOptions stores the new path with all other engine settings unchanged and
 * reapplies them to a running engine when SetValues2 reports a change. It also rebuilds the
 * recorded list when the path differs from before.
 */
using System.Text;
using UIC.UIElemetModels.Folder;
using UIC.UIElemetModels;

using CPC.UI;
using CPC;
using UIC.LeftMenuPages;


namespace UIC.OptionsPages
{
    public class RecordOptions : LeftMenuPageModelContext
    {
        #region -- Vars  --

        RecordPath _RecordPathPanel;


        #endregion

        #region --  Factory  --

        public RecordOptions( object parentView, MyBundle state, UIElemetModelsViewCreator cr )
            : base( state, cr )
        {
            //путь записи
            _RecordPathPanel = new RecordPath( this);
            _RecordPathPanel.Enable(CPC.Engines.EnginesSettings.UsedEngine == CPC.Engines.EnginesSettings.EEngine.ProgDVBEngine);

        }
        #endregion


        public override string GetCaption()
        {
            return Loc.GetString( "Options_Record" );
        }

        public override bool ApplyOptions()
        {
            // Snapshot of the old path, compared after saving to decide whether the recorded list
            // needs refreshing.
            string recpath = CPC.Engines.EnginesSettings.RecordPath;

            if (CPC.Engines.EnginesSettings.SetValues2(
            CPC.Engines.EnginesSettings.UsedEngine,
               _RecordPathPanel.GetValueFromUI(),
            CPC.Engines.EnginesSettings.TimeShiftMode,
            CPC.Engines.EnginesSettings.TimeShiftSize,
            CPC.Engines.EnginesSettings.TimeShiftFolder,
            CPC.Engines.EnginesSettings.BufferingMS
            ))
            {
                //применить настройки
                var en = CPC.Engines.Main.Engine;
                if (en!=null)
                    en.Engine_ApplySettings();

            }

            if (recpath != CPC.Engines.EnginesSettings.RecordPath)
            {
                ChList.RecordedTreeView.CreatelistOrRefreshIfNeed();
            }


            return true;
        }
    }

}
