/*
 * Answers the providers engine's dialog requests by switching the main UI's left panel to a
 * properties mode chosen for the provider type. The provider and the engine's result callback
 * travel to that panel inside MenuPanelInitParams, so the panel, not this code, answers the
 * callback. Requests that have no panel here call resultAction.Action(false) right away, and the
 * two methods that return bool report false. DialogOwner only wraps an arbitrary owner object as
 * the engine's owner type.
 */
using System.Collections.Generic;
using BaseTypes;
using Providers;
using Providers.OTTBase;
using ProvidersEngine;

namespace CPC.PEWrapper {

	/// <summary>
	/// Keeps the passed object in a private field; no member shown reads it.
	/// </summary>
	public class DialogOwner : ProvidersEngine.MyDialogOwner {
		object Owner;
		public DialogOwner(object w) {
			Owner = w;
		}
	}

	public class MyDialogsInterface : ProvidersEngine.IDialogsInterface {

		/// <summary>
		/// Shows nothing and reports false.
		/// </summary>
		public bool ScannerReportDlg(ProvidersEngine.MyDialogOwner parent, List<Channel> new_channel_list, List<Channel> old_channel_list) {
			return false;
		}
		public bool ChannelListPropertiesDlg(ProvidersEngine.MyDialogOwner parent, ChList.ChannelTree tree, bool new_form) {
			return false;
		}
		/// <summary>
		/// A null prov answers the callback with false immediately; otherwise the InternetTV
		/// properties panel gets the callback.
		/// </summary>
		public void InternetTVOptionsDlg(ProvidersEngine.MyDialogOwner owner, Provider prov, DeviceID baseDeviceID, ProvidersEngine.DialogResultAction resultAction) {
			if (prov != null) {
				CPC.UI.MenuPanelInitParams p = new CPC.UI.MenuPanelInitParams(prov, resultAction);
				CpcApi.UICOwner.GetMainActivityApi().IUIMainApi_SwitchMode(CPC.UI.ELeftPanelMode.InternetTVProperties, CPC.UI.EVideoPanelMode.NoneExt, p);
			} else {
				resultAction.Action(false);
			}
		}
		/// <summary>
		/// The panel mode follows prov's runtime type, checked in this order. Because "is" also
		/// matches derived types, the first matching check wins. A null prov, or any other type,
		/// opens the generic IPTV properties panel, and null is still passed along.
		/// </summary>
		public void IptvOptionsDlg(MyDialogOwner owner2, CustomListProvider prov, ProvidersEngine.DialogResultAction resultAction) {
			CPC.UI.ELeftPanelMode mode = CPC.UI.ELeftPanelMode.IPTV_Properties;
			if (prov != null) {
				if (prov is GenUrlIptvProvider) {
					mode = CPC.UI.ELeftPanelMode.IPTV_GenUrl;
				} else if (prov is PelroFenProvider) {
					mode = CPC.UI.ELeftPanelMode.IPTV_PelroFen;
				} else if (prov is DvbOverIPProvider) {
					mode = CPC.UI.ELeftPanelMode.DVB_OverIP;
				} else if (prov is TemplateM3uListProvider) {
					mode = CPC.UI.ELeftPanelMode.M3U_Template;
				}
			}
			CpcApi.UICOwner.GetMainActivityApi().IUIMainApi_SwitchMode(mode, CPC.UI.EVideoPanelMode.NoneExt, new CPC.UI.MenuPanelInitParams(prov, resultAction));
		}
		public void IptvBlindSearchOptionsDlg(MyDialogOwner owner, BlindSearchIPTVProvider prov, ProvidersEngine.DialogResultAction action) {
			CpcApi.UICOwner.GetMainActivityApi().IUIMainApi_SwitchMode(CPC.UI.ELeftPanelMode.BlindSearchParams, CPC.UI.EVideoPanelMode.NoneExt, new CPC.UI.MenuPanelInitParams(prov, action));
		}
		public void IptvBlindSearchScanDlg(BlindSearchIPTVProvider prov) {
			CpcApi.UICOwner.IptvBlindSearchScanDlg(prov);
		}
		public void SatIpOptionsDlg(ProvidersEngine.MyDialogOwner owner, SatIpProviderType prov, ProvidersEngine.DialogResultAction action) {
			// Uses the first provider returned for Only_One, so prov must be non-null and its list
			// must not be empty; otherwise indexing with [0] throws.
			CPC.UI.MenuPanelInitParams o = new CPC.UI.MenuPanelInitParams(prov.GetProviders(EGetProvidersType.Only_One)[0], action);
			CpcApi.UICOwner.GetMainActivityApi().IUIMainApi_SwitchMode(CPC.UI.ELeftPanelMode.Sat2IpProperties, CPC.UI.EVideoPanelMode.NoneExt, o);
		}
		public void ProgMediaClientOptionsDlg(MyDialogOwner owner, ProgMediaClientProvider prov, ProvidersEngine.DialogResultAction resultAction) {
			CpcApi.UICOwner.GetMainActivityApi().IUIMainApi_SwitchMode(CPC.UI.ELeftPanelMode.ProgMediaClientProperties, CPC.UI.EVideoPanelMode.NoneExt, new CPC.UI.MenuPanelInitParams(prov, resultAction));
		}
		public void CydanorOptionsTvDlg(ProvidersEngine.MyDialogOwner owner, OTTBaseProviderType prov, string err, ProvidersEngine.DialogResultAction resultAction) {
			// A null prov passes a null TV provider into the init params.
			CPC.UI.MenuPanelInitParams pi = new CPC.UI.MenuPanelInitParams(prov != null ? prov.GetTvProvider() : null, resultAction);
			// Any error text is shown by the panel that opens.
			pi.ErrorText = err;


			// The Xtream custom panel opens only for an XtreamCodesProviderType and only when the
			// CustomTVSources customization flag is on; every other case opens the OTT properties
			// panel.
			if (prov != null && prov is XtreamCodesProviderType && CPC.Customization.Manager.Current.GetDefault_BoolValue(CPC.Customization.BaseCustom.EBool.CustomTVSources)) {
				CpcApi.UICOwner.GetMainActivityApi().IUIMainApi_SwitchMode(CPC.UI.ELeftPanelMode.XtreamCustom, CPC.UI.EVideoPanelMode.NoneExt, pi);
			} else {
				CpcApi.UICOwner.GetMainActivityApi().IUIMainApi_SwitchMode(CPC.UI.ELeftPanelMode.OTTProperties, CPC.UI.EVideoPanelMode.NoneExt, pi);
			}
		}
		public void TricolorOptionsDlg(MyDialogOwner owner, TricolorTVProvider prov, ProvidersEngine.DialogResultAction resultAction) {
			CpcApi.UICOwner.GetMainActivityApi().IUIMainApi_SwitchMode(CPC.UI.ELeftPanelMode.TricolorReceiverProperties, CPC.UI.EVideoPanelMode.NoneExt, new CPC.UI.MenuPanelInitParams(prov, resultAction));
		}
		public void BDADeviceOptionsDlg(ProvidersEngine.MyDialogOwner owner, BaseTypes.DeviceID devID, ProvidersEngine.DialogResultAction resultAction) {
			// With no provider registered for the device, the callback gets false and no panel
			// opens.
			Provider prov = ProvidersManager._m.FindProviderForDeviceID(devID);
			if (prov == null) {
				resultAction.Action(false);
			} else {
				CPC.UI.MenuPanelInitParams o = new CPC.UI.MenuPanelInitParams(prov, resultAction);
				CpcApi.UICOwner.GetMainActivityApi().IUIMainApi_SwitchMode(CPC.UI.ELeftPanelMode.DVBTunerProperties, CPC.UI.EVideoPanelMode.NoneExt, o);
			}
		}
		/// <summary>
		/// This and the three settings dialogs below open nothing and report false at once.
		/// </summary>
		public void CableTranspondersListDlg(ProvidersEngine.MyDialogOwner owner, DvbTunerProvider prv, ProvidersEngine.DialogResultAction resultAction) {
			resultAction.Action(false);
		}
		public void LnbSettingDlg(MyDialogOwner owner, Providers.Satellite.Objects.Lnb lnb, DialogResultAction resultAction) {
			resultAction.Action(false);
		}
		public void DiseqPositionerDlg(MyDialogOwner owner, Providers.Satellite.Objects.Positioner obj, DialogResultAction resultAction) {
			resultAction.Action(false);
		}
		public void SwitchSettingsDlg(MyDialogOwner owner, Providers.Satellite.Objects.Switch sw, DialogResultAction resultAction) {
			resultAction.Action(false);
		}
	}
}
