/*
 * Page for exporting and importing the application's configs and channel data to or from a
 * user-chosen folder. The export path panel supplies the folder. The Custom button exports, the
 * SecondCustom button imports, and there is no OK button. Each operation hides both buttons and
 * shows a wait message, runs on a background task, then posts its result back to the UI thread.
 * There the buttons return and the status line shows completion or the error. A successful import
 * also reloads provider, UI, key binding, theme, logo and scale settings.
 */
using System.Text;


using System.Threading.Tasks;
using NoPCL;
using UIC.UIElemetModels.Folder;
using UIC.UIElemetModels;

using CPC.UI;
using UIC.LeftMenuPages;
using CPC;
using static UIC.UicApi;
using CPC.Helpers;

namespace UIC.OptionsPages
{
    public class ExportImportOptions : LeftMenuPageModelContext
    {
        #region -- Vars  --

        ExportPath _ExportPathPanel;

        StatusLineModel _StatusLine;
        #endregion

        #region --  Factory  --

        public ExportImportOptions( object parentView, MyBundle state, UIElemetModelsViewCreator cr )
            : base( state, cr )
        {

            //путь экспорта
            _ExportPathPanel = new ExportPath( this);



            LabelModel mod = new LabelModel( this,
                Creater.RootGroup,
                Loc.GetString( "ImportExportDataText" ), false, false, false);

            _StatusLine = new StatusLineModel(this, Creater.RootGroup);
        }
        #endregion

        #region -- Overrides  --
        public override string GetCaption()
        {
            return Loc.GetString( "Export and Import" );
        }

        public override string GetOKButtomCaptionOrNull()
        {
            // NO_OK_BUTTON removes OK, leaving Export and Import as the page's custom buttons.
            return NO_OK_BUTTON;
        }

        public override string GetCustomButtomCaptionOrNull()
        {
            return Loc.GetString("ExportImport_Export");
        }
        public override string GetSecondCustomButtomCaptionOrNull()
        {
            return Loc.GetString("ExportImport_Import");
        }
        public override bool IsCancelBackButton()
        {
            return true;
        }

        public override bool DoCustomButton()
        {
            SetWaitState(true);
            // The path is read on the UI thread before the task starts; the task only converts it
            // to a folder and exports.
            var dest=_ExportPathPanel.GetValueFromUI();
            Task.Run(() =>
            {
                DoExport( NoPCL.API.Owner.Folder_FromPath4Imp(dest));
            });
            return true;
        }

        public override bool DoSecondCustomButton()
        {

            var dest = _ExportPathPanel.GetValueFromUI();
            // Import saves the chosen path as the export path at once, while export saves it
            // inside DoExport after the folder conversion.
            UIOptions.ExportPath = dest;

            SetWaitState(true);
            Task.Run(() =>
            {

                DoImport( NoPCL.API.Owner.Folder_FromPath4Imp(dest) );
            });





            return true;
        }

        /// <summary>
        /// Wait state hides both action buttons so that no second export or import can be started
        /// until the result arrives. Leaving it restores the buttons and clears the status text.
        /// </summary>
        void SetWaitState(bool isWait)
        {
            if (isWait)
            {
                Creater.ButtonsControl.SetButtonVissible(EMenuPanelDialogButton.Custom, false);
                Creater.ButtonsControl.SetButtonVissible(EMenuPanelDialogButton.SecondCustom, false);
                _StatusLine.SetNormalText(Loc.GetString("This process can take time"));
            }
            else
            {
                Creater.ButtonsControl.SetButtonVissible(EMenuPanelDialogButton.Custom, true);
                Creater.ButtonsControl.SetButtonVissible(EMenuPanelDialogButton.SecondCustom, true);
                _StatusLine.SetNormalText("");
            }
        }


        void DoExport( PclFolder dest )
        {
            UIOptions.ExportPath = dest.GetPath();

            //экспорт
            var error = ExportImport.ExportConfigsAndChannels(MyFolders.GetDataPath(), dest, true);

            // Control updates are sent to the UI thread because DoExport runs on a pool thread.
            UicApi.Owner.Threads_UIRun(() =>
            {
                SetWaitState(false);
                if (error != null)
                {
                    PopupDialogs.MessageBox.ShowErrorMessageBox(error);
                    _StatusLine.SetErrorText(error);
                }
                else
                {
                    _StatusLine.SetNormalText(Loc.GetString("Completed"));
                }


                Creater.ButtonsControl.SetButtonVissible(EMenuPanelDialogButton.Custom, true);
            });
        }

        void DoImport(PclFolder sr)
        {
            // Reads from the chosen folder into the data folder; a non-null result is an error
            // text.
            var result = ExportImport.ImportConfigsAndChannels( sr,MyFolders.GetDataPath(),true,false);

            UicApi.Owner.Threads_UIRun(() =>
            {
                if (result != null)
                {
                    SetWaitState(false);
                    // On failure none of the reload steps below run.
                    PopupDialogs.MessageBox.ShowErrorMessageBox(Loc.GetString("Some file error") + "\n" + result);
                    return;
                }

                //доп шаги

                //1. перезагрузка настроек провайдера
                CPC.UIOptions.BeforeReload();

                //2. перезагрузка настроек UIC
                Owner.LoadSettingsAfterImportConfigs();

                //3. обновить биндинг клавиш  //обновить настроки конфигов

                CPC.Actions.ActionsManager._m.Reload();



                //4. обновить тему
                Owner.ApplyTheme();

                //5. key logo path
                CPC.CPCMainManager.g_LogoManager.SetPath(CPC.UIOptions.UserLogosPath);

                //6. Применить размер шрифтов. Масштабы и прочее
                UIC.UIManager.MainUIManager._m.IUIMainApi_ApplyNewScale();


                //7. обновить провайдер
                ProvidersEngine.ProvidersEngineInterface.ReloadConfigs();

                



                CPC.Actions.ActionsManager._m.Reload();

                // Wait state ends only after every reload step has run.
                SetWaitState(false);
                _StatusLine.SetNormalText( Loc.GetString("Completed"));

            });
        }

        public override void BeforeDestory()
        {
            // Releases the status line when the page is destroyed.
            _StatusLine.OnDestroy();
        }
        #endregion

    }

}
