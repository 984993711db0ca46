using System;
using System.Text.RegularExpressions;
using BaseEngine;
using Tools;

namespace ProgDvbCommon.Registration
{
    /// <summary>
    /// Activation of a licence key over the vendor's activation server, and the last activation
    /// data kept in the options ([Registration] section).
    /// </summary>
    public class OnlineActivation
    {
        public static OnlineActivation _m = new OnlineActivation();

        const string Section = "Registration";

        /// <summary>
        /// What is sent to the activation server, and the key it answers with (ResultKey).
        /// </summary>
        public class ServerRequestParams
        {
            public bool IsFirstActivation = false;
            public string CDID = "";
            public string Email = "";
            public string Owner = "";
            public string HID = "";
            public string OldHID = "";
            /// <summary>
            /// The key the server gave; empty when it gave none.
            /// </summary>
            public string ResultKey = "";

            public ServerRequestParams()
            {
            }
        }

        /// <summary>
        /// A CDID: six groups of six letters or digits joined by '-'
        /// (XXXXXX-XXXXXX-XXXXXX-XXXXXX-XXXXXX, as the registration page shows).
        /// </summary>
        public static bool IsCDID(string key)
        {
            if (string.IsNullOrEmpty(key))
                return false;
            return Regex.IsMatch(key.Trim(), "^[0-9A-Za-z]{6}(-[0-9A-Za-z]{6}){4}$");
        }

        /// <summary>
        /// A key bought through the reseller's shop.
        /// </summary>
        public static bool IsShareit(string key)
        {
            // FILL: caller CPC/UI/ProVersionRegistration.cs:176 (ManualActivation accepts a key only
            // when IsCDID or IsShareit). The reseller's keys are the other accepted format; without
            // its definition no key of that format is recognised here (the check stays as written).
            throw new System.NotImplementedException("FILL");
        }

        /// <summary>
        /// Reads the last activation data (owner, e-mail, CDID, hardware IDs) and the time of the
        /// last automatic try.
        /// </summary>
        public static void LoadLastSettings(NetIniFile ini, ref ServerRequestParams p, out DateTime lastTry)
        {
            if (p == null)
                p = new ServerRequestParams();
            p.Owner = ini.ReadString(Section, "Owner", p.Owner ?? "");
            p.Email = ini.ReadString(Section, "Email", p.Email ?? "");
            p.CDID = ini.ReadString(Section, "CDID", p.CDID ?? "");
            p.OldHID = ini.ReadString(Section, "HID", p.OldHID ?? "");
            long ticks;
            if (long.TryParse(ini.ReadString(Section, "LastTry", ""), out ticks))
                lastTry = new DateTime(ticks);
            else
                lastTry = DateTime.MinValue;
        }

        /// <summary>
        /// Stores the activation data and the time of this try; the hardware ID is kept only when
        /// the key was accepted.
        /// </summary>
        public static void SaveLastSettings(NetIniFile ini, ServerRequestParams p, bool accepted)
        {
            ini.WriteString(Section, "Owner", p.Owner ?? "");
            ini.WriteString(Section, "Email", p.Email ?? "");
            ini.WriteString(Section, "CDID", p.CDID ?? "");
            if (accepted)
                ini.WriteString(Section, "HID", p.HID ?? "");
            ini.WriteString(Section, "LastTry", DateTime.Now.Ticks.ToString());
        }

        /// <summary>
        /// Asks the activation server for a key: p.ResultKey is set when it gives one; the error
        /// text is returned (null when none) and hidBlocked is set when the server blocked the
        /// hardware ID.
        /// </summary>
        public string ServerRequest(NetIniFile ini, ServerRequestParams p, ref bool hidBlocked)
        {
            // FILL: callers CPC/UI/ProVersionRegistration.cs UiServerRequest (ManualActivation,
            // TryAutoupdateKey). Send CDID, e-mail, owner, HID and old HID to the vendor's
            // activation server (its address from the options; the stand-in under stubs/ always
            // refuses) and read its answer: a key -> p.ResultKey; a refusal -> its message returned,
            // hidBlocked for a blocked hardware ID. Network errors return their message. Nothing here
            // may make up a key.
            throw new System.NotImplementedException("FILL");
        }

        /// <summary>
        /// The licence state as the registration page shows it.
        /// </summary>
        public static string GetRegistrationStatusString(ELicenceType licence, EngineRegistrationState.ELongRegistrationState state, int trialDays, bool activatedForThisApp)
        {
            switch (state)
            {
                case EngineRegistrationState.ELongRegistrationState.sIsRegistered:
                    return activatedForThisApp ? CPC.Loc.GetString("Registration_Registered") : CPC.Loc.GetString("Registration_InvalidLicense");
                case EngineRegistrationState.ELongRegistrationState.sIsTrial:
                    return string.Format(CPC.Loc.GetString("Registration_Trial"), trialDays);
                case EngineRegistrationState.ELongRegistrationState.sLicenseExpired:
                    return CPC.Loc.GetString("Registration_Invalid_or_expired_license");
                case EngineRegistrationState.ELongRegistrationState.sInvalidHardwareLicense:
                case EngineRegistrationState.ELongRegistrationState.sNoMoreHwdChanges:
                case EngineRegistrationState.ELongRegistrationState.sInvalidLicense:
                    return CPC.Loc.GetString("Registration_InvalidLicense");
            }
            return "";
        }
    }
}
