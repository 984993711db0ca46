/*
 * Builds the settings page for a DVB tuner device and starts channel scanning from it. The
 * constructor takes the provider from the init params and keeps its provider type in a static
 * field. For satellite tuners it adds a DiSEqC switch selector whose change event re-reads the
 * page and rebuilds the LNB group. UpdateLnbPropertiesLinearLayout fills that group either with
 * the shared LnbPropertiesHelper editors or with one button per switch port. Scan and OK both copy
 * the UI values into the provider tree through the helper, then register the provider type and
 * save the tree before scanning or reporting to the stored callback.
 */
using System;
using System.Collections.Generic;
using System.Text;

using UIC.LeftMenuPages;
using UIC.UIElemetModels;
using UIC.UIElemetModels.ComboBox;
using UIC.UIManager;

using BaseTypes;
using Providers;
using Providers.Satellite;
using Tools;
using CPC.UI;

using ProvidersEngine;

namespace UIC.TVSources
{
	public class DvbTunerProperties : LeftMenuPageModelContext
	{
		//--------------
		static private DvbTunerProviderType _ProviderType = null;//должно быть статик что бы создалось раньше чем сработает  SetParameters при авто сканировании
		//--------------

		private static DialogResultAction _ResultAction = null;

		/// <summary>
		/// Set only when the init params carry a DvbTunerProvider; it is handed to ProvidersManager
		/// before a scan and on OK.
		/// </summary>
		private DvbTunerProvider _Provider = null;


