/*
 * Static helpers for licence state. They provide a status text for display, a gate that decides
 * whether a paid feature may run (showing an upgrade or registration prompt otherwise), and key
 * activation through an online server. TryAutoupdateKey and ManualActivation both send a
 * ServerRequestParams through UiServerRequest, read the ResultKey it holds afterwards and pass it
 * to the engine's Reg_Set. The engine's answer chooses between an error message and the success
 * message.
 */
using System;
using System.Text;
using Tools;
using ProgDvbCommon.Registration;
using CPC;
using UIC.UIManager;
using UIC.PopupDialogs;
using CPC.Helpers;
using BaseEngine;
using ServerRequestParams = ProgDvbCommon.Registration.OnlineActivation.ServerRequestParams;

namespace CPC.UI
{
    public class ProVersionRegistration
    {
        /// <summary>
        /// Returns an empty string when engine info is unavailable or the licence is free.
        /// Otherwise it returns a localized text for each registration state, with the trial text
        /// formatted with m_TrialDays; any other state also gives an empty string.
        /// </summary>
        public static string GetRegistrationTextStatus()
        {
            AboutEngineInfo about = UIC.Engines.ProgEngine.EngineParamsCache.GetAboutEngineInfo();
            if (about == null)
                return "";
            if (about.m_LicenceType == ELicenceType.Free)
            {
                return "";
            }
            string Text  = "";
            switch (about.m_RegistrationState)
            {
            case ERegistrationState.Registered:
                // When m_bActivedButNotProvTV is set, a registered state still shows the
                // invalid-licence text.
                if (!about.m_bActivedButNotProvTV)
                    Text  = Loc.GetString("Registration_Registered");
                else
                    Text = Loc.GetString("Registration_InvalidLicense");

                break;
            case  ERegistrationState.Trial :
                Text = String.Format(Loc.GetString("Registration_Trial"), about.m_TrialDays);
                break;

            case ERegistrationState.NotRegistered :
                Text = Loc.GetString("Registration_InvalidLicense");
                break;
            }
            return Text;
        }
        /// <summary>
        /// Returns true when the caller may proceed. On non-Windows platforms the purchase menu is
        /// the gate: if purchasing is not possible the feature is allowed, otherwise the upgrade
        /// dialog opens and false is returned. On Windows the engine licence decides.
        /// </summary>
        public static bool CheckAndShowLimitMessage()
        {
            if (CPC.Customization.GlobalUI.CpcPlatform != CPC.Customization.ECpcPlatform.Window)
            {
                if (!PurchasesManager.IsPossibleMenu)
                    return true;

                ShowDialogAndDoPurchase();
                return false;
            }

            AboutEngineInfo about = UIC.Engines.ProgEngine.EngineParamsCache.GetAboutEngineInfo();

            // Allowed only for a paid licence that is not NotRegistered and does not have
            // m_bActivedButNotProvTV set.
            if (about.m_LicenceType != ELicenceType.Free && !about.m_bActivedButNotProvTV && about.m_RegistrationState != ERegistrationState.NotRegistered)
                return true;

            // Free licence: a confirmation box whose accept action opens the update page. Any
            // other refusal: an error box whose action leads to the registration screen.
            if (about.m_LicenceType == ELicenceType.Free)
            {
                string caption2 = Loc.GetString("ThisFunctionNotSupportedInThisVersion") + "\n" + Loc.GetString("DoYouWantInstallGarroDorProfessional");
                UIC.PopupDialogs.MessageBox.ShowMessageBox(Loc.GetString("Caption_Confirmation"), caption2, delegate ()
                {
                    CpcApi.Owner.System_OpenUrl(StartUrls.MeldaTra_Com_Update);
                }
                );
            }
            else
                UIC.PopupDialogs.MessageBox.ShowMessageBox(Loc.GetString("Caption_Error"),
                                                     Loc.GetString("Registration_Invalid_or_expired_license"), ShowRegistrationDialog);
            return false;
        }

      
        public static void ShowDialogAndDoPurchase()
        {
            PurchasesManager._m.DoUpgradeDialog(Loc.GetString("ThisFunctionNotSupportedInThisVersion"));
        }

        public static void ShowRegistrationDialog()
        {
            // Switches the main UI to the registration page with no video panel.
            MainUIManager._m.IUIMainApi_SwitchMode(ELeftPanelMode.AppRegistration,
                                                                   EVideoPanelMode.NoneNone, new MenuPanelInitParams());
        }
	

        /// <summary>
        /// Passes the UI options ini to the online activation request. The server call sets
        /// hid_blocked, and callers show the returned string as the error text.
        /// </summary>
        public static string UiServerRequest(ServerRequestParams requestParams, ref bool hid_blocked)
        {
            return OnlineActivation._m.ServerRequest(UIOptions.Ini, requestParams, ref hid_blocked);
        }
	

