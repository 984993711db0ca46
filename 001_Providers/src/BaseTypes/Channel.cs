using System;
using System.Collections.Generic;

namespace BaseTypes
{
    /// <summary>
    /// One channel of the channel list: identity, tuning and stream data the engine needs, and the
    /// list's own settings for it. The m_ fields are the ones the engine text and the list files
    /// carry.
    /// </summary>
    public class Channel
    {
        public enum EScannerTag
        {
            eDeletedChannel = 1,
        }

        public ChannelID m_ID;
        public ETunerTypes m_TunerType;

        public string m_Caption = "";
        public string m_ProviderName = "";
        public string m_NetworkName = "";
        public string m_Url = "";
        public string m_LogoUrl = "";

        public int m_Frequency;
        public int m_SymbolRate;
        public bool m_IsVertPol;
        public DvbModulationPack m_DvbModulationPack;
        public S2ExtParams m_S2Ext;

        public ushort m_TID;
        public ushort m_NID;
        public ushort m_PMT_PID;
        public ushort m_PCR_PID;
        public ushort m_ECM_PID;
        public ushort m_VideoPID;
        public ushort m_ItvCodePage;
        public ushort m_SubChannelID;
        public EVideoFormatType m_VideoFormat;
        public ChannelLngStream[] m_LngStreams;
        public sbyte m_rawCurrentAudio;
        public sbyte m_rawCurrentSubtitle;
        public byte m_ChannelMask;

        public EChFlags m_Flags;
        public EUserChangedFlags m_UserChangedFlags;
        public byte m_Favorites1_9;
        uint m_FavoritesHigh;
        public int m_ChannelNumber;
        public ushort m_OrigenalChannelNumber;
        public ushort m_IndexInSourceList;
        public ushort m_ChCounter;
        public byte m_PlaybackTag;

        public Ratio m_Ratio;
        public ELetterBox m_LetterBox;
        public E3DFormat m_3DFormat;
        public int m_Zoom;

        public TimeSpan m_EpgShift;
        public EpgAlias m_EpgAlias;
        /// <summary>
        /// Archive depth in hours; 0xFFFF is unlimited. ArchiveRecordTime reads and writes it.
        /// </summary>
        public ushort m_rawArchiveRecordTime;
        public ECatchupType m_CatchupType;
        public List<AdditionLink> m_AdditionLinks;

        public EScannerTag m_ScannerTag;
        public int m_TempPositionInTree;

        ChannelDescription m_Ext;

        const string DelayedUrl = "delayed://";

        /// <summary>
        /// URL of a channel whose stream address the provider gives only when it is opened.
        /// </summary>
        public static string GetDelayedUrl()
        {
            return DelayedUrl;
        }

        /// <summary>
        /// False for an empty URL and for the delayed-URL placeholder.
        /// </summary>
        public static bool IsReadableUrl(string url)
        {
            return !string.IsNullOrEmpty(url) && !url.StartsWith(DelayedUrl, StringComparison.Ordinal);
        }

        public EChangesSourceType LogoSourceTypeByUser { get; set; }
        public EChangesSourceType EpgAliasSourceType { get; private set; }

        /// <summary>
        /// The logo is replaced unless it was set by a higher source than source.
        /// </summary>
        public void SetLogoUrl(EChangesSourceType source, string url)
        {
            if (source < LogoSourceTypeByUser)
                return;
            m_LogoUrl = url;
            LogoSourceTypeByUser = source;
        }

        /// <summary>
        /// The alias is replaced unless it was set by a higher source than source.
        /// </summary>
        public void SetEpgAlias(EChangesSourceType source, EpgAlias alias)
        {
            if (source < EpgAliasSourceType)
                return;
            m_EpgAlias = alias;
            EpgAliasSourceType = source;
        }

        /// <summary>
        /// TimeSpan.MaxValue means an unlimited archive. Set values are rounded up to whole hours.
        /// </summary>
        public TimeSpan ArchiveRecordTime
        {
            get
            {
                return m_rawArchiveRecordTime == 0xFFFF ? TimeSpan.MaxValue : TimeSpan.FromHours(m_rawArchiveRecordTime);
            }
            set
            {
                if (value <= TimeSpan.Zero)
                    m_rawArchiveRecordTime = 0;
                else if (value.TotalHours >= 0xFFFF)
                    m_rawArchiveRecordTime = 0xFFFF;
                else
                    m_rawArchiveRecordTime = (ushort)Math.Ceiling(value.TotalHours);
            }
        }

