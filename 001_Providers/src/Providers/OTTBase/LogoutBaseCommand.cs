/*
 * Ends a session. Do sends the logout request through the router only when a session is ready and
 * MakeUrl yields an address. Every way out forgets the session: no address, an answer or an error.
 */
namespace Providers.OTTBase
{
    /// <summary>
    /// Closes the session at the service (when the service has a logout request) and forgets it.
    /// </summary>
    public class LogoutBaseCommand : ApiCommand
    {
        public LogoutBaseCommand(ApiManagerBase api)
            : base(api)
        {
        }

        internal override bool IsSessionRequired()
        {
            return false;
        }

        internal override string GetApiCommandCaption()
        {
            return "Logout";
        }

        public override bool Do()
        {
            // An empty URL drops the session at once, whether there is no session or the service
            // has no logout request, and false tells the caller that no request was sent.
            string url = ApiManagerBase.IsSessionReady ? MakeUrl() : "";
            if (string.IsNullOrEmpty(url))
            {
                ApiManagerBase.ForgetSession();
                return false;
            }
            ApiManagerBase.DownloadRouter(url, this);
            return true;
        }

        public override bool ApplyResult(string text, out bool repeat)
        {
            repeat = false;
            ApiManagerBase.ForgetSession();
            return true;
        }

        public override void OnError(string err, ref bool repeat)
        {
            base.OnError(err, ref repeat);
            ApiManagerBase.ForgetSession();
        }
    }
}
