/*
 * Builds the About page. It shows a version line, a site-version line that starts empty, and
 * registration or purchase status depending on the platform. These are followed by an optional
 * block of edition or system details and by credits, site, support-mail and rating buttons, each
 * subject to a customization hide flag. The constructor only lays out the models;
 * AfterCreateLeftPanel then fills the site-version line, either at once from the notifier or
 * through a queued version-check task whose callback NewVersionFounded sets the text later.
 * BeforeDestory aborts that task if one was started.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Tools;
using UIC.UIElemetModels;
using CPC.Helpers;

namespace UIC.OptionsPages
{
    public class AboutMePage : UIC.LeftMenuPages.LeftMenuPageModelContext
    {
        /// <summary>
        /// Label for the newest version on the site; it is created with empty text and shown only
        /// when SetVersionOnSite receives a non-empty version.
        /// </summary>
        LabelModel _LastVersionOnSiteView;
        /// <summary>
        /// Version-check task started in AfterCreateLeftPanel; it stays null when the version was
        /// already known or when the site or notifier is hidden.
        /// </summary>
        ExchangeHub.AppUpdate.HistoryDownloaderTask m_CheckVersionTask = null;
        /// <summary>
        /// focusedIndex is set at the end to the last child of the root group.
        /// </summary>
        public AboutMePage(object parentView, UIC.UIElemetModels.MyBundle state, UIElemetModelsViewCreator cr, ref int focusedIndex)
            : base(state, cr)
        {

            {
                string ver = MyFunctions.GetFullVersionString();
                // The "Powered by" text replaces the version only when the app name lacks GarroDor
                // and the based-on line is not hidden.
                if (CPC.Customization.Manager.OrigenalAppName.IndexOf("GarroDor") < 0)
                {
                    if (!CPC.Customization.Manager.Current.IsHide(CPC.Customization.BaseCustom.EHideFlags.AboutMe_BasedOnGarroDor))               
                        ver = "Powered by GarroDor";
                }
                LabelModel a = new LabelModel(this, Creater.RootGroup, ver, true, false, false);

                _LastVersionOnSiteView = new LabelModel(this, Creater.RootGroup, "", true, false, true);

                // Windows shows the registration status text, if there is any. Other platforms
                // show premium or limited status only when purchases are possible, and a click on
                // the limited line opens the upgrade dialog.
                if (CPC.Customization.GlobalUI.CpcPlatform == CPC.Customization.ECpcPlatform.Window)
                {
                    {
                        string reg = CPC.UI.ProVersionRegistration.GetRegistrationTextStatus();
                        if (!string.IsNullOrEmpty(reg))
                        {
                            new LabelModel(this, Creater.RootGroup, reg, true, false, false);
                        }
                    }
                }
                else
                {
                    if (CPC.Customization.GlobalUI.IsPossiblePurchasePro)
                    {
                        if (CPC.UI.PurchasesManager.IsPremiumUser)
                        {
                            new LabelModel(this, Creater.RootGroup, CPC.Loc.GetString("Premium using"), true, false, false);
                        }
                        else
                        {
                            new LabelModel(this, Creater.RootGroup, CPC.Loc.GetString("Limited using"), true, false, false).AddtOnClick(
                                delegate()
                                {
                                    CPC.UI.PurchasesManager._m.DoUpgradeDialog("");
                                }
                                );
                        }
                    }

                }


                // GenText can be empty, and then neither the divider nor the label is added.
                StringBuilder leftt = GenText();
                if (leftt.Length > 0)
                {
                    Creater.CreateVerticalDivForButtonsView(Creater.RootGroup);
                    new LabelModel(this, Creater.RootGroup, leftt.ToString(), false, true, false);
                }

                Creater.CreateVerticalDivForButtonsView(Creater.RootGroup);

                if (!CPC.Customization.Manager.Current.IsHide(CPC.Customization.BaseCustom.EHideFlags.AboutMe_Credits))
                {
                    new ButtonModel(this, Creater.RootGroup, CPC.Loc.GetString("Credits"), "", delegate(object sender, EventArgs ev)
                    {
                        UIC.UIManager.MainUIManager._m.IUIMainApi_SwitchMode(CPC.UI.ELeftPanelMode.AboutMe_Credits, CPC.UI.EVideoPanelMode.NoChange, null);
                    });
                }

                if (!CPC.Customization.Manager.Current.IsHide(CPC.Customization.BaseCustom.EHideFlags.Site))
                {
                    new ButtonModel(this, Creater.RootGroup, CPC.Loc.GetString("Site and forum"), "", delegate(object sender, EventArgs ev)
                    {
                        UicApi.Owner.GetOSDepended().OpenURL(StartUrls.MeldaTra_Com_Root);
                    });
                }

                if (!CPC.Customization.Manager.Current.IsHide(CPC.Customization.BaseCustom.EHideFlags.AboutMe_SupportEmail))
                {

                    new ButtonModel(this, Creater.RootGroup, CPC.Loc.GetString("Send support email"), "", delegate(object sender, EventArgs ev)
                    {
                        // The subject uses the platform name and the ver chosen above, so it
                        // carries the replacement text when that replaced the version.
                        string subject = "GarroDor " + CPC.Customization.GlobalUI.CpcPlatform.ToString() + " " + ver;
                        string uriString = String.Format("mailto:{0}?subject={1}", StartUrls.EMail, subject );
                        UicApi.Owner.GetOSDepended().OpenURL(uriString);
                    });
                }


            }

            // The rate button also needs a non-empty store page URL.
            if (!CPC.Customization.Manager.Current.IsHide(CPC.Customization.BaseCustom.EHideFlags.AboutMe_Rate) && !string.IsNullOrEmpty(StartUrls.GoogleGarroDorPage))
            {
                new ButtonModel(this, Creater.RootGroup, CPC.Loc.GetString("Rate if you like this app"), "", delegate(object sender, EventArgs ev)
                {
                    UicApi.Owner.GetOSDepended().OpenURL(StartUrls.GoogleGarroDorPage);
                });
            }
            // With six children, for example, the index becomes 5.
            focusedIndex = Creater.RootGroup.GetChildCount() - 1; // last children set focus!
        }

        /// <summary>
        /// Runs after the panel exists and attaches the click that opens the update page. With the
        /// site and the notifier both shown, a version the notifier already knows is displayed now;
        /// otherwise the line is hidden and a version-check task is queued, whose result arrives
        /// through NewVersionFounded. If either flag hides them, the line simply stays hidden.
        /// </summary>
        public override void AfterCreateLeftPanel()
        {
            _LastVersionOnSiteView.AddtOnClick(delegate()
            {
                UicApi.Owner.GetOSDepended().OpenURL(StartUrls.MeldaTra_Com_Update);
            });

            if (!CPC.Customization.Manager.Current.IsHide(CPC.Customization.BaseCustom.EHideFlags.Site) &&
                !CPC.Customization.Manager.Current.IsHide(CPC.Customization.BaseCustom.EHideFlags.NewVersionNotificator))
            {
                if (ExchangeHub.TaskManager._m.NewVersionNotificator.IsNewVersionAvailable())
                {
                    string ver = ExchangeHub.TaskManager._m.NewVersionNotificator.GetLastVersionOnSite().Version;
                    SetVersionOnSite(ver);
                }
                else
                {
                    _LastVersionOnSiteView.SetVisible(false);
                    List<ExchangeHub.Task> list = new List<ExchangeHub.Task>();
                    ExchangeHub.AppUpdate.VersionCheckerCreator._m.Create2(list, ExchangeHub.Task.EForceMode.NoSymetricForceMode, NewVersionFounded);
                    // Keeps the first task that Create2 put in the list so BeforeDestory can abort
                    // it; the whole list is then queued.
                    m_CheckVersionTask = (ExchangeHub.AppUpdate.HistoryDownloaderTask)list[0];
                    ExchangeHub.TaskManager._m.AddTasks(list);
                }
            }
            else
            {
                _LastVersionOnSiteView.SetVisible(false);
            }
        }

        public override bool IsNeedButtons()
        {
            return false;
        }

        /// <summary>
        /// A null or empty version hides the line rather than showing the prefix alone.
        /// </summary>
        void SetVersionOnSite(string ver)
        {
            if (!string.IsNullOrEmpty(ver))
            {
                _LastVersionOnSiteView.SetText(CPC.Loc.GetString("Last version on site") + " " + ver);
                _LastVersionOnSiteView.SetVisible(true);
            }
            else
            {
                _LastVersionOnSiteView.SetVisible(false);
            }
        }

        /// <summary>
        /// Callback of the version-check task. A null or empty version leaves the line hidden, and
        /// any exception is swallowed so it does not reach the caller.
        /// </summary>
        internal void NewVersionFounded(ExchangeHub.AppUpdate.VersionParams vp)
        {
            try
            {
                if (!string.IsNullOrEmpty(vp.Version))
                {
                    SetVersionOnSite(vp.Version);
                }
            }
            catch
            {

            }
        }


        public override string GetCaption()
        {
            return CPC.Customization.Manager.OrigenalAppName;
        }

        /// <summary>
        /// Returns the current region name passed through CfgString.ToLower, or the text error
        /// after logging the exception if the lookup throws.
        /// </summary>
        public string GetLocalRegion()
        {
            string reg = "error";
            try
            {
                reg = CfgString.ToLower(System.Globalization.RegionInfo.CurrentRegion.Name); 
            }
            catch (Exception exp)
            {
                StartupLog.stWriteLine("loc: GetRegion ex " + exp.ToString());
            }
            return reg;
        }

        /// <summary>
        /// An edition description, when set, replaces all other details. Otherwise display type,
        /// DPI, region, OS info, channel count and guide count follow unless the OS-info block is
        /// hidden, in which case the builder stays empty.
        /// </summary>
        private StringBuilder GenText()
        {
            StringBuilder q = new StringBuilder();

        
            string editiondesc = CPC.Customization.Manager.Current.GetAppEditionDesription(); // can be "" too
            if (!string.IsNullOrEmpty(editiondesc))
            {
                q.Append(editiondesc);
                return q;
            }

            if (!CPC.Customization.Manager.Current.IsHide(CPC.Customization.BaseCustom.EHideFlags.AboutMe_OSInfo))
            {
                // os string
                q.AppendLine("Display type: " + CPC.UI.DisplayState.DisplayFormat.ToString());
                q.AppendFormat("DPI: {0}x{1}", CPC.UI.DisplayState.DebugXdpi, CPC.UI.DisplayState.DebugYdpi);
                q.AppendLine();
                q.AppendFormat("region: {0}", GetLocalRegion());
                q.AppendLine();
                q.AppendLine("");

                // Lets the host platform append its own OS lines into the same builder.
                UicApi.Owner.AddOSInfo(q);

                q.AppendLine("");

                q.AppendLine(ChList.ChannelList._m.GetChannelsCount().ToString() + " channels");
                q.Append(String.Format( "{0} Guide items", EPG.EpgInstance.MainStorage.GetTotalChannelsCount() ));
            }

            return q;
        }

        public override void BeforeDestory()
        {
            // Abort is called only when a check task was started.
            if (m_CheckVersionTask != null)
            {
                m_CheckVersionTask.Abort();
            }
        }

    }
}
