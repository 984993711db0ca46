namespace Providers.OTTBase
{
    /// <summary>
    /// Opens the session of a service; a failure (no session, or an error text from the
    /// service) goes to the login error handling of the manager.
    /// </summary>
    public class LoginBaseCommand : ApiCommand
    {
        public LoginBaseCommand(ApiManagerBase api)
            : base(api)
        {
        }

        internal override bool IsSessionRequired()
        {
            return false;
        }

        internal override string GetApiCommandCaption()
        {
            return "Login";
        }

        protected virtual Session ParseResult(string text, out string err)
        {
            err = "";
            return new Session();
        }

        public override bool ApplyResult(string text, out bool repeat)
        {
            repeat = false;
            string err;
            Session s = ParseResult(text, out err);
            if (s != null && string.IsNullOrEmpty(err))
            {
                ApiManagerBase.OnLoginOK(s);
                return true;
            }
            ApiManagerBase.OnLoginFailed(string.IsNullOrEmpty(err) ? "Login error" : err);
            return false;
        }

        public override void OnError(string err, ref bool repeat)
        {
            base.OnError(err, ref repeat);
            ApiManagerBase.OnLoginFailed(err);
        }
    }
}
