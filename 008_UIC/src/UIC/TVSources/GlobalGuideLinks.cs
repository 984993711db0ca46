/*
 * Shows a page with three guide URL fields backed by the EPG link list in the task manager
 * settings. SetParameters rebuilds that list from the non-empty fields, records each URL in input
 * history and saves the settings. It runs before apply, before an update and before switching to
 * the channel-relations mode. The optional provider from the init params is used only to choose a
 * provider for the relations view. The result callback is stored statically and fired at most
 * once, on apply or cancel.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;

using UIC.UIElemetModels;
using UIC.LeftMenuPages;

using ExchangeHub;
using ProgDvbCommon;
using ProvidersEngine;
using Providers;
using CPC.UI;

namespace UIC.TVSources
{
	public class GlobalGuideLinks : LeftMenuPageModelContext
	{
		private UrlPanelModel _GuideUrl1;
		private UrlPanelModel _GuideUrl2;
		private UrlPanelModel _GuideUrl3;
		private ButtonModel _RelationButton;
		private StatusLineModel _StatusLine;
		private static DialogResultAction _ResultAction = null;
		/// <summary>
		/// Null unless the page was opened with a provider; RelationsButton_Click then passes no
		/// provider along.
		/// </summary>
		private ProviderType _ProviderTypeForRelation = null;

		public GlobalGuideLinks(
				object parentView,
				MyBundle state, UIElemetModelsViewCreator cr, MenuPanelInitParams imps)
			: base(state, cr)
		{
			if (imps != null)
			{
				_ResultAction = imps.ResultAction;
				if (imps.Provider != null)
				{
					_ProviderTypeForRelation = imps.Provider.GetProviderType();
				}
			}
			else
			{
				_ResultAction = null;
			}
			List<XmlTvSource> Links = TaskManager._m.Settings.m_EpgLinks;
			// Each field shows the stored link at its index or stays empty: with two stored links
			// the third field starts blank.
			_GuideUrl1 = new UrlPanelModel(this, Creater.RootGroup, CPC.Loc.GetString("GuideUrlLabel"), Links.Count > 0 ? Links[0].Url : "", "", "Options_Guide1", InputHistory._m.GetHistory(InputHistory.Aliases.GuideUrl));
			_GuideUrl2 = new UrlPanelModel(this, Creater.RootGroup, CPC.Loc.GetString("GuideUrlLabel"), Links.Count > 1 ? Links[1].Url : "", "", "Options_Guide2", InputHistory._m.GetHistory(InputHistory.Aliases.GuideUrl));
			_GuideUrl3 = new UrlPanelModel(this, Creater.RootGroup, CPC.Loc.GetString("GuideUrlLabel"), Links.Count > 2 ? Links[2].Url : "", "", "Options_Guide3", InputHistory._m.GetHistory(InputHistory.Aliases.GuideUrl));
			Creater.CreateDivLiveView(Creater.RootGroup);
			_RelationButton = new ButtonModel(this, Creater.RootGroup, CPC.Loc.GetString("Relations channels with guide channels"), CPC.Loc.GetString("Please wait updating process"), RelationsButton_Click);
			_RelationButton.SetToolTipVisible(false);
			_StatusLine = new StatusLineModel(this, Creater.RootGroup);
		}
		public override string GetCaption()
		{
			return CPC.Loc.GetString("Global Guide links");
		}
		public override string GetCustomButtomCaptionOrNull()
		{
			return CPC.Loc.GetString("Button_Update");
		}
		private void RelationsButton_Click(object sender, EventArgs e)
		{
			SetParameters();
			MenuPanelInitParams imps = new MenuPanelInitParams();
			// Takes the first filtered provider; an empty list leaves no provider.
			if (_ProviderTypeForRelation != null) imps.Provider = _ProviderTypeForRelation.GetProviders(EGetProvidersType.FromUiFiltered).FirstOrDefault();
			UIC.UIManager.MainUIManager._m.IUIMainApi_SwitchMode(ELeftPanelMode.ChannelsRelationsCommandMenu,
					EVideoPanelMode.ChannelsRelations, imps);
		}
		private void SetParameters()
		{
			UrlPanelModel[] ups = {_GuideUrl1, _GuideUrl2, _GuideUrl3};
			List<XmlTvSource> Links = new List<XmlTvSource>();
			foreach(UrlPanelModel upm in ups)
			{
				String v = upm.GetValueFromUI();
				if (!String.IsNullOrEmpty(v))
				{
					XmlTvSource src = new XmlTvSource();
					// The alias is the URL's file name without extension, so a URL ending in
					// guide.xml gets the alias guide.
					src.Alias = System.IO.Path.GetFileNameWithoutExtension(v);
					src.Url = v;
					InputHistory._m.AddHistory(InputHistory.Aliases.GuideUrl, v);
					Links.Add(src);
				}
			}
			// The whole list is replaced, so cleared fields drop their links and gaps close up: a
			// URL typed only in the third field becomes the first link.
			TaskManager._m.Settings.m_EpgLinks = Links;
			TaskManager._m.Settings.SaveSettings();
		}
		public override bool ApplyOptions()
		{
			SetParameters();
			if (_ResultAction != null) _ResultAction.Action(true);
			_ResultAction = null;
			return true;
		}
		private void DoUpdate()
		{
			SetParameters();
			// The fields are saved first, then the status line is asked to update the guide links.
			_StatusLine.UpdateGuideLinks();
		}
		public override bool DoCustomButton()
		{
			DoUpdate();
			return true;
		}
		public override bool OnCancel()
		{
			if (_ResultAction != null) _ResultAction.Action(false);
			_ResultAction = null;
			return false;
		}
		public override void BeforeDestory()
		{
			// Releases the status line when the page is destroyed.
			_StatusLine.OnDestroy();
		}
	}
}
