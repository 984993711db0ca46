/*
 * Collects what a popup dialog needs into one parameter object, maps a dialog id to the dialog
 * class built from it, and provides a message box dialog. Static helpers on MessageBox fill a
 * DialogParams and pass it with an id to UicApi.Owner.PopupBaseUIElemetsDlg. The message box keeps
 * that object and reads its caption, texts and callbacks whenever the host asks for button
 * captions or runs the OK and custom actions. PopupUniqCheck is a separate, lock-guarded list of
 * dialog captions shared by the whole process.
 */
using System.Collections.Generic;
using BaseTypes;
using ProvidersEngine;
using CPC;
using ChList;
using System;
using CPC.UI;
using UIC.UIManager;
using ExchangeHub;
using UIC.UIElemetModels;
using ProvidersEngine.Scheduler;

namespace UIC.PopupDialogs
{
    /// <summary>
    /// Plain field bag: each dialog reads only the fields it uses, and unset fields stay null or
    /// false. The message box, for instance, reads only Caption, Text, CustomText, OKEvent and
    /// CustomEvent.
    /// </summary>
    public class DialogParams
    {
        public string Text = null;
        public string Caption = null;
        public string CustomText = null;
        public Channel Channel;
        public bool isNew;
        public Node Node;
        public ExchangeHub.AppUpdate.VersionParams vp;
        public string Url;
        public object Tag;
        public CpcApi.SimpleHandler OKEvent;
        public UicApi.RenameEventHandler RenameEvent;
        public BindKeyItemModel _BindKeyItemModel;
        public SchedulerItem SchedulerItem;
        public CpcApi.SimpleHandler CustomEvent;
    }



    /// <summary>
    /// The base constructor gets null for both arguments. State, Creater and the popup owner are
    /// assigned later by InitElemets, so they must not be used before that call.
    /// </summary>
    public class PopupUIElemetsBaseContext : UIC.LeftMenuPages.LeftMenuPageModelContext
    {
        protected IPopupPopupUIElemetsContextOwner _PopupOwner;

        public PopupUIElemetsBaseContext() : base(null, null)
        {
        }

        /// <summary>
        /// The host calls it once the views of InitElemets exist (a dialog that draws into its
        /// views starts there).
        /// </summary>
        public virtual void AfterCreate()
        {
        }

        /// <summary>
        /// Overrides call this first, since they build their models on Creater.RootGroup and it is
        /// only assigned here.
        /// </summary>
        public virtual void InitElemets(MyBundle state, UIElemetModelsViewCreator cr, IPopupPopupUIElemetsContextOwner owner)
        {
            _PopupOwner = owner;
            State = state;
            Creater = cr;
        }

        public override string GetOKButtomCaptionOrNull()
        {
            return Loc.GetString("Button_OK");
        }

        /// <summary>
        /// Returns null for any id not listed, and for the scheduler task id when the registration
        /// check returns false, so callers must handle a null dialog.
        /// </summary>
        public static PopupUIElemetsBaseContext Create(EUIElementsDialogID id, DialogParams p)
        {
            switch (id)
            {
                case EUIElementsDialogID.ChannelProperties:
                    return new PopupChannelProperties(p);
                case EUIElementsDialogID.DownloadInstaller:
                    return new PopupDownloadingInstaller(p);
                case EUIElementsDialogID.VersionNotification:
                    return new PopupNewVersionNotificator(p);
                case EUIElementsDialogID.OpenURL:
                    return new PopupOpenURLDlg(p);
                case EUIElementsDialogID.Rename:
                    return new PopupRenameDlg(p);
                case EUIElementsDialogID.ParentControl:
                    return new PopupParentControlDlg(p);
                case EUIElementsDialogID.AskPassword:
                    return new PopupAskPasswordDlg(p);
                case EUIElementsDialogID.LearnKey:
                    return new PopupLearnKeyDlg(p);
                case EUIElementsDialogID.ScheduelrTask:
                    return CPC.UI.ProVersionRegistration.CheckAndShowLimitMessage() ? new PopupSchedulerRecordTaskPropertiesDlg(p) : null;
                case EUIElementsDialogID.MessageBox:
                    return new MessageBox(p);
                case EUIElementsDialogID.SleepTimer:
                    return new UIManager.SleepTimerMessageBox(p);
                case EUIElementsDialogID.PurchasesDlg:
                    return new CPC.UI.PopupPurchasesDlg(p);
                case EUIElementsDialogID.DoReminder:
                    return new PopupDoReminderDlg(p);
                default:
                    return null;

            }

        }

    }

    /// <summary>
    /// CheckUniq tests and registers under one lock, so two threads asking for the same caption
    /// cannot both get true. Captions are compared with the default case-sensitive string equality.
    /// Example: the first CheckUniq("A") returns true and a second returns false until
    /// RemoveUniq("A") or UniqCheckReset runs.
    /// </summary>
    public static class PopupUniqCheck
    {
        static List<string> _Dialogs = new List<string>();
        public static void UniqCheckReset()
        {
            lock (_Dialogs)
            {
                _Dialogs.Clear();
            }
        }

