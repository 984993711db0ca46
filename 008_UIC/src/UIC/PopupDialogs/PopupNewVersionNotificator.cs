/*
 * Shows a new-version popup that offers a download, the web site or skipping, plus a What's new
 * text the user can toggle. Do opens it at most once at a time, guarded by _IsPressent, which
 * BeforeDestory resets together with _Dlg. When the version data carries no comments, InitElemets
 * queues a history download whose static callback fills the details label through _Dlg on the UI
 * thread. OK closes the popup and opens the installer download dialog with the resolved URL.
 */
using CPC;
using CPC.Customization;
using ExchangeHub;
using ExchangeHub.AppUpdate;
using System;
using System.Collections.Generic;
using System.Text;
using UIC.UIElemetModels;
using UIC.UIElemetModels.CheckBox;
using UIC.LeftMenuPages;
using NewVersionNotificator = UIC.UIElemetModels.CheckBox.NewVersionNotificator;

namespace UIC.PopupDialogs
{
    public class PopupNewVersionNotificator : PopupUIElemetsBaseContext
    {
        /// <summary>
        /// True from Do until BeforeDestory, so any Do call made meanwhile is ignored.
        /// </summary>
        private static bool _IsPressent = false;

        private static PopupNewVersionNotificator _Dlg = null;

        /// <summary>
        /// A boxed object used only as the lock for Do.
        /// </summary>
        private static object _cs = 1;

        private ButtonModel _MoreDetails;

        private LabelModel _DetailsText;

        private ExchangeHub.AppUpdate.VersionParams vp;

        private string _Caption;

        private NewVersionNotificator _NewVersionNotificator = null;

        private ButtonModel _HowDisableNotification = null;

        private HistoryDownloaderTask m_CheckVersionTask = null;

        public PopupNewVersionNotificator(DialogParams p)
        {
            vp = p.vp;
            // The caption's {0} is replaced with the version last found on the site, not with
            // vp.Version.
            _Caption = Loc.GetString("New version is available").Replace("{0}", TaskManager._m.NewVersionNotificator.GetLastVersionOnSite().Version);
        }

        public override string GetCaption()
        {
            return _Caption;
        }

        public override string GetOKButtomCaptionOrNull()
        {
            // When APK installation is disabled there is no Download caption, which leaves only
            // the web site and skip choices.
            if (GlobalUI.bDisableInstallApk)
                return null;
            return Loc.GetString("Download");
        }

        public override string GetCancelCaption()
        {
            return Loc.GetString("Button_WebSite");
        }

        public override string GetCustomButtomCaptionOrNull()
        {
            return Loc.GetString("Button_Skip");
        }

        public override void InitElemets(MyBundle state, UIElemetModelsViewCreator cr, IPopupPopupUIElemetsContextOwner owner)
        {
            base.InitElemets(state, cr, owner);

            _MoreDetails = new ButtonModel(this, Creater.RootGroup, Loc.GetString("Whats new"), "", MoreDetails_Click);
            string text = "";
            if (vp.Comments == null || vp.Comments.Count == 0)
            {
                List<ExchangeHub.Task> tasks = new List<ExchangeHub.Task>();
                VersionCheckerCreator._m.Create2(tasks, ExchangeHub.Task.EForceMode.Medium1, NewVersionFounded);
                // This cast relies on Create2 putting a HistoryDownloaderTask first in the list.
                m_CheckVersionTask = (HistoryDownloaderTask)tasks[0];
                TaskManager._m.AddTasks(tasks);
            }
            else
            {
                text = MakeDetailsText(vp.Comments);
            }

            // The label is empty while comments are being fetched, and it stays hidden until
            // What's new is pressed.
            _DetailsText = new LabelModel(this, Creater.RootGroup, text, true, false, true);
            _DetailsText.SetVisible(false);
            _Dlg = this;

            // With this hide flag set, the notification checkbox model is shown; otherwise a
            // how-to button is added on every platform except Window.
            if (Manager.Current.IsHide(BaseCustom.EHideFlags.HideDisableOfNotifications))
            {
                _NewVersionNotificator = new NewVersionNotificator(this);
            }
            else
            {
                if (GlobalUI.CpcPlatform != ECpcPlatform.Window)
                {
                    _HowDisableNotification = new ButtonModel(this, Creater.RootGroup, Loc.GetString("How to disable of notifications"), "", OnHowDisableNotifi);
                }
            }
        }

