/*
 * Shows the Internet TV source page. It lists one ItvProvider entry per Internet TV provider of
 * the current provider type, a button to the global guide links page and a button for disabling
 * the source. The provider and result callback live in static fields that are set only when the
 * init params carry a provider. The callback fires at most once, on apply or cancel.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;

using UIC.LeftMenuPages;
using UIC.UIElemetModels;
using UIC.UIElemetModels.CheckBox;
using UIC.UIManager;

using Providers;
using CPC.UI;
using Tools;
using ProvidersEngine;

namespace UIC.TVSources
{
	public class InternetTVProperties : LeftMenuPageModelContext
	{
		//--------------
		static private Provider _Provider = null;//должно быть статик что бы создалось раньше чем сработает  SetParameters при авто сканировании
		//--------------
		static private DialogResultAction _ResultAction = null;

		private List<ItvProvider> _ItvChannels;
		private ButtonModel _GuideButton;

		/// <summary>
		/// Casts the stored provider's type, so it is valid only while _Provider belongs to an
		/// Internet TV provider type.
		/// </summary>
		private InternetTVProviderType InternetTVProviderType
		{
			get
			{
				return (InternetTVProviderType)_Provider.GetProviderType();
			}
		}

		public InternetTVProperties(
				object parentView,
				MyBundle state, UIElemetModelsViewCreator cr, MenuPanelInitParams imps)
			: base(state, cr)
		{
			if (imps.Provider != null)
			{
				_Provider = imps.Provider;
				_ResultAction = imps.ResultAction;
			}

			_ItvChannels = new List<ItvProvider>();
			// Takes the UI-filtered non-engine providers of the same type; only Internet TV
			// providers among them get an entry.
			List<Provider> tuners = _Provider.GetProviderType().GetProviders(EGetProvidersType.FromUiFilteredNotEngines);
			foreach (Provider tuner in tuners)
			{
				if (tuner is InternetTVProvider)
				{
					_ItvChannels.Add(new ItvProvider(this, (InternetTVProvider)tuner));
				}
			}
			Creater.CreateDivLiveView(Creater.RootGroup);
			_GuideButton = new ButtonModel(this, Creater.RootGroup, CPC.Loc.GetString("Global Guide links"), "", GlobalLinks);
			Creater.CreateVerticalDivForButtonsView(Creater.RootGroup);
			new OptionsDisableTvSourceButton2(this,
				_Provider == null ? null : _Provider.GetProviderType().DeviceInfo,//потому что картинка берется из провайдера тайпа из дев инфо, DeviceInfo в провайдерах лишняя инфа
				_ResultAction);
		}
		public override string GetCaption()
		{
			return _Provider.GetCaption();
		}
		private void GlobalLinks(object sender, EventArgs ev)
		{
			// Opens the guide links page with the first filtered provider, or with none if the
			// list is empty; that page uses it to find the provider type for channel relations.
			UIC.UIManager.MainUIManager._m.IUIMainApi_SwitchMode(ELeftPanelMode.GlobalGuideLinks,
				EVideoPanelMode.NoneExt,
				new CPC.UI.MenuPanelInitParams(InternetTVProviderType.GetProviders(EGetProvidersType.FromUiFiltered).FirstOrDefault()));
		}
		public override bool ApplyOptions()
		{
			// Runs the base apply before reporting success to the callback.
			base.ApplyOptions();
			if (_ResultAction != null) _ResultAction.Action(true);
			_ResultAction = null;
			return true;
		}
		public override bool OnCancel()
		{
			if (_ResultAction != null) _ResultAction.Action(false);
			_ResultAction = null;
			return false;
		}
	}
}