        public static bool CheckUniq(string caption)
        {
            lock (_Dialogs)
            {
                if (_Dialogs.IndexOf(caption) >= 0)
                    return false;

                _Dialogs.Add(caption);
            }

            return true;
        }

        /// <summary>
        /// Removes one registration of the caption; a caption that is not registered is ignored.
        /// </summary>
        public static void RemoveUniq(string caption)
        {
            lock (_Dialogs)
            {
                int i = _Dialogs.IndexOf(caption);
                if (i >= 0)
                    _Dialogs.RemoveAt(i);
            }
        }
    }

    public class MessageBox : PopupUIElemetsBaseContext
    {
        LabelModel _Text;

        DialogParams _Params;

        public MessageBox(DialogParams p)
        {
            _Params = p;
        }

        public override string GetCaption()
        {
            return _Params.Caption;
        }

        /// <summary>
        /// A Cancel button caption is given only when there is an OK callback. A plain notice such
        /// as ShowErrorMessageBox, which sets none, gets no Cancel caption.
        /// </summary>
        public override string GetCancelCaption()
        {
            return _Params.OKEvent != null ? Loc.GetString("Button_Cancel") : null;
        }

        /// <summary>
        /// A null CustomText returns null, meaning no custom button caption.
        /// </summary>
        public override string GetCustomButtomCaptionOrNull()
        {
            return _Params.CustomText;
        }

        public override void InitElemets(MyBundle state, UIElemetModelsViewCreator cr, IPopupPopupUIElemetsContextOwner owner)
        {
            base.InitElemets(state, cr, owner);
            // No label is created for null or empty text. When one is created, clicking it closes
            // the dialog through the owner.
            if (!string.IsNullOrEmpty(_Params.Text))
            {
                _Text = new LabelModel(this, Creater.RootGroup, _Params.Text, true, true, false);
                _Text.AddtOnClick(() =>
                {
                    owner.IPopupPopupUIElemetsContextOwner_Close();
                });
            }
        }

        /// <summary>
        /// Runs the OK callback if one was given and returns EResult.Normal in both cases.
        /// </summary>
        public override EResult DoSelfOK(bool isHardwareKey)
        {
            if (_Params.OKEvent != null)
                _Params.OKEvent();
            return EResult.Normal;
        }

        public override bool DoCustomButton()
        {
            if (_Params.CustomEvent != null)
                _Params.CustomEvent();
            // The custom callback runs before the base implementation decides the return value.
            return base.DoCustomButton();
        }

        public void OnAdOpened()
        {
        }
        public void OnAdsLoaded()
        {
        }

        /// <summary>
        /// Error notice with the localized error caption. Since no OKEvent is set, it has no Cancel
        /// caption.
        /// </summary>
        public static void ShowErrorMessageBox(string err)
        {
            DialogParams dp = new DialogParams();
            dp.Caption = Loc.GetString("Caption_Error");
            dp.Text = err;
            UicApi.Owner.PopupBaseUIElemetsDlg(EUIElementsDialogID.MessageBox, dp);
        }

        static public void ShowMessageBox(string caption, string text, CPC.CpcApi.SimpleHandler okEvent)
        {
            DialogParams p = new DialogParams();
            p.Caption = caption;
            p.Text = text;
            p.OKEvent = okEvent;
            UicApi.Owner.PopupBaseUIElemetsDlg(EUIElementsDialogID.MessageBox, p);
        }

        /// <summary>
        /// When true, closing skips the confirmation, but only while nothing is recording.
        /// </summary>
        public static bool _bForceCloseWithoutDialog = false;
        public static void CloseApplicationDialog()
        {
            bool bRecording = CPC.Engines.Main.IsAnyRecords();

            // Closes at once only when nothing is recording and either the force flag is set or
            // the exit-dialog option is off. Any active recording always asks first. For example,
            // with the force flag true and a recording running, the confirmation still appears and
            // its text asks about stopping the recording. Its OK callback performs the same close
            // as the direct path.
            if ((_bForceCloseWithoutDialog || !CPC.UIOptions.ExitDialog) && !bRecording)
            {
                MainLifeCycle._m.DoCloseApplication();
                return;
            }

            string error_text = Loc.GetStringApp(bRecording ? "DoYouWishToStopRecordAndExitFromGarroDor" : "Do you want to exit from GarroDor");
            DialogParams p = new DialogParams();
            p.Caption = Loc.GetString("Caption_Confirmation");
            p.Text = Loc.GetStringApp(bRecording ? "DoYouWishToStopRecordAndExitFromGarroDor" : "Do you want to exit from GarroDor");
            p.OKEvent = () => {
                MainLifeCycle._m.DoCloseApplication();
            };
            UicApi.Owner.PopupBaseUIElemetsDlg(EUIElementsDialogID.MessageBox, p);
        }

        public static bool TestErrorMessageText()
        {
            string txt = null;
            if (txt != null)
            {
                ShowErrorMessageBox(txt);
            }

            return !string.IsNullOrEmpty(txt);
        }
    }
}