		/// <summary>
		/// Silent renewal attempt that returns true only when the engine accepts the new key. It
		/// goes ahead only for a paid, non-DemoBlock licence that is neither registered nor
		/// expired, with a stored OldHID and Owner, and at least two hours after the last recorded
		/// attempt.
		/// </summary>
		public static bool TryAutoupdateKey()
		{
            EngineRegistrationState reg = UIC.UicApi.Owner.GetAdcEngines().GetEnginePlatformApi().Reg_GetStatus();
            if (reg == null)
                return false;

			// The double negation bails out for free or DemoBlock licences and for the
			// sIsRegistered or sLicenseExpired states.
			if (!(reg.m_LicenceType != ELicenceType.Free && EngineRegistrationState.ELongRegistrationState.sIsRegistered != reg.m_LongState && reg.m_LicenceType != ELicenceType.DemoBlock &&
                  EngineRegistrationState.ELongRegistrationState.sLicenseExpired != reg.m_LongState))
				return false;
           

            // Only an initial value; LoadLastSettings assigns it through the out parameter.
            DateTime tryAutoupdateKeyTime = DateTime.Now;
			ServerRequestParams requestParams = new ServerRequestParams();
			requestParams.IsFirstActivation = false;
			requestParams.HID               = reg.m_HardwareID;

			OnlineActivation.LoadLastSettings(UIOptions.Ini, ref requestParams, out tryAutoupdateKeyTime);
			// Example: an attempt recorded 90 minutes ago stops here; one recorded 3 hours ago
			// goes on to the server.
			if (string.IsNullOrEmpty(requestParams.OldHID) || string.IsNullOrEmpty(requestParams.Owner)
			    || (DateTime.Now - tryAutoupdateKeyTime) < TimeSpan.FromHours(2))
				return false;

			bool ret_hid_blocked = false;
			string errorStr      = UiServerRequest(requestParams, ref ret_hid_blocked);

			// No key means the request gave nothing usable; in this silent path neither the error
			// text nor the blocked flag is shown.
			if (string.IsNullOrEmpty(requestParams.ResultKey))
				return false;

            EngineRegistrationParams args = new EngineRegistrationParams();
            args.m_Key  = requestParams.ResultKey;
            args.m_Name = reg.m_Name;
            EngineRegistrationParams.EResult errorCode = UIC.UicApi.Owner.GetAdcEngines().GetEnginePlatformApi().Reg_Set(args);

            // Settings are saved in both outcomes, with false passed for a rejected key and true
            // otherwise.
            if (errorCode == EngineRegistrationParams.EResult.InvalidRegistrationKey)
            {
                OnlineActivation.SaveLastSettings(UIOptions.Ini, requestParams, false);
                UIC.PopupDialogs.MessageBox.ShowMessageBox(Loc.GetString("Caption_Error"), Loc.GetString("Registration_InvalidLicense"), null);
            }
            else
            {
                OnlineActivation.SaveLastSettings(UIOptions.Ini, requestParams, true);
                UIC.PopupDialogs.MessageBox.ShowMessageBox("", Registration_Key_is_correct(), null);
                return true;
            }

			return false;
		}

		public static string Registration_Key_is_correct()
		{
			return Loc.GetStringApp("Registration_Key_is_correct");
		}

        /// <summary>
        /// Interactive activation from user-entered fields. The key must pass IsCDID or IsShareit
        /// before any server request is made, and all text inputs are trimmed before sending.
        /// </summary>
        public static bool ManualActivation(string key, string email, string name, string hid, string oldHid)
        {
            bool atHid = OnlineActivation.IsCDID(key);
            bool atShareIt = OnlineActivation.IsShareit(key);
            if (!atHid && !atShareIt)
            {
                UIC.PopupDialogs.MessageBox.ShowErrorMessageBox(Loc.GetString("Registration_Invalid_Key"));
                return false;
            }

            ServerRequestParams requestParams = new ServerRequestParams();

            requestParams.CDID  = key.Trim();
            requestParams.Email = email.Trim();
            requestParams.Owner = name.Trim();
            requestParams.HID    = hid.Trim();
            requestParams.OldHID = oldHid.Trim();
            requestParams.IsFirstActivation = true;

            bool ret_hid_blocked = false;
            string error = UiServerRequest(requestParams, ref ret_hid_blocked);
            
            if (!string.IsNullOrEmpty(requestParams.ResultKey))
            {
                EngineRegistrationParams args = new EngineRegistrationParams();
                args.m_Name = name;
                args.m_Key = requestParams.ResultKey;
                EngineRegistrationParams.EResult errorCode = UIC.UicApi.Owner.GetAdcEngines().GetEnginePlatformApi().Reg_Set(args);
                if (errorCode == EngineRegistrationParams.EResult.InvalidRegistrationKey)
                    UIC.PopupDialogs.MessageBox.ShowErrorMessageBox(Loc.GetString("Registration_Invalid_Key"));
                else
                {
                    // The success message is queued to run asynchronously on the UI thread, and
                    // true is returned straight away.
                    CpcApi.Owner.Threads_AlwaysAsyncUIRun(
                        delegate()
                        {
                            UIC.PopupDialogs.MessageBox.ShowMessageBox("", Registration_Key_is_correct(), null);
                        }
                        );
                    return true;
                }
            }
            else
            {
                // Without a key, a blocked hardware ID offers to launch a mail link carrying the
                // hardware ID in its subject; any other failure shows the server's error text.
                if (ret_hid_blocked)
                {
                    UIC.PopupDialogs.MessageBox.ShowMessageBox(Loc.GetString("Caption_Confirmation"), Loc.GetString("Activation_HID_Is_Blocked_Mail"), delegate ()
                    {
                        try {
                            // A failure to start the mail handler is ignored.
                            System.Diagnostics.Process.Start("mailto://registration@vendor.example?subject=Unblock HID=" + hid);
                        } catch { }
                    });
                }
                else
                {
                    UIC.PopupDialogs.MessageBox.ShowErrorMessageBox(error);
                }
            }
            return false;
        }
    }
}
