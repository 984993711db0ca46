/*
 * Provides the LNB settings page and the LnbPropertiesHelper that builds and reads LNB or
 * transponder editors for this page and the tuner page. LnbProperties takes the Lnb from the init
 * params and lets the helper edit it at its slot under its parent; on scan or OK the helper copies
 * the editors back. After Init, the helper creates satellite, terrestrial/ATSC or cable editors by
 * tuner type. Its GetParametersFromUI writes values to the Lnb or the providers, then refreshes
 * every filtered provider from the tree. LOF values are stored in the Lnb at 1000 times the number
 * shown.
 */
using System;
using System.Collections.Generic;
using System.Text;

using UIC.UIElemetModels;
using UIC.UIElemetModels.ComboBox;
using UIC.LeftMenuPages;

using Providers;
using BaseTypes;
using Providers.Satellite;
using Providers.Satellite.Objects;
using CPC.UI;

using ProvidersEngine;


namespace UIC.TVSources
{
	public class LnbProperties : LeftMenuPageModelContext
	{
		//--------------
		private static DialogResultAction _ResultAction = null;
		private static Lnb _Lnb = null;
		//--------------
		private LnbPropertiesHelper _LnbPropertiesHelper = new LnbPropertiesHelper();
		public LnbProperties(
				object parentView,
				MyBundle state, UIElemetModelsViewCreator cr, MenuPanelInitParams imps)
			: base(state, cr)
		{
			_Lnb = imps == null ? null : imps.TvSourceItem as Lnb;
			_ResultAction = imps == null ? null : imps.ResultAction;
			if(_Lnb != null)
			{
				List<Provider> l = new List<Provider>();
				_Lnb.GetProviders(l, EGetProvidersType.FromUiFiltered);//ищем один провайдер
			}
			Providers.TvSourceItem Lnbsrc = _Lnb.GetParent();
			// The helper edits the converter in place at the slot its parent reports for it, with
			// the converter's tuner as provider type.
			_LnbPropertiesHelper.Init(this, Creater.RootGroup, ETunerTypes.Satellite, Lnbsrc, Lnbsrc.FindObject(_Lnb), (DvbTunerProviderType)_Lnb.GetTuner());
		}
		
		public override string GetCaption()
		{
			return CPC.Loc.GetString("LnbProperties");
		}
		public override string GetCustomButtomCaptionOrNull()
		{
			return CPC.Loc.GetString("Button_Scan");
		}
		private void GetParametersFromUI()
		{
			_LnbPropertiesHelper.GetParametersFromUI();
		}
		public override bool DoCustomButton()
		{
			GetParametersFromUI();
			List<Provider> Providers = new List<Provider>();
			// Scans with the first filtered provider under this converter; with none, no scan
			// starts and true is returned.
			_Lnb.GetProviders(Providers, EGetProvidersType.FromUiFiltered);//ищем один провайдер
			if (Providers.Count > 0)
			{
				UicApi.Owner.GetOSDepended().SetWaitingMouseCursor(true);
				bool resSetTP = SatIpProperties.StartScannerDialog((DvbTunerProvider)Providers[0]);
				if (resSetTP == false)
				{
					UicApi.Owner.GetOSDepended().SetWaitingMouseCursor(false);
					return false;
				}
				UicApi.Owner.GetOSDepended().SetWaitingMouseCursor(false);
			}
			return true;
		}

