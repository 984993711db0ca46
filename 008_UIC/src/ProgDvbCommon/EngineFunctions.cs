using System.Collections.Generic;
using BaseEngine;
using BaseTypes;

namespace ProgDvbCommon
{
    /// <summary>
    /// What the stream itself tells about the playing channel (name, genre, radio or TV), for
    /// URLs opened by hand.
    /// </summary>
    public static class EngineFunctions
    {
        /// <summary>
        /// The side that keeps the channels (CPC.CPCMainManager).
        /// </summary>
        public interface IChannelInformationFromStreamOwner
        {
            /// <summary>
            /// The playing channel got details from its stream; addToList asks for it to be put
            /// into the user's list.
            /// </summary>
            void IChannelInformationFromStreamOwner_OnChannelUpdated(Channel ch, bool addToList);
        }

        static readonly HashSet<string> _Handled = new HashSet<string>();

        /// <summary>
        /// Forgets which URLs got their details, so the next one opened is handled again.
        /// </summary>
        public static void ResetChannelTextInfoHistory()
        {
            lock (_Handled)
            {
                _Handled.Clear();
            }
        }

        /// <summary>
        /// The engine read the stream's own description of the playing channel.
        /// </summary>
        public static void OnChannelInformationFromStream(ChannelTextInfo info, IChannelInformationFromStreamOwner owner, CPC.Engines.HybridTimeShift ts)
        {
            // FILL: caller ProgDvbEngineGraph.cs:552 (UI thread, owner CPCMainManager._m, ts
            // HybridTimeShift._m). For the current channel (CPC.Engines.Main.GetCurrentChannel(),
            // same as info.m_Channel) whose URL is not in _Handled yet: set its caption from
            // info.m_Name when it has none (or it is the URL), mark it radio when
            // m_bAudioPresent && !m_bVideoPresent, remember the URL in _Handled, and call
            // owner.IChannelInformationFromStreamOwner_OnChannelUpdated(ch,
            // CPC.UI.OpenUrlManager.bCurrentAddChannelToList). A clip (info.IsClip()) makes the
            // timeshift bar treat the playback as a file (ts raises AfterTimeShiftStateChanged).
            throw new System.NotImplementedException("FILL");
        }
    }
}
