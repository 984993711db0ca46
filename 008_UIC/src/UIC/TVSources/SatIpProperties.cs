/*
 * Shows the settings page of a SAT>IP device with a host field, four satellite position selectors,
 * one cable and one terrestrial selector. Each selector is tied to a tuner of the static provider
 * type. On open it queues a file-index download when no transponder lists exist for the satellite
 * tuner type. Scan and OK copy the fields into the tuners and register the provider type. A scan
 * then opens channel searching for the chosen engine provider through StartScannerDialog, which
 * the DVB and LNB pages also call.
 */
using System;
using System.Collections.Generic;
using System.Text;

using UIC.LeftMenuPages;
using UIC.UIElemetModels;
using UIC.UIElemetModels.ComboBox;
using UIC.UIManager;

using Providers;
using BaseTypes;
using Providers.Satellite;
using Providers.Satellite.TranspondersBase;
using CPC.UI;

using ProvidersEngine;
using ExchangeHub;

namespace UIC.TVSources
{
	public class SatIpProperties:LeftMenuPageModelContext
	{
		//--------------
		private static SatIpProviderType _ProviderType=null;//должно быть статик что бы создалось раньше чем сработает  SetParameters при авто сканировании
		//--------------
		private static DialogResultAction _ResultAction=null;

		private TextBoxModel _IpTextBox;
		private List<Satelitte> _SatelitteComboBoxs;
		private Cable _CableComboBox;
		private Terristeral _TerristeralComboBox;

		public SatIpProperties(
				object parentView,
				MyBundle state, UIElemetModelsViewCreator cr, MenuPanelInitParams imps)
			: base(state, cr)
		{
			SatIpProvider prov = imps == null ? null : imps.Provider as SatIpProvider;
			if (prov != null)
			{
				_ProviderType = (SatIpProviderType)prov.GetProviderType();
			}
			//проверяю нет ли всех фалов, если нет - закачать
			List<ListInfo> l = MuxTablesManager._m.GetListByType(_ProviderType.SatTuners[0].GetTunerType());
			if(l == null || l.Count==0)
			{
				Boolean useThisName;
				FilesIndexTask task = new FilesIndexTask(Task.EForceMode.ForceFromServer, out useThisName, DateTime.MinValue, _ProviderType.SatTuners[0].GetPackIDForUpdateFilesFromMySite());
				// The task is queued only when the FilesIndexTask constructor reports useThisName
				// as false.
				if(useThisName == false)
				{
					List<Task> tlist = new List<Task>();
					tlist.Add(task);
					TaskManager._m.AddTasks(tlist);
				}
			}
			_IpTextBox = new TextBoxModel(this, Creater.RootGroup, CPC.Loc.GetString("Host"), _ProviderType.m_Host, "Options_IP");
			Creater.CreateDivLiveView(Creater.RootGroup);
			_SatelitteComboBoxs = new List<Satelitte>();
			// Exactly four satellite selectors, indexes 0 to 3, so SatTuners must hold at least
			// four tuners; each index is also passed to its selector.
			for (Int32 i = 0; i < 4; i++)
			{
				_SatelitteComboBoxs.Add(new Satelitte(this, _ProviderType.SatTuners[i].GetTranponderListID(), i, Creater.RootGroup));
			}
			_CableComboBox = new Cable(this, _ProviderType.CableTuner.GetTranponderListID(), Creater.RootGroup);
			_TerristeralComboBox = new Terristeral(this, _ProviderType.TerTuner.GetTranponderListID(), Creater.RootGroup);
			Creater.CreateVerticalDivForButtonsView(Creater.RootGroup);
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
		private void GetParametersFromUI()
		{
			_ProviderType.m_Host = _IpTextBox.GetValueFromUI();
			Int32 stInd = _ProviderType.m_Host.IndexOf("://");
			if (stInd >= 0) _ProviderType.m_Host = _ProviderType.m_Host.Substring(stInd + 3);

			// Tuner i gets the list chosen in selector i.
			for (Int32 i = 0; i < _SatelitteComboBoxs.Count; i++)
			{
				_ProviderType.SatTuners[i].SetTransponderID(_SatelitteComboBoxs[i].GetCurrentID());
			}
			_ProviderType.CableTuner.SetTransponderID(_CableComboBox.GetCurrentID());
			_ProviderType.TerTuner.SetTransponderID(_TerristeralComboBox.GetCurrentID());
		}
		public override bool DoCustomButton()
		{
			GetParametersFromUI();
			ProvidersManager.AddNewProviderTypeBeforeAction(_ProviderType.SatTuners[0], false);//потому что провайдеры в провайдер тайпе создаются в момент сохранения
			List<Provider> allProviders = _ProviderType.GetProviders(EGetProvidersType.Engines);
			if (allProviders.Count > 0)
			{
				if (allProviders.Count > 1)
				{
					List<string> items = new List<string>();
					foreach(Provider pr in allProviders)
					{
						// List entries are labeled by tuner type so the user can tell the
						// providers apart; other types get an empty label.
						switch (pr.GetTunerType())
						{
							case ETunerTypes.Satellite:
								items.Add(CPC.Loc.GetString("Satellite"));
								break;
							case ETunerTypes.Terristial:
								items.Add(CPC.Loc.GetString("Terristeral"));
								break;
							case ETunerTypes.Cable:
								items.Add(CPC.Loc.GetString("Cable"));
								break;
							default:
								items.Add("");
								break;
						}
					}
					UicApi.Owner.ShowCustomListDlg(items, -1, CPC.Loc.GetString("Button_Scan"),
						delegate(Int32 index)
						{
							// Runs after the user picks an entry; the result of starting the
							// scanner is not used here.
							StartScannerDialog((SatIpProvider)allProviders[index]);
						}, false);
				}
				else
				{
					Boolean resSetTP = StartScannerDialog((SatIpProvider)allProviders[0]);
					if (resSetTP == false) return false;
				}
			}
			return true;
		}
		/// <summary>
		/// Wraps the provider in init params and switches to channel searching. It returns false
		/// only for a null provider, so true means the mode switch was requested, not that a scan
		/// finished.
		/// </summary>
		public static Boolean StartScannerDialog(Provider prov)
		{
			MenuPanelInitParams imps = new MenuPanelInitParams();
			imps.Provider = prov;

			if (imps.Provider == null)
			{
				return false;
			}
			else
			{
				UIC.UIManager.MainUIManager._m.IUIMainApi_SwitchMode(ELeftPanelMode.ChannelSearching, EVideoPanelMode.NoneNone, imps);
				return true;
			}
		}
		public override LeftMenuPageModelContext.EResult DoSelfOK(bool isHardwareKey)
		{
			GetParametersFromUI();
			// Registers the provider type before reporting success, as is also done before a scan.
			ProvidersManager.AddNewProviderTypeBeforeAction(_ProviderType.SatTuners[0], false);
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