		public override LeftMenuPageModelContext.EResult DoSelfOK(bool isHardwareKey)
		{
			// Copies the editors into the Lnb and providers before reporting success.
			GetParametersFromUI();
			if (_ResultAction != null) _ResultAction.Action(true);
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

	/// <summary>
	/// Builds the position or transponder editors and the LNB editors inside a given group and
	/// later writes them back. Init must run before GetParametersFromUI. After Reset, a later read
	/// only refreshes the providers.
	/// </summary>
	class LnbPropertiesHelper
	{
		private ETunerTypes _TunerType;//SourceType
		private DVBPosition _PositionComboBox;
		private LnbType _LnbType;
		private TextBoxModel _Lof1;
		private TextBoxModel _LofSwitch;
		private TextBoxModel _Lof2;
		private DvbTunerProviderType _ProviderType;
		private Providers.TvSourceItem _ParentTvSourceItem;
		/// <summary>
		/// Slot of the parent that holds the edited converter.
		/// </summary>
		private Int32 _PortIndex;

		private Lnb _Lnb = null;
		private List<Int32> _LnbSatPositions = new List<Int32>();

		internal void Init(
			LeftMenuPageModelContext context, IGroup group,
			ETunerTypes tunerType,
			Providers.TvSourceItem ParentTvSourceItem, Int32 portIndex
			, DvbTunerProviderType pt
			)
		{
			_TunerType = tunerType;
			_ParentTvSourceItem = ParentTvSourceItem;
			_PortIndex = portIndex;
			_ProviderType = pt;
			switch (_TunerType)
			{
				case ETunerTypes.Satellite:
					// Reuses the converter already on the port; otherwise creates one and places
					// it on port 0.
					if (_ParentTvSourceItem.GetPort(_PortIndex) != null && _ParentTvSourceItem.GetPort(_PortIndex) is Lnb)
					{
						_Lnb = (Lnb)_ParentTvSourceItem.GetPort(_PortIndex);
					}
					else
					{
						_Lnb = new Lnb(_ParentTvSourceItem);
						_ParentTvSourceItem.SetPort(0, _Lnb);
					}
					_LnbSatPositions = _Lnb.GetLnbPositionsList();
					// The position combo starts at the converter's first satellite position, or at
					// 0 if it has none.
					CTransponderListID tpl0 = new CTransponderListID(_TunerType, _LnbSatPositions.Count > 0 ? _LnbSatPositions[0] : 0);
					_PositionComboBox = new Satelitte(context, tpl0, 0, group);
					context.Creater.CreateDivLiveView(group);
					_LnbType = new LnbType(context, _Lnb, group);
					// Shown values are the stored ones divided by 1000 with integer division, so
					// 9750000 shows as 9750.
					_Lof1 = new TextBoxModel(context, group, CPC.Loc.GetString("LNB_LOF1"), (_Lnb.m_LOF1 / 1000).ToString(), "Lnb_Lof1");
					_LofSwitch = new TextBoxModel(context, group, CPC.Loc.GetString("LNB_Switch"), (_Lnb.m_Switch / 1000).ToString(), "Lnb_Switch");
					_Lof2 = new TextBoxModel(context, group, CPC.Loc.GetString("LNB_LOF2"), (_Lnb.m_LOF2 / 1000).ToString(), "Lnb_Lof2");
					_LnbType.SetLofTexts(_Lof1, _LofSwitch, _Lof2);
					break;
				case ETunerTypes.Terristial:
				case ETunerTypes.Terristial2:
				case ETunerTypes.ATSC:
					CTransponderListID tpl4 = _ProviderType.GetSingleProviderTransponderID();
					// Without a single-provider transponder list an empty terrestrial list ID is
					// used; cable does the same below.
					if(tpl4==null)tpl4=new CTransponderListID(ETunerTypes.Terristial, "");
					_PositionComboBox = new Terristeral(context, tpl4, group);
					break;
				case ETunerTypes.Cable:
					CTransponderListID tpl5 = _ProviderType.GetSingleProviderTransponderID();
					if(tpl5==null)tpl5=new CTransponderListID(ETunerTypes.Cable, "");
					_PositionComboBox = new Cable(context, tpl5, group);
					break;
			}
		}
		internal void Reset(
							DvbTunerProviderType pt)
		{
			_ProviderType = pt;
			_PositionComboBox = null;
		}
		internal void GetParametersFromUI()
		{
			// Null after Reset or for tuner types Init does not handle, so only the provider
			// refresh below runs then.
			if (_PositionComboBox != null)
			{
				if (_TunerType == ETunerTypes.Satellite)
				{
					_LnbType.OnOK();
					// Text is parsed with SafeToInt and scaled back by 1000, so 10600 is stored as
					// 10600000.
					_Lnb.m_LOF1 = Tools.MyStrings.SafeToInt(_Lof1.GetValueFromUI()) * 1000;
					_Lnb.m_Switch = Tools.MyStrings.SafeToInt(_LofSwitch.GetValueFromUI()) * 1000;
					_Lnb.m_LOF2 = Tools.MyStrings.SafeToInt(_Lof2.GetValueFromUI()) * 1000;
					// Makes the chosen satellite the converter's first position within its
					// position list.
					_Lnb.SetFirstPosition(_LnbSatPositions, this._PositionComboBox.GetCurrentID().SatPosition);
				}
				else
				{
					// Non-satellite tuners apply the chosen transponder list to every filtered
					// provider of the type.
					List<Provider> Providers = _ProviderType.GetProviders(EGetProvidersType.FromUiFiltered);
					foreach (Provider pr in Providers)
					{
						((DvbTunerProvider)pr).SetTransponderID(this._PositionComboBox.GetCurrentID());
					}
				}
			}
			// Runs in every case, including after Reset, so the providers pick up the tree
			// changes.
			List<Provider> allProviders = _ProviderType.GetProviders(EGetProvidersType.FromUiFiltered);
			foreach (Provider p in allProviders)
			{
				((DvbTunerProvider)p).UpdateProviderParamsFromTree();
			}
		}
	}
}
