using VOD;

namespace Providers.OTTBase
{
    /// <summary>
    /// Reads the details of a film (description, seasons, files) into m_Film and hands it to the
    /// receiver.
    /// </summary>
    public class VodRequestFilmDetailsBaseCommand : ApiCommand
    {
        private VodSourceBase.OnReceiveFilmDetailsEventHandler m_Proc;
        private VodFilm _Film;

        public VodRequestFilmDetailsBaseCommand(ApiManagerBase api, VodSourceBase.OnReceiveFilmDetailsEventHandler proc, VodFilm film)
            : base(api)
        {
            m_Proc = proc;
            _Film = film;
        }

        protected VodFilm m_Film => _Film;

        internal override string GetApiCommandCaption()
        {
            return "Film details";
        }

        /// <summary>
        /// The film with its details, null with err when the answer cannot be read.
        /// </summary>
        protected virtual VodFilm ParseText(string text, out string err)
        {
            err = "";
            return _Film;
        }

        public override bool ApplyResult(string text, out bool repeat)
        {
            repeat = false;
            string err;
            VodFilm f = ParseText(text, out err);
            if (m_Proc != null)
                m_Proc(f ?? _Film, err);
            return f != null;
        }

        public override void OnError(string err, ref bool repeat)
        {
            base.OnError(err, ref repeat);
            if (m_Proc != null)
                m_Proc(_Film, err);
        }
    }
}
