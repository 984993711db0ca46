using BaseEngine;
using BaseEngineCP;

namespace CPC.Engines
{
    /// <summary>
    /// Connection state of one graph (Main.GetCurrentState). Every change of the state is also
    /// announced through GraphStatus.OnPlaybackStatusChanged.
    /// </summary>
    public class PlaybackState : GraphStatus
    {
        public PlaybackState(GraphID id)
        {
            GraphID = id;
        }

        public override void SetErrorFromProvider(string s)
        {
            lock (_Sync)
            {
                _bErrorFromProviders = true;
                _Extra = s ?? "";
            }
        }

        public override void SetState(ENetworkConnectionStatus state, int buffering)
        {
            bool changed;
            lock (_Sync)
            {
                changed = _State != state;
                _State = state;
                _Buffering = buffering;
            }
            if (changed)
                DoPlaybackStatusChanged(state);
        }

        /// <summary>
        /// The state as the user sees it: the localized state name ("state_" + name), with the
        /// buffer level while buffering and the peers count when known, and the provider's error
        /// text after an error.
        /// </summary>
        public string GetNetworkTextState(ENetworkConnectionStatus state, int buffering, int peers)
        {
            string s = Loc.GetString("state_" + state.ToString());
            if (state == ENetworkConnectionStatus.Buffering && buffering > 0)
                s += " " + buffering.ToString() + "%";
            if (peers >= 0 && state != ENetworkConnectionStatus.Offline)
                s += " (" + peers.ToString() + ")";
            lock (_Sync)
            {
                if ((int)state < 0 && _bErrorFromProviders && !string.IsNullOrEmpty(_Extra))
                    s += "\n" + _Extra;
            }
            return s;
        }
    }
}
