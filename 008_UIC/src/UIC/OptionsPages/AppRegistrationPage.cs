/*
 * Shows the registration status and a form for name, e-mail and key, and drives activation through
 * the page buttons. The engine's registration state is read once in the constructor. It then
 * decides which fields are editable, the OK caption, the custom button and whether cancel acts as
 * back. OK passes the form values, the hardware ID and the previously saved HID to manual
 * activation, and keeps the page open if that fails. The second custom button copies the hardware
 * ID to the clipboard.
 */
using System;
using System.Text;

using Tools;

using UIC.UIElemetModels;

namespace UIC.OptionsPages
{
    public class AppRegistrationPage : UIC.LeftMenuPages.LeftMenuPageModelContext
    {
        LabelModel _State;
        TextBoxModel _Name;
        TextBoxModel _Email;
        TextBoxModel _Key;
        LabelModel _HardwareID;
        /// <summary>
        /// Previous hardware ID loaded from the saved activation settings; it is passed to
        /// activation along with the current one.
        /// </summary>
        string m_OldHid = "";
        BaseEngine.EngineRegistrationState _EngineState = null;
        /// <summary>
        /// Set when GetCustomButtomCaptionOrNull chooses the Buy caption, so that DoCustomButton
        /// takes the purchase-page branch.
        /// </summary>
        bool _bBuyOnCustomButton = false;

        public AppRegistrationPage(object parentView, UIC.UIElemetModels.MyBundle state, UIElemetModelsViewCreator cr)
            : base(state, cr)
        {
            // Snapshot of the engine's registration state; later calls read this object rather
            // than asking the engine again.
            _EngineState = UicApi.Owner.GetAdcEngines().GetEnginePlatformApi().Reg_GetStatus();
            _State = new LabelModel(this, Creater.RootGroup, "", false);
            UpdateState();

            Creater.CreateDivLiveView(Creater.RootGroup);
            ProgDvbCommon.Registration.OnlineActivation.ServerRequestParams p = new ProgDvbCommon.Registration.OnlineActivation.ServerRequestParams();
            DateTime lastreg;
            // Prefills name, e-mail and key from the last saved activation settings.
            ProgDvbCommon.Registration.OnlineActivation.LoadLastSettings(CPC.UIOptions.Ini, ref p, out lastreg);
            m_OldHid = p.OldHID;
            _Name = new TextBoxModel(this, Creater.RootGroup, CPC.Loc.GetString("ChName"), p.Owner, "Name");
            _Email = new TextBoxModel(this, Creater.RootGroup, "e-mail", p.Email, "Email");
            _Key = new TextBoxModel(this, Creater.RootGroup, CPC.Loc.GetString("Login_Key"), p.CDID, "Key");

            new LabelModel(this, Creater.RootGroup, "CDID (XXXXXX-XXXXXX-XXXXXX-XXXXXX-XXXXXX)", false);

            // Once the engine is registered, the fields are disabled so the stored name, e-mail
            // and key cannot be edited.
            bool bNameEMailFree = _EngineState.m_LongState == BaseEngine.EngineRegistrationState.ELongRegistrationState.sIsRegistered;

            _Name.SetMinWidthID(ESetMinWidthIDParam.TextBoxLongWidth);
            _Key.SetMinWidthID(ESetMinWidthIDParam.Screen08);
            _Email.SetMinWidthID(ESetMinWidthIDParam.TextBoxLongWidth);
        
            _Name.Enable(!bNameEMailFree);
            _Key.Enable(!bNameEMailFree);
            _Email.Enable(!bNameEMailFree);

            Creater.CreateDivLiveView(Creater.RootGroup);

            _HardwareID = new LabelModel(this, Creater.RootGroup, "HID: " + _EngineState.m_HardwareID, true, false, false);
        }

        /// <summary>
        /// Leaves the status empty when the engine info cache returns nothing; otherwise the status
        /// string also depends on whether activation covers the provider TV part.
        /// </summary>
        public void UpdateState()
        {
            BaseEngine.AboutEngineInfo aboutinfo = Engines.ProgEngine.EngineParamsCache.GetAboutEngineInfo();
            string s = "";
            if (aboutinfo != null)
            {
                s = ProgDvbCommon.Registration.OnlineActivation.GetRegistrationStatusString(_EngineState.m_LicenceType, _EngineState.m_LongState, _EngineState.m_TrialDays, !aboutinfo.m_bActivedButNotProvTV);
            }
            _State.SetText(s);
        }

        public override string GetCaption()
        {
            return CPC.Loc.GetString("Registration");
        }

        public override string GetOKButtomCaptionOrNull()
        {
            // Registered engines get NO_OK_BUTTON; any other state gets the Activation caption.
            return _EngineState.m_LongState == BaseEngine.EngineRegistrationState.ELongRegistrationState.sIsRegistered ? NO_OK_BUTTON : CPC.Loc.GetString("Activation");
        }

        public override string GetSecondCustomButtomCaptionOrNull()
        {
            return CPC.Loc.GetString("Copy");
        }

        public override string GetCustomButtomCaptionOrNull()
        {
            // An existing activation key takes priority and offers a relation reset; otherwise
            // invalid or trial licenses offer Buy, and any other state shows no custom button.
            if (ProgDvbCommon.Registration.ActivationBinKeyAccess.IsKeyExists()) return CPC.Loc.GetString("Relation reset");
            if (_EngineState.m_LongState == BaseEngine.EngineRegistrationState.ELongRegistrationState.sInvalidLicense ||
                _EngineState.m_LongState == BaseEngine.EngineRegistrationState.ELongRegistrationState.sIsTrial)
            {
                _bBuyOnCustomButton = true;
                return CPC.Loc.GetString("Buy");
            }
            return null;
        }

        public override bool IsCancelBackButton()
        {
            return _EngineState.m_LongState == BaseEngine.EngineRegistrationState.ELongRegistrationState.sIsRegistered;
        }

        public override bool DoCustomButton()
        {
            if (_bBuyOnCustomButton)
            {
                CPC.CpcApi.Owner.System_OpenUrl(CPC.Helpers.StartUrls.RemoveAdsPage);
            }
            else if (ProgDvbCommon.Registration.ActivationBinKeyAccess.DeleteKey() == true)
            {
                PopupDialogs.MessageBox.ShowMessageBox("", CPC.Loc.GetStringApp("Result_Your_must_restart"), null);
            }
            else
            {
                UicApi.Owner.GetUiSoundApi().PlayError(); 
            }

            ProgDvbCommon.Registration.ActivationBinKeyAccess.DeleteKey();
            return false;
        }

        public override bool DoSecondCustomButton()
        {
            // Copies the hardware ID held in the constructor's snapshot, the same value shown in
            // the HID label.
            UicApi.Owner.GetOSDepended().SetClipboardLine(_EngineState.m_HardwareID);
            return true;
        }      

        /// <summary>
        /// Returns NoClose when manual activation reports failure, so the user can correct the
        /// entries.
        /// </summary>
        public override EResult DoSelfOK(bool isHardwareKey)
        {
            if (CPC.UI.ProVersionRegistration.ManualActivation(
                    _Key.GetValueFromUI(),
                    _Email.GetValueFromUI(),
                    _Name.GetValueFromUI(),
                    _EngineState.m_HardwareID, m_OldHid) == false)
                return EResult.NoClose;
           
            return EResult.Normal;
        }

    }

}
