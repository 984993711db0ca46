using System.Collections.Generic;
using BaseTypes;

namespace ProgDvbCommon.Scanner
{
    /// <summary>
    /// The scanner page as the scanner processor drives it: the engine's scanner calls, and the
    /// UI updates as transponders are scanned.
    /// </summary>
    public interface IScannerProcessorOwner
    {
        void IScannerProcessorOwner_ShowSimpleDeviceListForm();
        void IScannerProcessorOwner_CreateEnvironment(Providers.Provider prov);
        void IScannerProcessorOwner_UpdateTranspondersCount(int count);
        void IScannerProcessorOwner_UpdateAfterSkipTransponder();
        void IScannerProcessorOwner_AfterFinish();
        void IScannerProcessorOwner_AfterScanTransponder();
        void IScannerProcessorOwner_ScanTransponder(TransponderInfo tr);
        void IScannerProcessorOwner_SetTransponder(TransponderInfo tr, BaseEngine.ProviderParams p);
        bool IScannerProcessorOwner_BlindScan(BaseEngine.BlindScannerStepParams tr);
        MisInfo IScannerProcessorOwner_GetMisInfo(DeviceID devID);
        List<DeliverySystemInfo> IScannerProcessorOwner_GetDeliverySystemInfoList();

        /// <summary>
        /// The channels the engine found on the transponder (all of them, or only the new ones)
        /// are added to list; locked tells whether the tuner had a signal. False on failure.
        /// </summary>
        bool IScannerProcessorOwner_GetChannelsAfterScan(List<Channel> list, bool bReceiveAllChannels, ref bool locked);
    }
}
