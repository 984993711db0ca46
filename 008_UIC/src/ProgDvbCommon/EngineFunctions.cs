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
            if (info == null)
                return;
            CPC.Engines.SetChannelParams p = CPC.Engines.Main.GetCurrentPlaybackParams();
            Channel ch = CPC.Engines.Main.GetCurrentChannel();
            if (ch == null || p == null)
                return;
            if (info.m_Channel != null && info.m_Channel.m_ID.CompareIDes(ch.m_ID) != 0 && info.m_Channel.m_Url != ch.m_Url)
                return;
            // a clip has a length: the timeshift bar shows it as a file
            if (info.IsClip() && ts != null)
                ts.OnPlaybackIsClip();

            // only a URL opened by hand learns its name from the stream, once
            if (p.Opeation != CPC.Engines.SetChannelParams.EOpeation.Url || string.IsNullOrEmpty(ch.m_Url))
                return;
            lock (_Handled)
            {
                if (!_Handled.Add(ch.m_Url))
                    return;
            }
            if (!string.IsNullOrEmpty(info.m_Name) && (string.IsNullOrEmpty(ch.m_Caption) || ch.m_Caption == ch.m_Url))
                ch.m_Caption = info.m_Name.Trim();
            if (!string.IsNullOrEmpty(info.m_Description) && string.IsNullOrEmpty(ch.m_Description))
                ch.m_Description = info.m_Description;
            if (info.m_bAudioPresent || info.m_bVideoPresent)
                Tools.ItvFunctions.SetChannelFakeAudioVideoPids(ch, info.m_bVideoPresent);
            if (owner != null)
                owner.IChannelInformationFromStreamOwner_OnChannelUpdated(ch, CPC.UI.OpenUrlManager.bCurrentAddChannelToList);
        }
    }
}
