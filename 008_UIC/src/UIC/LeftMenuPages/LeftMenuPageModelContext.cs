/*
 * Defines the base model for a left-panel page and the factory that builds the right page for each
 * panel mode. A page holds the saved-state bundle, the view creator used to build its elements,
 * and a list of element models. The base class forwards save, OK, cancel and localization events
 * to every element in that list. Subclasses override the caption and button hooks to shape the
 * panel's buttons, and the lifecycle hooks such as AfterCreateLeftPanel and BeforeDestory to start
 * and stop their own work. Create maps a mode to a page, and the static helpers tell whether a
 * mode is a list dialog or must hide its back button.
 */
using System.Collections.Generic;
using System.Text;

using UIC.UIElemetModels;
using UIC.LeftMenuPages;

namespace UIC.LeftMenuPages
{
    public class LeftMenuPageModelContext
    {
        /// <summary>
        /// Sentinel caption a subclass can return from GetOKButtomCaptionOrNull, as
        /// AppRegistrationPage does once the engine is registered.
        /// </summary>
        public static string NO_OK_BUTTON = "NO_OK_BUTTON";
        /// <summary>
        /// The result depends only on ApplyOptions, so a subclass whose ApplyOptions returns false
        /// keeps the page open with NoClose; isHardwareKey is not read by this base version.
        /// </summary>
        public virtual EResult DoSelfOK(bool isHardwareKey)
		{
			if (ApplyOptions() == true)
				return EResult.Normal;
			else
				return EResult.NoClose; // we are not exit from option, becouse, something error detected..
		}

        /// <summary>
        /// Outcome of DoSelfOK: Normal lets the page close, NoClose keeps it open.
        /// </summary>
        public enum EResult
        {
            Normal,
            NoClose
        }

        /// <summary>
        /// Bundle for saved instance state; replaced on each OnSaveInstanceState call.
        /// </summary>
        public MyBundle State;
        /// <summary>
        /// View creator that pages use to build their elements under its RootGroup.
        /// </summary>
        public UIElemetModelsViewCreator Creater;
        /// <summary>
        /// Element models that receive the forwarded save, OK, cancel and localization events;
        /// empty until elements are added.
        /// </summary>
        public List<UIElemetBaseModel> List = new List<UIElemetBaseModel>();

        public LeftMenuPageModelContext(MyBundle state, UIElemetModelsViewCreator cr)
        {
            State = state;
            Creater = cr;
        }

		public bool bAfterCreateLeftPanelCalled = false;

        /// <summary>
        /// Stores the new bundle before forwarding it, so every element saves into the same bundle
        /// and State refers to it afterwards.
        /// </summary>
        public virtual void OnSaveInstanceState(MyBundle v)
        {
            State = v;			
            foreach (var a in List)
            {
                a.OnSaveInstanceState(State);
            }
        }

        /// <summary>
        /// The base caption is empty; pages override it with their localized title.
        /// </summary>
        public virtual string GetCaption()
        {
            return "";
        }

        /// <summary>
        /// Null means this page sets no OK caption of its own; subclasses return a caption or
        /// NO_OK_BUTTON.
        /// </summary>
        public virtual string GetOKButtomCaptionOrNull()
        {
            return null;
        }

        public virtual string GetCancelCaption() { return CPC.Loc.GetString("Button_Cancel"); }

        public virtual string GetCustomButtomCaptionOrNull()
        {
            return null;
        }

        public virtual string GetSecondCustomButtomCaptionOrNull()
        {
            return null;
        }

        /// <summary>
        /// Pages return false to show no button row, as the About and Credits pages do.
        /// </summary>
        public virtual bool IsNeedButtons()
        {
            return true;
        }

        public virtual bool IsNoSleep()
        {
            return false;
        }

        /// <summary>
        /// Calls OnOK on each element in list order and always reports success, so the base
        /// DoSelfOK always closes; an override that validates can return false to keep the page
        /// open.
        /// </summary>
        public virtual bool ApplyOptions()
        {
            foreach (var a in List)
            {
                a.OnOK();
            }
            return true;
        }      

