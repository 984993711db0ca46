// Part of the replacement of the provider services for local runs: the sessions, challenges and
// stream tokens that the services issue and later require (kept in memory, with an end time).

using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

namespace ProviderServer
{
    sealed class Token
    {
        public string Value = "", Kind = "", Provider = "", Login = "";
        public DateTime Expires;
        /// <summary>Set when a login has been checked for this token (Stalker handshake tokens).</summary>
        public bool Authorized;
        public readonly Dictionary<string, string> Data = new Dictionary<string, string>();

        public string Get(string key)
        {
            string v;
            return Data.TryGetValue(key, out v) ? v : "";
        }
    }

    static class Tokens
    {
        /// <summary>Kinds: a login session, a login challenge, a stream link.</summary>
        public const string SESSION = "session", CHALLENGE = "challenge", STREAM = "stream";

        static readonly Dictionary<string, Token> g_Tokens = new Dictionary<string, Token>();

        public static Token Issue(string kind, string provider, string login, TimeSpan ttl)
        {
            Token t = new Token { Value = NewId(), Kind = kind, Provider = provider, Login = login ?? "", Expires = DateTime.UtcNow + ttl };
            lock (g_Tokens)
                g_Tokens[t.Value] = t;
            return t;
        }

        /// <summary>The token of this kind and service, or null when unknown, expired or revoked.</summary>
        public static Token Find(string kind, string provider, string value)
        {
            if (string.IsNullOrEmpty(value))
                return null;
            lock (g_Tokens)
            {
                Token t;
                if (!g_Tokens.TryGetValue(value, out t))
                    return null;
                if (t.Expires <= DateTime.UtcNow)
                {
                    g_Tokens.Remove(value);
                    return null;
                }
                return t.Kind == kind && t.Provider == provider ? t : null;
            }
        }

        /// <summary>Session tokens of a service whose login is set (for keys that name no session).</summary>
        public static List<Token> Sessions(string provider)
        {
            List<Token> res = new List<Token>();
            lock (g_Tokens)
            {
                foreach (Token t in g_Tokens.Values)
                    if (t.Kind == SESSION && t.Provider == provider && t.Expires > DateTime.UtcNow)
                        res.Add(t);
            }
            return res;
        }

        public static void Revoke(string value)
        {
            if (string.IsNullOrEmpty(value))
                return;
            lock (g_Tokens)
                g_Tokens.Remove(value);
        }

        public static string NewId()
        {
            return Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant();
        }

        public static string Md5(string s)
        {
            return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(s ?? ""))).ToLowerInvariant();
        }

        public static bool SameHex(string a, string b)
        {
            return string.Equals(a ?? "", b ?? "", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// A stream link token for a channel or film file; the stream route requires it.
        /// </summary>
        public static string StreamUrl(string baseUrl, string provider, string login, string item, string ext, DateTime startUtc, string extraQuery = "")
        {
            Token t = Issue(STREAM, provider, login, TimeSpan.FromHours(6));
            t.Data["item"] = item;
            string url = string.Format("{0}/stream/{1}/{2}.{3}?t={4}", baseUrl, provider, item, ext, t.Value);
            if (startUtc != DateTime.MinValue)
            {
                t.Data["start"] = Data.Unix(startUtc).ToString();
                url += "&start=" + Data.Unix(startUtc);
            }
            return url + extraQuery;
        }
    }
}
