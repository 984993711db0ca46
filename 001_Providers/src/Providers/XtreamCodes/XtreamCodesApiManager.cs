using System;
using BaseTypes;
using Providers.OTTBase;

namespace Providers.XtreamCodes
{
	/// <summary>
	/// The Xtream Codes panel API (player_api.php on the panel's host with username and password):
	/// the login checks the account (user_info.auth), the channel list and guide come from its
	/// actions; stream links are made by the client: {host}/live/{user}/{pass}/{id}.ts, and
	/// {host}/timeshift/{user}/{pass}/{minutes}/{yyyy-MM-dd:HH-mm}/{id}.ts for the archive.
	/// </summary>
	internal class XtreamCodesApiManager : ApiManagerBase
	{
		internal static XtreamCodesApiManager _m = new XtreamCodesApiManager();

		/// <summary>
		/// The panel's root (ApiServerUrl of the tuner) without a trailing slash.
		/// </summary>
		internal string GetHost()
		{
			OTTBaseProviderType pt = GetProviderType();
			string h = pt == null ? "" : (pt.ApiServerUrl ?? "");
			return h.TrimEnd('/');
		}

		/// <summary>
		/// player_api.php with the account, and "&amp;action=.." when an action is given.
		/// </summary>
		internal string MakeApiUrl(string action)
		{
			string url = string.Format("{0}/player_api.php?username={1}&password={2}", GetHost(), Uri.EscapeDataString(GetLogin()), Uri.EscapeDataString(GetPassword()));
			return string.IsNullOrEmpty(action) ? url : url + "&action=" + action;
		}

		protected override LoginBaseCommand MakeLoginCommand()
		{
			return new LoginCommand(this);
		}

		/// <summary>
		/// The link of the channel (its stream ID) at the time asked, made from the account; the
		/// panel checks it when the stream is opened.
		/// </summary>
		public override bool RequestUrl(OTTBaseProvider prov, GetUrlBaseParams prms, IGetUrlBaseCommandResult resultApi, bool forceNewSession)
		{
			Channel ch = prms.OriginalChannel;
			string id = ch.m_ID.OttID.AsString();
			string user = Uri.EscapeDataString(GetLogin());
			string pass = Uri.EscapeDataString(GetPassword());
			string url;
			if (prms.UtcStartTime == DateTime.MinValue)
			{
				url = string.Format("{0}/live/{1}/{2}/{3}.ts", GetHost(), user, pass, id);
			}
			else
			{
				int minutes = (int)Math.Max(1, (DateTime.UtcNow - prms.UtcStartTime).TotalMinutes);
				url = string.Format("{0}/timeshift/{1}/{2}/{3}/{4:yyyy-MM-dd:HH-mm}/{5}.ts", GetHost(), user, pass, minutes, prms.UtcStartTime, id);
			}
			m_Log.WriteLine("Stream URL: " + url);
			prms.CopyOfChannel.m_Url = url;
			resultApi.IGetUrlBaseCommandResult_OnFinish(prov, prms, url);
			return true;
		}
	}
}
