using System;
using System.Collections.Generic;
using System.Net.Http;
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
        /// The address of the activation server in the options ([Registration] Server).
        /// </summary>
        public const string ServerKey = "Server";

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
        /// A CDID: five groups of six letters or digits joined by '-'
        /// (XXXXXX-XXXXXX-XXXXXX-XXXXXX-XXXXXX, as the registration page shows).
        /// </summary>
        public static bool IsCDID(string key)
        {
            if (string.IsNullOrEmpty(key))
                return false;
            return Regex.IsMatch(key.Trim(), "^[0-9A-Za-z]{6}(-[0-9A-Za-z]{6}){4}$");
        }

        /// <summary>
        /// A key bought through the reseller's shop. Nothing in the program defines the format of
        /// those keys, so no key is taken for one; such a key cannot be activated here.
        /// </summary>
        public static bool IsShareit(string key)
        {
            return false;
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
        /// Asks the activation server (its address in the options) for a key: p.ResultKey is set
        /// only when the server gives one; the error text is returned (null when none) and
        /// hidBlocked is set when the server blocked the hardware ID.
        /// </summary>
        public string ServerRequest(NetIniFile ini, ServerRequestParams p, ref bool hidBlocked)
        {
            p.ResultKey = "";
            string server = ini.ReadString(Section, ServerKey, "");
            if (string.IsNullOrEmpty(server))
                return CPC.Loc.GetString("Activation_NoServer");
            try
            {
                Dictionary<string, string> form = new Dictionary<string, string>();
                form["first"] = p.IsFirstActivation ? "1" : "0";
                form["cdid"] = p.CDID ?? "";
                form["email"] = p.Email ?? "";
                form["owner"] = p.Owner ?? "";
                form["hid"] = p.HID ?? "";
                form["oldhid"] = p.OldHID ?? "";
                string answer;
                using (HttpClient client = new HttpClient())
                {
                    client.Timeout = TimeSpan.FromSeconds(20);
                    using (HttpResponseMessage r = client.PostAsync(server, new FormUrlEncodedContent(form)).GetAwaiter().GetResult())
                    {
                        if (!r.IsSuccessStatusCode)
                            return string.Format("{0} {1}", (int)r.StatusCode, r.ReasonPhrase);
                        answer = r.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                    }
                }
                // The answer is "name=value" lines: result (ok / refused), key, message, hidblocked.
                Dictionary<string, string> v = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                foreach (string line in answer.Split('\n'))
                {
                    int i = line.IndexOf('=');
                    if (i > 0)
                        v[line.Substring(0, i).Trim()] = line.Substring(i + 1).Trim();
                }
                string result, key, message, blocked;
                v.TryGetValue("result", out result);
                v.TryGetValue("key", out key);
                v.TryGetValue("message", out message);
                if (v.TryGetValue("hidblocked", out blocked) && blocked == "1")
                    hidBlocked = true;
                if (string.Equals(result, "ok", StringComparison.OrdinalIgnoreCase) && !string.IsNullOrEmpty(key))
                {
                    p.ResultKey = key;
                    return null;
                }
                return string.IsNullOrEmpty(message) ? CPC.Loc.GetString("Registration_Invalid_Key") : message;
            }
            catch (Exception e)
            {
                UILog.Log("Activation request error: " + e.Message);
                return e.InnerException != null ? e.InnerException.Message : e.Message;
            }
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
