using BaseEngine;
using BaseEngineCP;

namespace CPC.Engines.MP
{
    /// <summary>
    /// A media player of the platform (the host writes one per platform; ICpcOwnerApi creates
    /// it) that the engine falls back on for streams it does not play itself.
    /// </summary>
    public abstract class BaseUIPlayerImplementation
    {
        /// <summary>
        /// The side that gets the player's state and the surface events.
        /// </summary>
        public interface IMediaPlayerImpOwner
        {
            void IMediaPlayerImpOwner_SetState(bool sameThread, ENetworkConnectionStatus state, int buffering);
            IMySurfaceEvents IMediaPlayerImpOwner_GetVideoPanelOfPlayer();
            void IMediaPlayerImpOwner_SetErrorFromProvider(string extra);
        }

        /// <summary>
        /// What to play: the URL and, when the source wants one, the user agent.
        /// </summary>
        public class PlayParams
        {
            public string Url;
            public string UserAgent;

            public PlayParams(string url, string userAgent)
            {
                Url = url;
                UserAgent = userAgent;
            }
        }

        protected IMediaPlayerImpOwner _Owner;

        protected BaseUIPlayerImplementation(IMediaPlayerImpOwner owner)
        {
            _Owner = owner;
        }

        public abstract void Play(PlayParams p);
        public abstract void DoPlay();
        public abstract void DoPause();
        public abstract void MPStop();

        /// <summary>
        /// Releases the player for good; reason goes to the log.
        /// </summary>
        public abstract void DestroyMediaPlayer(string reason);
        public abstract void SetSurface(MySurfaceWrapper surface, bool fake);
        public abstract void OnDestorySurface();
        public abstract void SetVolume(float volume);
        public abstract IEqualizerImplementation GetOrCreaeteEqualizer(bool force, out bool isPossibleNow);
        public abstract void intSetVideoPanelInterface(IVideoPanelOfPlayer ipi);
    }
}
