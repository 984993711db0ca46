/*
 * Shows each URL of a template-based M3U provider type as its own check box, followed by a website
 * row, a status line and a disable-source button. A global guide links button is added only when
 * no template URL has its own guide link. The page works on the provider type rather than on one
 * provider, and the type and the result action are kept in static fields. Update and Apply push
 * every check box's state through OnOK. Apply and Cancel then report to the result action once.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;

using CPC;
using CPC.Customization;
using CPC.UI;

using UIC.UIElemetModels;
using UIC.LeftMenuPages;

namespace UIC.TVSources
{
    public class M3uTemplateProperties : LeftMenuPageModelContext
    {
        static Providers.TemplateM3uListProviderType _ProviderType;

        static ProvidersEngine.DialogResultAction _ResultAction;

        List<UIElemetModels.CheckBox.M3uTemplateUrl> _CheckBoxs = new List<UIElemetModels.CheckBox.M3uTemplateUrl>();
        ButtonModel _GuideButton;

        StatusLineModel _StatusLine;

        public M3uTemplateProperties(object parentView, MyBundle state, UIElemetModelsViewCreator cr, MenuPanelInitParams imps)
            : base(state, cr)
        {
            if (imps.Provider != null)
            {
                // Takes the type from the given provider; the cast requires a
                // TemplateM3uListProviderType.
                _ProviderType = (Providers.TemplateM3uListProviderType)imps.Provider.GetProviderType();
                _ResultAction = imps.ResultAction;
            }

            bool bIsAnyGuideUrl = false;

            foreach (Providers.TvSourcesTemplates.TvSourcesTemplate.UrlItem item in _ProviderType.Template.Urls)
            {
                // The flag becomes true at the first item with a non-empty GuideUrl1 and then
                // stays true. For example, guide links "", "x", "" give true.
                bIsAnyGuideUrl = (bIsAnyGuideUrl == false) && string.IsNullOrEmpty(item.GuideUrl1) == false ? true : bIsAnyGuideUrl;

                UIElemetModels.CheckBox.M3uTemplateUrl cb = new UIElemetModels.CheckBox.M3uTemplateUrl(this, item);
                _CheckBoxs.Add(cb);
            }

            // The global links button is only offered when the template itself supplies no guide
            // link.
            if (bIsAnyGuideUrl == false)
            {
                _GuideButton = new ButtonModel(this, Creater.RootGroup, Loc.GetString("Global Guide links"), "", GlobalLinks);
            }

            Creater.CreateDivLiveView(Creater.RootGroup);
            new OptionsUrl(this, _ProviderType.WebSite);

            _StatusLine = new StatusLineModel(this, Creater.RootGroup);

            Creater.CreateVerticalDivForButtonsView(Creater.RootGroup);
            new OptionsDisableTvSourceButton2(this, _ProviderType.DeviceInfo, _ResultAction);
        }

        void GlobalLinks(object sender, EventArgs ev)
        {
            // Takes the first provider; with none the guide links page opens without one.
            UIC.UIManager.MainUIManager._m.IUIMainApi_SwitchMode(ELeftPanelMode.GlobalGuideLinks, EVideoPanelMode.NoneExt, new MenuPanelInitParams(_ProviderType.GetProviders(Providers.EGetProvidersType.AllProviders).FirstOrDefault()));
        }

        public override string GetCaption()
        {
            return _ProviderType.GetCaption();
        }

        public override string GetCustomButtomCaptionOrNull()
        {
            return Loc.GetString("Button_Update");
        }

        void SetParameters()
        {
            // Check boxes are kept in template URL order, and each one stores its own state.
            foreach (UIElemetModels.CheckBox.M3uTemplateUrl cb in _CheckBoxs)
            {
                cb.OnOK();
            }
        }

        public override bool ApplyOptions()
        {
            SetParameters();

            // Reports true once and clears the action, so a later Cancel reports nothing.
            if (_ResultAction != null) _ResultAction.Action(true);
            _ResultAction = null;

            return true;
        }

        public override bool DoCustomButton()
        {
            SetParameters();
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
            // Lets the status line release its resources before the page goes away.
            _StatusLine.OnDestroy();
        }
    }
}
