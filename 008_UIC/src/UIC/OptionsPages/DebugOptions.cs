/*
 * Debug options page built as a column of action buttons: log export, a playback speed test, a
 * media codec list and a file size report. Each button except the size report appears only when
 * its condition holds. Log export and the size report gather their data through the helper methods
 * below and report the outcome in message boxes. The speed test and codec list switch the main UI
 * to another mode. The custom-button overrides route to the same export and speed test actions.
 */
using System;

using System.Collections.Generic;
using System.Text;


using UIC.UIElemetModels.Folder;
using UIC.UIElemetModels;
using CPC.UI;
using CPC;
using UIC.LeftMenuPages;
using static UIC.UicApi;
using UIC.UIElemetModels.ComboBox;

namespace UIC.OptionsPages
{
    public class DebugOptions : LeftMenuPageModelContext
    {
        #region -- Vars  --
        LogsMode _LogsMode;
        #endregion

        #region --  Factory  --

        public DebugOptions( object parentView, MyBundle state, UIElemetModelsViewCreator cr )
            : base(state, cr)
        {
            _LogsMode = new LogsMode(this);

            // isPrev is true only after the export button is added, so the speed test and codec
            // list buttons draw a divider above themselves only when it is set.
            bool isPrev=false;

            // Export is offered only when logging is enabled and the customization does not fix
            // logs in place.
            if ( CPC.UIOptions.bLogEnabled && !CPC.Customization.GlobalUI.bFixedLogsAndNoExportImport )
            {
                ButtonModel modButton = new ButtonModel( this,
                    Creater.RootGroup,
                    Loc.GetString( "Export logs" ), "",
                    ( sender, ev ) => { ExportLogs(); }
                );
                isPrev = true;
            }

            if (CPC.Engines.EnginesSettings.UsedEngine == CPC.Engines.EnginesSettings.EEngine.ProgDVBEngine
                && CPC.Customization.GlobalUI.IsFFMpegPossible
                )
            {
                if ( isPrev)
                    Creater.CreateDivLiveView(Creater.RootGroup);

                isPrev = false;

                ButtonModel modButton = new ButtonModel(this,
                    Creater.RootGroup,
                    Loc.GetString("Speed test"), "",
                    (sender, ev) => { SpeedTest(); }
                );
            }

            if (Owner.GetAdcEngines().IsMediaCodecsPossible() )
            {
                if (isPrev)
                    Creater.CreateDivLiveView(Creater.RootGroup);

                isPrev = false;

                ButtonModel modButton = new ButtonModel(this,
                    Creater.RootGroup,
                    Loc.GetString("Media Codec list"), "",
                    (sender, ev) => { UIC.UIManager.MainUIManager._m.IUIMainApi_SwitchMode(ELeftPanelMode.Options_Debug_MediaCodecs, EVideoPanelMode.NoChange, new MenuPanelInitParams()); }
                );                
            }

            ButtonModel CheckFileSize = new ButtonModel(this,
                Creater.RootGroup,
                CPC.Loc.GetString("Check files size"), "",
                (sender, ev) => { ShowFileSizesReport(); }
            );
        }
        #endregion

        #region -- Funcs  --

