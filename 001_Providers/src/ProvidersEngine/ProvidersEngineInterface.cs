/*
 * Static entry points that start, reload and shut down the providers engine. Init must run first:
 * it publishes the parameters through PEMain.st and opens ProvidersEngine.ini. It then loads
 * options, the source tree, EPG relations and the channel list in a fixed order, reporting
 * progress after two steps. ReloadConfigs repeats the config loading from the stored parameters.
 * AfterInitOfUI and Done hook into UI startup and application exit.
 */
using System;
using Tools;

using EPG;

using ChList;
using Providers;
using ChList.Helpers;

namespace ProvidersEngine
{
    public class ProvidersEngineInterface
    {


        public static IProviderEngineBackApi BackApi
        {
            get
            {
                return PEMain.st.BackApi;
            }
        }
        public static void Init(InitParameters p, IInitProgress ip)
        {
            StartupLog.stWriteLine("ProvidersEngine init");
            // The device filter is published before any list or tree is loaded.
            Providers.Devices.EnabledNetDevicesList.g_DeviceFilder = p.DeviceFilter;

            PEMain.st.Dialogs = p.DialogsApi;
            PEMain.st.InitParameters = p;
            PEMain.st.BackApi = p.BackApi;

            // Every later config read and write in the engine goes through this instance.
            PEMain.st.peConfig = new NetIniFile(p.ApplicationDataPath.OpenFileInfo("ProvidersEngine.ini"), true);

            // -1 means no OSid is stored yet, so the first run records 1 for Android and 0
            // otherwise. Later runs compare against it: e.g. stored 0 while running on Android
            // sets the flag.
            int nowOs = PEMain.st.peConfig.ReadInt("Main", "OSid", -1);
            if (nowOs < 0)
            {
                PEMain.st.peConfig.WriteInt("Main", "OSid", p.bIsAndroid ? 1 : 0);
            }
            else
            {
                PEMain.st.g_bIsNotSameOS = nowOs != (p.bIsAndroid ? 1 : 0);
                if (PEMain.st.g_bIsNotSameOS)
                {
                    StartupLog.stWriteLine("NOT SAME OS MODE!!!");
                }
            }
            ChannelList.g_Log = new Log(PEMain.st.InitParameters.LogsPath, "UI_Channels.log", Log.bEnabledLogs);
            ProvidersManager._m.g_Log = new Log(PEMain.st.InitParameters.LogsPath, "UI_Providers.log", Log.bEnabledLogs);

            PredefindedTreeCaptions._m.Init(p.ChannelList);

            ChListOptions._m.Load(); // must be initialized before ProvidersInit

            Providers.TvSourcesManager._m.LoadTree(null, null, false);
            StartupLog.stWriteLine("Diseq tree");
            // The shared list is published only after the source tree has loaded, and before EPG
            // relations and the channel load that use it.
            ChannelList._m = p.ChannelList;

            EpgInstance.g_Relations.Init(p.ChannelList);

            if(ip!=null)
                ip.InitProgress_AfterStep();

            string Result = ChListOptions._m.ReadCurrentChannelTree();
            {
                // A load failure is logged, not rethrown, so startup continues with whatever the
                // list holds.
                try
                {
                    ChannelList._m.Load(Result, p.bRemoveEmptyChannelTreesAfterLoad, ip);
                }
                // for example directory is unavailable for reading
                catch (Exception e)
                {
                    StartupLog.stWriteLine("ch crash:" + e.ToString());
                }
            }

            if (ip != null)
                ip.InitProgress_AfterStep();

            StartupLog.stWriteLine("Channel list updated");

            ChListOptions.g_ParentControl.Load();

            ExchangeHub.AppUpdate.HistoryDownloaderTask._remoteHistoryFilePath = p.m_HistoryFileUri;
            ExchangeHub.AppUpdate.HistoryDownloaderTask._remoteHistoryFilePathRus = p.m_HistoryFileUri;

            // Each call to Init adds one more handler to this event.
            ExchangeHub.TaskReportManager._m.OnAfterUpdateFilesEvent += new ExchangeHub.TaskReportManager.FinishEventHandler(Providers.ProvidersManager._m.AfterUpdateTransponderFiles);
        }

        public static void ReloadConfigs()
        {
            ChannelList.g_Log.WriteLine("ReloadConfigs!!");
            
            // Unlike Init, this neither rechecks the OS id nor replaces ChannelList._m. A failing
            // channel load here propagates to the caller.
            PEMain.st.peConfig = new NetIniFile(PEMain.st.InitParameters.ApplicationDataPath.OpenFileInfo("ProvidersEngine.ini"), true);
            ChListOptions._m.Load(); // must be initialized before ProvidersInit

            Providers.TvSourcesManager._m.LoadTree(null, null, false);
            EpgInstance.g_Relations.ReloadConfigs();

            string Result = ChListOptions._m.ReadCurrentChannelTree();
            ChannelList._m.Load(Result, false, null);
            ChListOptions.g_ParentControl.Load();
            ChannelList.g_Log.WriteLine("ReloadConfigs finish");
        }

        public static void AfterInitOfUI()
        {
            RecordedTreeView.CreateRecordedListIfNeed();
            ExchangeHub.TaskManager._m.AfterUIinit();
        }


        public static void Done()
        {
            ProvidersManager._m.OnExit();
            ExchangeHub.TaskManager._m.OnExit();
            ExchangeHub.Uploader.Stop();
        }

        public static void StopAnyDataSaving()
        {
            StartupLog.stWriteLine("StopAnyDataSaving");
            // Only sets the flag. Any saving code that checks PEMain.st.g_bSkipAnyDataSaving then
            // skips its write.
            PEMain.st.g_bSkipAnyDataSaving = true;
        }

        public static bool bIsNotSameOS
        {
            get 
            {
                return PEMain.st.g_bIsNotSameOS;
            }
        }
    }
}
