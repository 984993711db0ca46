/*
 * Logs in by calling player_api.php with no action and reading the top-level fields. A missing
 * auth field, an auth other than 1, or a status other than Active each fail with their own
 * message; otherwise an empty Session is returned.
 */
using Providers.OTTBase;
using Providers.Stalker.API;

namespace Providers.XtreamCodes
{
	/// <summary>
	/// player_api.php without an action: user_info.auth is 1 for a good account, and its status
	/// must be Active.
	/// </summary>
	class LoginCommand : LoginBaseCommand
	{
		internal LoginCommand(XtreamCodesApiManager api)
			: base(api)
		{
		}

		protected override string MakeUrl()
		{
			return ((XtreamCodesApiManager)ApiManagerBase).MakeApiUrl(null);
		}

		protected override Session ParseResult(string text, out string err)
		{
			DataItems j = new DataItems(text, "no items");
			string auth;
			if (!j.Recognized || !j.Top.TryGetValue("auth", out auth))
			{
				err = "Answer not recognized";
				return null;
			}
			if (auth != "1")
			{
				err = "Incorrect login or password";
				return null;
			}
			string status;
			// A missing or empty status is accepted.
			if (j.Top.TryGetValue("status", out status) && status != "" && status != "Active")
			{
				err = "Account " + status;
				return null;
			}
			err = "";
			return new Session();
		}
	}
}