        void ShowFileSizesReport()
        {
            // Sizes are collected for the logs folder plus the record and timeshift folders, which
            // are converted to folder objects first; the result carries one total per category
            // reported below.
            var fs = Tools.FileSizes.Collect(CPC.Helpers.MyFolders.GetLogsPath(),
                    NoPCL.API.Owner.Folder_FromPath( CPC.Engines.EnginesSettings.RecordPath)
                    ,NoPCL.API.Owner.Folder_FromPath( CPC.Engines.EnginesSettings.TimeShiftFolder)
                    );

            StringBuilder sb = new StringBuilder();
            // Dots are stripped from the localized channels caption before it is used as a report
            // label.
            AddReportLine(sb, Loc.GetString("FolderInfo_channels").Replace(".",""), fs.ChannelsBase);
            AddReportLine(sb, Loc.GetString("Guide"), fs.GuideBase);
            AddReportLine(sb, Loc.GetString("Downloaded logos"), fs.Logos);
            AddReportLine(sb, Loc.GetString("Logs folder"), fs.Logs);
            AddReportLine(sb, Loc.GetString("Record folder"), fs.RecordedFiles);
            AddReportLine(sb, Loc.GetString("Timeshift"), fs.TimeshiftFiles);

            // Drops the final character of the text, which is the end of the line break written by
            // the last AddReportLine, so the box does not end on an empty line.
            sb.Remove(sb.Length - 1, 1);
            PopupDialogs.MessageBox.ShowMessageBox( null, sb.ToString(), null);


        }

        void AddReportLine(StringBuilder sb,string caption,Int64 size)
        {
            sb.Append(caption); sb.Append(": ");
            // Each line reads as "caption: size", with the Int64 size turned into text by the
            // shared size formatter.
            sb.AppendLine(Tools.MyStrings.MyInt64SizeToString(size));
        }

        #endregion

        #region -- Overrides --
        public override bool IsNeedButtons()
        {
            return false;
        }

        public override string GetCaption()
        {
            return Loc.GetString("Options_Debbuging");
        }


        /// <summary>
        /// Экспорт логов в каталог выбранный пользователем
        /// </summary>
        void ExportLogs()
        {
            //запросить папку
            Owner.SelectFolder(UIOptions.ExportPath, folder =>
            {
                // The chosen folder is remembered as the next default export path before the
                // export runs.
                UIOptions.ExportPath = folder;

                //дамп в лог файл нужен для диагностики на некоторых устройствах
                Owner.GetOSDepended().DumpAndroidLogToFile();

                //экспорт
                var source = CPC.Helpers.MyFolders.GetLogsPath();
                var dest = NoPCL.API.Owner.Folder_FromPath4Imp(folder);

                // ExportLogs returns false on failure, and both outcomes are posted to the UI
                // thread asynchronously before a message box is shown.
                if (!ExportImport.ExportLogs(source, dest))
                {
                    CPC.CpcApi.Owner.Threads_AlwaysAsyncUIRun(() =>
                    {
                        PopupDialogs.MessageBox.ShowErrorMessageBox(Loc.GetString("Some file error"));
                    });

                }
                else
                {
                    CPC.CpcApi.Owner.Threads_AlwaysAsyncUIRun(() =>
                    {

                        PopupDialogs.MessageBox.ShowMessageBox("", Loc.GetString("Completed"), null);
                    });
                }
            });
        }

        void SpeedTest()
        {
            // The default file name is joined to RecordPath by plain concatenation, so it lands
            // inside that folder only when the path ends with a separator.
            var fileName = CPC.Engines.EnginesSettings.RecordPath + "test.ts";

            Owner.SelectFileDlg(fileName, "*.ts", n =>
            {
                //playback
                Owner.Threads_UIRun(() =>
                {
                    // The selected file is set as the current channel in speed-playback form, and
                    // the UI then switches to the full video panel with no left panel.
                    CPC.Engines.Main.SetCurrentChannel(CPC.Engines.SetChannelParams.ForSpeedPlayback(n));
                    //переходим в видеоплеер.
                    UIC.UIManager.MainUIManager._m.IUIMainApi_SwitchMode(ELeftPanelMode.None, EVideoPanelMode.Video2, new MenuPanelInitParams());
                });
            }, false
                );

        }

        /// <summary>
        /// Both custom-button hooks reuse the page's actions and return true to report them
        /// handled.
        /// </summary>
        public override bool DoCustomButton()
        {
            ExportLogs();
            return true;
        }

        public override bool DoSecondCustomButton()
        {
            SpeedTest();
            return true;
        }
        #endregion

    }

}