        void OnHowDisableNotifi(object sender, EventArgs e)
        {
            MessageBox.ShowMessageBox(Loc.GetString("How to disable of notifications"), Loc.GetString("How to disable of notifications text"), null);
        }

        public override bool OnCancel()
        {
            UicApi.Owner.GetOSDepended().OpenURL(CPC.Helpers.StartUrls.MeldaTra_Com_Update);
            return false;
        }

        public override LeftMenuPageModelContext.EResult DoSelfOK(bool isHardwareKey)
        {
            // The popup is closed before the installer dialog opens, and NoClose is returned
            // because the close is done here.
            _PopupOwner.IPopupPopupUIElemetsContextOwner_Close();

            DownloadApk();

            return LeftMenuPageModelContext.EResult.NoClose;
        }

        private void DownloadApk()
        {
            // The edition's update base name is a format pattern with {0} for the version; the
            // built-in pattern is used when there is none.
            string base_ = Manager.Current.GetDefault_Update_BaseNameOrNull();
            if (base_ == null)
                base_ = "http://files.example/tv_android/tv.beta.{0}.apk";


            // the installer the version history names, else the edition's pattern
            if (string.IsNullOrEmpty(vp.InstallerUrl))
                vp.InstallerUrl = string.Format(base_, vp.Version);

            // vp.InstallerUrl now holds either the installer URL from the version history or the
            // pattern formatted with the version. For example, a pattern ending in {0}.apk with
            // version 5.1 gives a name ending in 5.1.apk.
            DialogParams p = new DialogParams();
            p.Url = vp.InstallerUrl;
            UicApi.Owner.PopupBaseUIElemetsDlg(EUIElementsDialogID.DownloadInstaller, p);
        }

        public override bool DoCustomButton()
        {
            TaskManager._m.NewVersionNotificator.DoSkip();
            return true;
        }

        #region New version founded

        private string MakeDetailsText(List<string> details)
        {
            StringBuilder sb = new StringBuilder();
            if (details != null)
            {
                foreach (string s in details)
                {
                    sb.AppendLine(s);
                }
            }
            return sb.ToString().Trim();
        }

        private static void NewVersionFounded(VersionParams vp)
        {
            try
            {
                // An empty version is ignored, and any exception here is swallowed.
                if (!String.IsNullOrEmpty(vp.Version))
                {
                    // This static callback may run after the dialog is gone, so the label update
                    // is posted to the UI thread and done only while _Dlg is still set.
                    UicApi.Owner.Threads_UIRun(() =>
                                {

                                    if (_Dlg != null)
                                    {
                                        _Dlg._DetailsText.SetText(_Dlg.MakeDetailsText(vp.Comments));
                                    }
                                });


                }

            }
            catch
            {
            }
        }

        void MoreDetails_Click(object sender, EventArgs e)
        {
            // The details text and the notification checkbox take turns in the view: showing one
            // hides the other.
            if (_DetailsText.IsVisible)
            {
                _DetailsText.SetVisible(false);
                if (_NewVersionNotificator != null)
                    _NewVersionNotificator.SetVisible(true);
            }
            else
            {
                _DetailsText.SetVisible(true);
                if (_NewVersionNotificator != null)
                    _NewVersionNotificator.SetVisible(false);
            }
        }


        #endregion

        #region Dispose

        public override void BeforeDestory()
        {
            _Dlg = null;
            _IsPressent = false;
        }

        #endregion

        public static void Do(VersionParams vp)
        {
            lock (_cs)
            {
                if (_IsPressent)
                    return;
                _IsPressent = true;
                DialogParams p = new DialogParams();
                p.vp = vp;
                UicApi.Owner.PopupBaseUIElemetsDlg(EUIElementsDialogID.VersionNotification, p);
            }
        }
    }
}