        /// <summary>
        /// One bit per favourites group. The low eight groups are m_Favorites1_9, which the engine
        /// carries.
        /// </summary>
        public uint Favorites
        {
            get { return m_Favorites1_9 | m_FavoritesHigh; }
            set
            {
                m_Favorites1_9 = (byte)value;
                m_FavoritesHigh = value & 0xFFFFFF00;
            }
        }

        public bool QuickIsFavorites => Favorites != 0;

        public void SetFavorites(int bitIndex, bool on)
        {
            uint mask = 1u << bitIndex;
            Favorites = on ? (Favorites | mask) : (Favorites & ~mask);
        }

        public bool IsFlag(EChFlags flag)
        {
            return (m_Flags & flag) != 0;
        }

        public void SetFlag(EChFlags flag, bool on)
        {
            if (on)
                m_Flags |= flag;
            else
                m_Flags &= ~flag;
        }

        public bool IsUserChangedFlag(EUserChangedFlags flag)
        {
            return (m_UserChangedFlags & flag) != 0;
        }

        public void SetUserChangedFlag(EUserChangedFlags flag, bool on)
        {
            if (on)
                m_UserChangedFlags |= flag;
            else
                m_UserChangedFlags &= ~flag;
        }

        public string m_Description
        {
            get { return m_Ext == null ? "" : m_Ext.m_Description; }
            set { Ext().m_Description = value ?? ""; }
        }

        public string m_IptvUserAgent
        {
            get { return m_Ext == null ? "" : m_Ext.m_IptvUserAgent; }
            set { Ext().m_IptvUserAgent = value ?? ""; }
        }

        public string m_IptvReferer
        {
            get { return m_Ext == null ? "" : m_Ext.m_IptvReferer; }
            set { Ext().m_IptvReferer = value ?? ""; }
        }

        ChannelDescription Ext()
        {
            if (m_Ext == null)
                m_Ext = new ChannelDescription();
            return m_Ext;
        }

        /// <summary>
        /// True when the channel has fields the engine's channel text does not carry and that go
        /// with ChannelExtFieldsParamsToJni: user agent, referrer or additional links.
        /// </summary>
        public bool IsAnyExtFields
        {
            get
            {
                return !string.IsNullOrEmpty(m_IptvUserAgent) || !string.IsNullOrEmpty(m_IptvReferer)
                    || (m_AdditionLinks != null && m_AdditionLinks.Count > 0);
            }
        }

        /// <summary>
        /// Tv with a video PID, Radio with an audio stream and no video, ArchiveSource for a
        /// played file, eOther otherwise.
        /// </summary>
        public EChannelType GetChannelType()
        {
            if (m_TunerType == ETunerTypes.ttFilename)
                return EChannelType.ArchiveSource;
            if (m_VideoPID != 0)
                return EChannelType.Tv;
            if (m_LngStreams != null)
            {
                foreach (ChannelLngStream s in m_LngStreams)
                {
                    if (s.m_StreamType == EStreamTypes.AudioMPEG2 || s.m_StreamType == EStreamTypes.MPEG1_LAYER3)
                        return EChannelType.Radio;
                }
            }
            return EChannelType.eOther;
        }

        public EImageIndex GetImageIndex()
        {
            switch (GetChannelType())
            {
                case EChannelType.Tv:
                    return EImageIndex.eimTV;
                case EChannelType.Radio:
                    return EImageIndex.AudioChannel;
                case EChannelType.ArchiveSource:
                    return EImageIndex.Mpg;
                default:
                    return EImageIndex.GeneralPlaylist;
            }
        }

        /// <summary>
        /// PID of the first teletext stream, or 0 when there is none.
        /// </summary>
        public int GetTeletextPid()
        {
            if (m_LngStreams != null)
            {
                foreach (ChannelLngStream s in m_LngStreams)
                {
                    if (s.m_StreamType == EStreamTypes.Teletext)
                        return s.m_Pid;
                }
            }
            return 0;
        }

        public void SetAudioIndex(int index)
        {
            m_rawCurrentAudio = (sbyte)index;
        }

        /// <summary>
        /// Copy with its own stream array, link list and description; the links themselves are
        /// shared.
        /// </summary>
        public Channel CloneMe()
        {
            Channel c = (Channel)MemberwiseClone();
            if (m_LngStreams != null)
                c.m_LngStreams = (ChannelLngStream[])m_LngStreams.Clone();
            if (m_AdditionLinks != null)
                c.m_AdditionLinks = new List<AdditionLink>(m_AdditionLinks);
            if (m_Ext != null)
                c.m_Ext = new ChannelDescription(m_Ext);
            return c;
        }
    }
}
