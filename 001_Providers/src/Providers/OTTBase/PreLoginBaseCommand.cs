/*
 * Runs the step before login. Subclasses override ParseResult to read the handshake answer, and a
 * parse failure or a transport error is reported to the API manager as a failed login.
 */
namespace Providers.OTTBase
{
    /// <summary>
    /// First login step of services with a challenge or handshake before the login itself.
    /// </summary>
    public class PreLoginBaseCommand : ApiCommand
    {
        public PreLoginBaseCommand(ApiManagerBase api)
            : base(api)
        {
        }

        internal override bool IsSessionRequired()
        {
            return false;
        }

        internal override string GetApiCommandCaption()
        {
            return "Prelogin";
        }

        /// <summary>
        /// The base accepts any answer. An override that returns false with an empty err is
        /// reported as "Login error".
        /// </summary>
        protected virtual bool ParseResult(string text, out string err)
        {
            err = "";
            return true;
        }

        public override bool ApplyResult(string text, out bool repeat)
        {
            repeat = false;
            string err;
            if (ParseResult(text, out err))
                return true;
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
