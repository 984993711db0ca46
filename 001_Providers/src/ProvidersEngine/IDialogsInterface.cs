/*
 * Declares the dialogs the providers engine can ask the host UI to open: options for the various
 * provider kinds, device and satellite equipment settings, the scanner report and the channel-list
 * properties. Only the scanner report and the list properties return their outcome as a bool.
 * Every other dialog returns nothing and reports only through a DialogResultAction.
 */
using System.Collections.Generic;
using BaseTypes;
using Providers;

namespace ProvidersEngine
{
    /// <summary>
    /// Dialogs the providers engine asks the UI to open (implemented by CPC.PEWrapper
    /// .MyDialogsInterface). The result goes to resultAction, which may be null.
    /// </summary>
    public interface IDialogsInterface
    {
        /// <summary>
        /// Gets two channel lists, the new one and the old one; the bool is the dialog's only
        /// result.
        /// </summary>
        bool ScannerReportDlg(MyDialogOwner parent, List<Channel> new_channel_list, List<Channel> old_channel_list);
        bool ChannelListPropertiesDlg(MyDialogOwner parent, ChList.ChannelTree tree, bool new_form);
        /// <summary>
        /// Besides the provider it takes a base DeviceID.
        /// </summary>
        void InternetTVOptionsDlg(MyDialogOwner owner, Provider prov, DeviceID baseDeviceID, DialogResultAction resultAction);
        void IptvOptionsDlg(MyDialogOwner owner, CustomListProvider prov, DialogResultAction resultAction);
        void IptvBlindSearchOptionsDlg(MyDialogOwner owner, BlindSearchIPTVProvider prov, DialogResultAction action);
        /// <summary>
        /// The only dialog here with neither an owner nor a result callback; it gets just the
        /// provider.
        /// </summary>
        void IptvBlindSearchScanDlg(BlindSearchIPTVProvider prov);
        /// <summary>
        /// Takes an error text, err, besides the provider.
        /// </summary>
        void CydanorOptionsTvDlg(MyDialogOwner owner, Providers.OTTBase.OTTBaseProviderType prov, string err, DialogResultAction resultAction);
        void TricolorOptionsDlg(MyDialogOwner owner, TricolorTVProvider prov, DialogResultAction resultAction);
        void SatIpOptionsDlg(MyDialogOwner owner, SatIpProviderType prov, DialogResultAction action);
        void ProgMediaClientOptionsDlg(MyDialogOwner owner, ProgMediaClientProvider prov, DialogResultAction resultAction);
        /// <summary>
        /// Works on a DeviceID rather than on a provider.
        /// </summary>
        void BDADeviceOptionsDlg(MyDialogOwner owner, DeviceID devID, DialogResultAction resultAction);
        void CableTranspondersListDlg(MyDialogOwner owner, DvbTunerProvider prv, DialogResultAction resultAction);
        /// <summary>
        /// The satellite equipment dialogs each get one object: an Lnb, a Positioner or a Switch.
        /// </summary>
        void LnbSettingDlg(MyDialogOwner owner, Providers.Satellite.Objects.Lnb lnb, DialogResultAction resultAction);
        void DiseqPositionerDlg(MyDialogOwner owner, Providers.Satellite.Objects.Positioner obj, DialogResultAction resultAction);
        void SwitchSettingsDlg(MyDialogOwner owner, Providers.Satellite.Objects.Switch sw, DialogResultAction resultAction);
    }
}