		/// <summary>
		/// Port buttons are added here each time the layout shows switch ports.
		/// </summary>
		private List<UIC.UIElemetModels.TvSourceItem> _TvSourceItemButto = new List<UIC.UIElemetModels.TvSourceItem>();
		private LnbPropertiesHelper _LnbPropertiesHelper = new LnbPropertiesHelper();
		private MyGroupModel _LnbLayout;
		/// <summary>
		/// Created only for satellite tuners, and before the first layout build, because
		/// UpdateLnbPropertiesLinearLayout reads its Current value in the satellite case.
		/// </summary>
		private DiseqDeviceType _DiseqDeviceType;
		private ButtonModel _OptionsButton;
		public DvbTunerProperties(
				object parentView,
				MyBundle state, UIElemetModelsViewCreator cr, MenuPanelInitParams imps)
			: base(state, cr)
		{
			DvbTunerProvider prov = imps == null ? null : imps.Provider as DvbTunerProvider;
			if (prov != null)
			{
				_Provider = prov;
				_ProviderType = prov.GetProviderType() as DvbTunerProviderType;
			}

			// The tuner type decides the layout: only satellite tuners get the switch selector.
			DeviceIDWT dwt = _ProviderType.GetDeviceIDWT();
			switch (dwt.m_TunerType)
			{
				case ETunerTypes.Satellite:
					_DiseqDeviceType = new DiseqDeviceType(this, _ProviderType, 0);
					_DiseqDeviceType.OnChangeEvent += OnDieseqDeviceChange;
					break;
			};
			_LnbLayout = new MyGroupModel(this);
			UpdateLnbPropertiesLinearLayout();
			// A divider is added only when the root group already holds items, such as the
			// satellite switch selector.
			if (Creater.RootGroup.GetChildCount() > 0) Creater.CreateDivLiveView(Creater.RootGroup);

			UIC.Engines.ProgEngine.EnginePlatformApi epapi = UicApi.Owner.GetAdcEngines().GetEnginePlatformApi();
			// The extra-options button appears only when the engine platform can show a device
			// dialog, so ModuleDialog_Click runs only after this check has found a platform API.
			if (epapi != null && epapi.EnAPI_Devices_ShowDialogIsPossible())
			{
				_OptionsButton = new ButtonModel(this, Creater.RootGroup, CPC.Loc.GetString("Addition options"), "", ModuleDialog_Click);
				Creater.CreateVerticalDivForButtonsView(Creater.RootGroup);
			}
			new OptionsDisableTvSourceButton2(this, _ProviderType.DeviceInfo, _ResultAction);
		}
		public override string GetCaption()
		{
			return _ProviderType.GetCaption();
		}
		public override string GetCustomButtomCaptionOrNull()
		{
			return CPC.Loc.GetString("Button_Scan");
		}
		private void ModuleDialog_Click(object sender, EventArgs e)
		{
			UIC.Engines.ProgEngine.EnginePlatformApi epapi = UicApi.Owner.GetAdcEngines().GetEnginePlatformApi();
			epapi.EnAPI_Devices_ShowDialog(_ProviderType.GetDeviceID());
		}
		private void UpdateLnbPropertiesLinearLayout()
		{
			
			// Clearing first lets repeated calls after a switch change replace the editors instead
			// of stacking them.
			_LnbLayout.RemoveAll();
			DeviceIDWT dwt = _ProviderType.GetDeviceIDWT();
			ETunerTypes tt = dwt.m_TunerType;
			switch (tt)
			{
				case ETunerTypes.Satellite:
					// With an EN50494 switch the port-0 converter is edited directly through the
					// helper; any other switch type shows buttons for the switch ports instead.
					if (_DiseqDeviceType.Current == EDiseqTypes.EN50494)
					{
						_LnbPropertiesHelper.Init(this, _LnbLayout.GetGroup(), tt, _ProviderType, 0, _ProviderType);
					}
					else
					{
						// Reset drops the helper's position combo box, so its GetParametersFromUI
						// skips the LNB fields and only refreshes provider parameters.
						_LnbPropertiesHelper.Reset(_ProviderType);
						Providers.TvSourceItem Lnb = _ProviderType.GetPort(0);
						// Without a switch the converter is the tuner's own port: its button is the
						// tuner's (the converter's ports are satellite positions, not converters).
						if (Lnb is Providers.Satellite.Objects.Lnb) Lnb = _ProviderType;
						if (Lnb != null)
						{
							Creater.CreateDivLiveView(_LnbLayout.GetGroup());
							// One button per port: a four-port switch gives portIndex 0 to 3 and
							// four TvSourceItem buttons.
							for (Int32 portsCount = Lnb.GetPortCount(), portIndex = 0; portIndex < portsCount; portIndex++)
							{
								_TvSourceItemButto.Add(new UIC.UIElemetModels.TvSourceItem(this, _LnbLayout.GetGroup(), Lnb, portIndex));
							}
						}
					}
					break;
				default:
					// Terrestrial, cable and ATSC tuners get the helper's transponder list
					// selector instead.
					_LnbPropertiesHelper.Init(this, _LnbLayout.GetGroup(), tt, _ProviderType, 0, _ProviderType);
					break;
			}
		}
		/// <summary>
		/// Order matters: values are read from the old editors before the rebuild removes them,
		/// then the page owner is told its visible contents changed.
		/// </summary>
		private void OnDieseqDeviceChange(object obj, EventArgs ev)
		{
			GetParametersFromUI();
			UpdateLnbPropertiesLinearLayout();
			Creater.LeftMenuPageOwnerApi.ILeftMenuPageOwnerApi_UpdateAfterVisibleChange();
		}
		private void GetParametersFromUI()
		{
			_LnbPropertiesHelper.GetParametersFromUI();
		}
		public override bool DoCustomButton()
		{
			GetParametersFromUI();
			// Registers the provider type and saves the tree first, so the engine providers listed
			// next reflect the edited settings.
			ProvidersManager.AddNewProviderTypeBeforeAction(_Provider, false);
			TvSourcesManager._m.SaveTree(null, null);
			List<Provider> allProviders = _ProviderType.GetProviders(EGetProvidersType.Engines);
			if (allProviders.Count > 0)
			{
				// With several engine providers the user picks one from a list and the scan starts
				// in the callback, so this method returns true without waiting for the choice.
				if (allProviders.Count > 1)
				{
					List<string> items = new List<string>();
					foreach (Provider pr in allProviders)
					{
						items.Add(pr.GetCaption());
					}

					UicApi.Owner.ShowCustomListDlg(items, -1, CPC.Loc.GetString("Button_Scan"),
					delegate(Int32 index)
					{
						UicApi.Owner.GetOSDepended().SetWaitingMouseCursor(true);
						SatIpProperties.StartScannerDialog((DvbTunerProvider)allProviders[index]);
						UicApi.Owner.GetOSDepended().SetWaitingMouseCursor(false);
					}, false);
				}
				else
				{
					UicApi.Owner.GetOSDepended().SetWaitingMouseCursor(true);
					bool resSetTP = SatIpProperties.StartScannerDialog((DvbTunerProvider)allProviders[0]);
					UicApi.Owner.GetOSDepended().SetWaitingMouseCursor(false);
					// Only a failed scanner start returns false; with no engine providers the
					// method still returns true.
					if (resSetTP == false) return false;
				}
			}
			return true;
		}
		public override LeftMenuPageModelContext.EResult DoSelfOK(bool isHardwareKey)
		{
			GetParametersFromUI();
			ProvidersManager.AddNewProviderTypeBeforeAction(_Provider, false);
			TvSourcesManager._m.SaveTree(null, null);
			// Clearing the callback after it fires keeps a later cancel from reporting a second
			// result.
			if(_ResultAction!=null)_ResultAction.Action(true);
			_ResultAction = null;
			return LeftMenuPageModelContext.EResult.Normal;
		}
		public override bool OnCancel()
		{
			if (_ResultAction != null) _ResultAction.Action(false);
			_ResultAction = null;
			return false;
		}
		public override void BeforeDestory()
		{

		}
	}
}