        /// <summary>
        /// Defaults: the left button acts as back, and cancel is not treated as back;
        /// AppRegistrationPage overrides the latter once registered.
        /// </summary>
        public virtual bool IsLeftButtonToBack() { return true; }
        public virtual bool IsCancelBackButton() { return false;  }

      
        public virtual object GetViewObjectForListMode() { return null; }
	
		public virtual bool IsCustomFocusElement()
		{
			return false;
		}

        /// <summary>
        /// Forwards cancel to each element, then returns false.
        /// </summary>
        public virtual bool OnCancel()		
        {
            foreach (var a in List)
            {
				a.OnCancel();
            }
			return false;
        }

        /// <summary>
        /// Lets each element refresh its text after the UI language changes.
        /// </summary>
        public virtual void AfterChangeLocalization()
        {
            foreach (var a in List)
            {
                a.OnChangeLocalization();
            }
        }

        /// <summary>
        /// Both custom-button handlers do nothing and return false by default; pages that supply a
        /// custom caption override them.
        /// </summary>
        public virtual bool DoCustomButton()	
        {
            return false;
        }

        public virtual bool DoSecondCustomButton()
        {

            return false;
        }

        
        public virtual bool SendMenuPanelCommand(CPC.UI.EMenuPanelCommands cmd)
        {
            return false;
        }

        /// <summary>
        /// this function called when new initparam arived.
        /// </summary>
        public virtual void OnUpdateOfParameter(CPC.UI.MenuPanelInitParams imps)
        {
     
        }

        public virtual void AfterCreateLeftPanel()
        {

        }

        public virtual void AfterFinishAnimation()
        {

        }

        public virtual void BeforeDestory()
        {

        }

        /// <summary>
        /// return true if ok, dialog closed. Default return false
        /// </summary>
        public virtual bool OnMenuButton() { return false; }

        public virtual void OnVideoPanelChanged(CPC.UI.EVideoPanelMode mode, ChList.Node node)
        {

        }

        /// <summary>
        /// True only for the four channel-list modes and ChannelSearching, which Create maps to
        /// channel-list or scanner page models; every other mode gives false.
        /// </summary>
        public static bool IsListModeDialog(CPC.UI.ELeftPanelMode mode)
        {
            switch (mode)
            {
                case CPC.UI.ELeftPanelMode.ChannelList_EPG:
                case CPC.UI.ELeftPanelMode.ChannelList_TvRadio:
                case CPC.UI.ELeftPanelMode.ChannelList_Undelete:
                case CPC.UI.ELeftPanelMode.ChannelList_History:
                case CPC.UI.ELeftPanelMode.ChannelSearching:
                    return true;

            }
            return false;
        }

        /// <summary>
        /// WaitingSavingData always hides the back button. WaitingUpdateOfList hides it only when
        /// the customization flag NoExitFromWaitingOfChannelListUpdatePage is set; with the flag
        /// clear it falls through to the final comparison and yields false. All other modes yield
        /// false.
        /// </summary>
        public static bool IsHideBackButton(CPC.UI.ELeftPanelMode mode)
        {
            if (mode == CPC.UI.ELeftPanelMode.WaitingUpdateOfList)
            {
                if (CPC.Customization.Manager.Current.GetDefault_BoolValue(CPC.Customization.BaseCustom.EBool.NoExitFromWaitingOfChannelListUpdatePage)) return true;
            }
                
            return mode == CPC.UI.ELeftPanelMode.WaitingSavingData;
        }

