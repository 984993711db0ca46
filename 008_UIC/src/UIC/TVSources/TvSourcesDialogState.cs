/*
 * Tracks one TV-sources dialog session through the shared instance _m. Init reloads the sorted
 * device list and, on the first call of a session, saves device and DiSEqC state to the data path
 * and creates a scan-point comparer. Restore writes that snapshot back, while Apply saves the tree
 * and runs the comparer check. Both end the session. DisableDevice and SyncDevicesWithEngine push
 * device changes into the engine and reload everything from it.
 */
using Providers;
using Providers.Devices;
using System.Collections.Generic;

namespace UIC.TVSources
{
    public class TvSourcesDialogState
    {
        public List<DeviceInfoWrapper> _Devices;

        private bool _IsInDialog = false;
        private ProgDvbCommon.DiseqTreeComparer _SaveScanPoints = null;
        private ProgDvbCommon.SaveDeviceAndDiseqState _SaveDeviceAndDiseqState = null;

        public void Init()
        {
            _Devices = ProgDvbCommon.Functions.UI_GetSortedListOfDevices(true);
            // Repeated Init calls within one session keep the first snapshot, so Restore returns
            // to the state before the dialog opened.
            if (!_IsInDialog)
            {
                _SaveScanPoints = new ProgDvbCommon.DiseqTreeComparer();
                _SaveDeviceAndDiseqState = new ProgDvbCommon.SaveDeviceAndDiseqState();
                _SaveDeviceAndDiseqState.Save(CPC.Helpers.MyFolders.GetDataPath());
                _IsInDialog = true;
            }
        }

        public void Restore()
        {
            // After Apply the snapshot is null, so Restore then only ends the session.
            if (_SaveDeviceAndDiseqState != null)
            {
                _SaveDeviceAndDiseqState.Restore(CPC.Helpers.MyFolders.GetDataPath());
            }
            _IsInDialog = false;
        }


        public void Apply(ProgDvbCommon.IDiseqTreeComparerDialogs dlg, List<Provider> newProvidersOrNull)
        {
            TvSourcesManager._m.SaveTree(null, null);
            // Relies on the comparer that Init created at the session's start.
            _SaveScanPoints.Check(dlg, newProvidersOrNull);
            _SaveDeviceAndDiseqState = null;
            _IsInDialog = false;
        }

        public void DisableDevice(BaseTypes.DeviceID id)
        {
            if (_Devices == null) return;
            foreach (DeviceInfoWrapper d in _Devices)
            {
                // Every entry whose ID compares equal is disabled, and null entries are skipped.
                if (d != null && d.m_ID.m_ID.Compare(id) == 0)
                {
                    d.Enabled = false;
                }
            }

            SyncDevicesWithEngine(true);
        }

        public void SyncDevicesWithEngine(bool needSetEngine)
        {
            if (needSetEngine)
            {
                // Pending error messages are checked after each engine step. Then the device list,
                // the tree and the provider startup settings are reloaded in that order.
                DeviceInfoWrapper.Set(_Devices);

                PopupDialogs.MessageBox.TestErrorMessageText();
            }
            _Devices = ProgDvbCommon.Functions.UI_GetSortedListOfDevices(true);
            PopupDialogs.MessageBox.TestErrorMessageText();

            TvSourcesManager._m.LoadTree(null, null, true);
            PopupDialogs.MessageBox.TestErrorMessageText();

            List<Provider> l = new List<Provider>();
            TvSourcesManager._m.StartupInitSettingsAndUpdateProvidersIfNeed(l);
        }
        public static TvSourcesDialogState _m = new TvSourcesDialogState();
    }
}
