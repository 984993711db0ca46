/*
 * Lists what the providers engine needs from the host application: localized strings, beeps and
 * message boxes, the non-network devices, and control of the current channel. It also covers
 * scanning, text encoding detection, proxy settings, record folders and extra meta providers.
 */
using System.Collections.Generic;
using System.Text;
using BaseEngine.DeviceInfo;
using BaseTypes;
using Providers;

namespace ProvidersEngine
{
    /// <summary>
    /// Services of the host application the providers engine calls back (implemented by
    /// CPC.PEWrapper.AndroidBackApiImplementation).
    /// </summary>
    public interface IProviderEngineBackApi
    {
        /// <summary>
        /// Localized text for an EStrings value.
        /// </summary>
        string GetLocString(EStrings v);
        /// <summary>
        /// Two-letter code of the UI language, e.g. "en".
        /// </summary>
        string Get2CharsIDOfLocalization();
        void ErrorBeep();
        void ActionList_ClipDownloadDialog(string url);
        void StartNotNetworkDevices(List<DevDllNameID> list);
        List<DeviceInfo> GetNotNetworkDeviceList(bool onlyStarted);
        Channel GetCurrentChannel();
        void StopCurrentChannel();
        void RefreshCurrentChannel();
        void DoScanProviders(List<Provider> providers);
        bool ShowScanAfterUpdateDialog(string text);
        void ShowErrorMessageBox(string text);
        void ShowOptionsAfterErro(EOptionsPages page);
        void AsyncShowProviderLoginErrorMessageBox(Provider prov);
        /// <summary>
        /// There are two ways to find an encoding: from a file by its name, or from a byte block,
        /// where a default encoding is passed as well.
        /// </summary>
        Encoding Win_GetTextFileEncoding(string fname);
        Encoding Win_GetBytesArrayEncoding(byte[] block, Encoding defEncoding);
        BaseEngine.ProxyParams GetProxyParams(bool forInternet);
        List<string> GetRecordDirectores();
        NoPCL.PclFolder GetRecordDirectoryAndAsk();
        void AddCustomMetaProviders(List<Providers.Devices.NetProviders.MetaProvider> list);
        /// <summary>
        /// Takes the list as a parameter and returns nothing, so any result can only come back
        /// through forceEnabledList.
        /// </summary>
        void GetForcedDevices(List<DeviceIDWT> forceEnabledList);
    }
}