        /// <summary>
        /// Factory that returns the page for a panel mode, or null for any mode without a case.
        /// imps carries extra parameters for the source-property, scanner, VOD info and menu pages.
        /// focusedItem is passed by reference only to the AboutMe, Menu and
        /// ChannelsRelationsCommandMenu pages, which can set the index to focus.
        /// </summary>
        public static LeftMenuPageModelContext Create(CPC.UI.ELeftPanelMode mode, object parent, MyBundle state, UIElemetModelsViewCreator creater, CPC.UI.MenuPanelInitParams imps, ref int focusedItem)
        {
            switch (mode)
            {
                case CPC.UI.ELeftPanelMode.Options_Audio: return new OptionsPages.AudioOptions(parent, state, creater);
                case CPC.UI.ELeftPanelMode.Options_Controls: return new OptionsPages.ControlsOptions(parent, state, creater);
                case CPC.UI.ELeftPanelMode.Options_UI: return new OptionsPages.UiPageOptions(parent, state, creater);
                case CPC.UI.ELeftPanelMode.Options_ChannelList: return new OptionsPages.ChannelListOptions(parent, state, creater);
                case CPC.UI.ELeftPanelMode.Options_Video: return new OptionsPages.VideoOptions(parent, state, creater);
                case CPC.UI.ELeftPanelMode.Options_Controls_Bind: return new OptionsPages.BindPageOptions(parent, state, creater);

                // These four modes share one outer case and are told apart by the inner switch,
                // which returns for each of them; the break is reached only by a mode that has no
                // inner case, and Create then returns null.
                case CPC.UI.ELeftPanelMode.Options_Player:
                case CPC.UI.ELeftPanelMode.Options_Codecs:
                case CPC.UI.ELeftPanelMode.Options_Timeshift:
                case CPC.UI.ELeftPanelMode.Options_Record:
                    switch (mode)
                    {
                        case CPC.UI.ELeftPanelMode.Options_Player: return new OptionsPages.PlayersOptions(parent, state, creater);
                        case CPC.UI.ELeftPanelMode.Options_Codecs: return new OptionsPages.CodecsOptions(parent, state, creater);
                        case CPC.UI.ELeftPanelMode.Options_Timeshift: return new OptionsPages.TimeshiftOptions(parent, state, creater);
                        case CPC.UI.ELeftPanelMode.Options_Record: return new OptionsPages.RecordOptions(parent, state, creater);
                    }
                    break;

                case CPC.UI.ELeftPanelMode.AppRegistration: return new OptionsPages.AppRegistrationPage(parent, state, creater);
                case CPC.UI.ELeftPanelMode.AboutMe: return new OptionsPages.AboutMePage(parent, state, creater, ref focusedItem);
                case CPC.UI.ELeftPanelMode.AboutMe_Credits: return new OptionsPages.AboutCreaditsPage(parent, state, creater);
                case CPC.UI.ELeftPanelMode.UpdatingStatus: return new OptionsPages.UpdatingStatusPage(parent, state, creater);
                case CPC.UI.ELeftPanelMode.ParentControlOptions: return new OptionsPages.ParentControlOptions(parent, state, creater);
                case CPC.UI.ELeftPanelMode.ExportImport: return new OptionsPages.ExportImportOptions(parent, state, creater);
                case CPC.UI.ELeftPanelMode.Options_Debug: return new OptionsPages.DebugOptions(parent, state, creater);
				case CPC.UI.ELeftPanelMode.Options_Debug_MediaCodecs: return new OptionsPages.DebugMediaCodecsOptions(parent, state, creater);

                case CPC.UI.ELeftPanelMode.IPTV_Properties: return new TVSources.IPTVProviderProperties(parent, state, creater, imps);
                case CPC.UI.ELeftPanelMode.DVB_OverIP: return new TVSources.DvbOverIpProperties(parent, state, creater, imps);
                case CPC.UI.ELeftPanelMode.InternetTVProperties: return new TVSources.InternetTVProperties(parent, state, creater, imps);
                case CPC.UI.ELeftPanelMode.OTTProperties: return new TVSources.OttProperties(parent, state, creater, imps);
                case CPC.UI.ELeftPanelMode.IPTV_GenUrl: return new TVSources.IptvGenUrlProperties(parent, state, creater, imps);
                case CPC.UI.ELeftPanelMode.M3U_Template: return new TVSources.M3uTemplateProperties(parent, state, creater, imps);
                case CPC.UI.ELeftPanelMode.ProgMediaClientProperties: return new TVSources.ProgMediaClientProperties(parent, state, creater, imps);
                case CPC.UI.ELeftPanelMode.TricolorReceiverProperties: return new TVSources.TricolorReceiverProperties(parent, state, creater, imps);
                case CPC.UI.ELeftPanelMode.XtreamCustom: return new TVSources.XtreamCustomProperties(parent, state, creater, imps);
                case CPC.UI.ELeftPanelMode.Sat2IpProperties: return new TVSources.SatIpProperties(parent, state, creater, imps);
                case CPC.UI.ELeftPanelMode.DVBTunerProperties: return new TVSources.DvbTunerProperties(parent, state, creater, imps);
                case CPC.UI.ELeftPanelMode.LnbProperties: return new TVSources.LnbProperties(parent, state, creater, imps);
                case CPC.UI.ELeftPanelMode.BlindSearchParams: return new TVSources.BlindSearchProperties(parent, state, creater, imps);                    
                case CPC.UI.ELeftPanelMode.IPTV_PelroFen: return new TVSources.PelroFenProperties(parent, state, creater, imps);
                case CPC.UI.ELeftPanelMode.GlobalGuideLinks: return new TVSources.GlobalGuideLinks(parent, state, creater, imps);
                case CPC.UI.ELeftPanelMode.TvSources: return new TVSources.TvSourcesSettingsPage(parent, state, creater, imps);



                case CPC.UI.ELeftPanelMode.WaitingUpdateOfList: return new OptionsPages.WaitingOfChannelListUpdatePage(parent, state, creater);
                case CPC.UI.ELeftPanelMode.WaitingSavingData: return new OptionsPages.WaitingSavingDataPage(parent, state, creater);

                // Reads imps.MenuMode directly, so the Menu mode needs a non-null imps.
                case CPC.UI.ELeftPanelMode.Menu: return new OptionsPages.MenuPage(parent, state, creater, imps.MenuMode, imps, ref focusedItem);
                case CPC.UI.ELeftPanelMode.SchedulerCommandsMenu: return new OptionsPages.SchedulerCommandsPage(parent, state, creater);
                case CPC.UI.ELeftPanelMode.ChannelsRelationsCommandMenu: return new OptionsPages.ChannelsRelationsCommandPage(parent, state, creater, ref focusedItem);
                case CPC.UI.ELeftPanelMode.TeletextMenu: return new Teletext.TeletextCommandPage(parent, state, creater);

                // The channel-list modes read BoolParam only when imps is present; a null imps
                // gives false.
                case CPC.UI.ELeftPanelMode.ChannelList_EPG:
                    return new ChannelListPageModel(new ChannelListPageModel.Params(parent, state, creater, imps != null && imps.BoolParam)); 
                    
                case CPC.UI.ELeftPanelMode.ChannelList_TvRadio:
                    return new ChannelListPageModel(new ChannelListPageModel.Params(parent, state, creater, imps != null && imps.BoolParam));
                    
                case CPC.UI.ELeftPanelMode.ChannelList_Undelete:
                    return new ChannelListUndeletePageModel(new ChannelListPageModel.Params(parent, state, creater, imps != null && imps.BoolParam));
                case CPC.UI.ELeftPanelMode.ChannelList_History:
                    return new ChannelListHistoryPageModel(new ChannelListPageModel.Params(parent, state, creater, imps != null && imps.BoolParam));
                    
                case CPC.UI.ELeftPanelMode.ChannelSearching: return new ScanerPageModel(parent, state, creater, imps);

                case CPC.UI.ELeftPanelMode.VOD: return new VODUi.UICVodLeftMenuPageModel(parent, state, creater);
                case CPC.UI.ELeftPanelMode.VODInfo: return new VODUi.VODFilmdInfoLeftMenuModel(parent, state, creater, imps);
                
            }

            // Reached for modes with no case above; callers get null.
            return null;
        }
    }

}
