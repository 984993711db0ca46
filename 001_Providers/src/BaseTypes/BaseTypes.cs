/*
 * Defines electronic programme guide records and plain holders for channel, tuning and stream
 * data. EpgEventText packs a caption, description and additional description into one string and
 * splits it again with two stored lengths. EpgEvent keys such texts by a 32-bit language value,
 * keeps start time, duration and a 16-bit flags word, and writes and reads two binary layouts;
 * each layout must be read back with its matching loader. Genre names come from static lookup
 * arrays built on the first GetContentAsString call. ChannelLngStream reuses the same fields as
 * page numbers or CA data, depending on the stream type.
 */
namespace BaseTypes
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Text;
    using CrossPlatformCpp;

    /// <summary>
    /// Holds one language's guide text as a single string. The caption is the first m_CaptionLen
    /// characters, the description is the next m_DescriptionLen, and any remaining characters form
    /// the additional description.
    /// </summary>
    public class EpgEventText : IDisposable
    {
        internal string m_Text;
        internal int m_CaptionLen;
        internal int m_DescriptionLen;

        /// <summary>
        /// Math.Min keeps the caption within the text when the stored caption length is larger than
        /// the text.
        /// </summary>
        public string Caption => m_Text.Substring(0, Math.Min(m_CaptionLen, m_Text.Length));
        /// <summary>
        /// For example, with text "NewsToday", caption length 4 and description length 5, this
        /// returns "Today". An empty string is returned whenever the text is shorter than the two
        /// lengths together.
        /// </summary>
        public string Description => m_Text.Length < m_CaptionLen + m_DescriptionLen ? "" : m_Text.Substring(m_CaptionLen, m_DescriptionLen);
        /// <summary>
        /// Everything after caption and description. In the "NewsToday" example this is empty, and
        /// it is non-empty only when the text is longer than the two lengths combined.
        /// </summary>
        public string AdditionDescription => m_Text.Length < m_CaptionLen + m_DescriptionLen ? "" : m_Text.Substring(m_CaptionLen + m_DescriptionLen);

        public EpgEventText()
        {
            m_Text = string.Empty;
            m_CaptionLen = 0;
            m_DescriptionLen = 0;
        }
        public EpgEventText(string c, string d)
        {
            m_Text = c + d;
            m_CaptionLen = c.Length;
            m_DescriptionLen = d.Length;
        }
        public EpgEventText(string text, int captionLen, int descrLen)
        {
            m_Text = text;
            m_CaptionLen = captionLen;
            m_DescriptionLen = descrLen;
        }
        /// <summary>
        /// The description takes all characters after the caption, so AdditionDescription is always
        /// empty for texts built this way.
        /// </summary>
        public EpgEventText(string text, int captionLen)
        {
            m_Text = text;
            m_CaptionLen = captionLen;
            m_DescriptionLen = text.Length - captionLen;
        }
        /// <summary>
        /// The additional description has no stored length; it is recovered as whatever follows the
        /// first two parts.
        /// </summary>
        public EpgEventText(string c, string d, string adddescr)
        {
            m_Text = c + d + adddescr;
            m_CaptionLen = c.Length;
            m_DescriptionLen = d.Length;
        }

        /// <summary>
        /// After this, the properties above dereference a null string, so a disposed text must not
        /// be read again.
        /// </summary>
        public void Dispose()
        {
            m_Text = null;
        }
    }


    /// <summary>
    /// One guide entry: start time, duration, a flags word, and texts keyed by language value.
    /// </summary>
    public class EpgEvent : IDisposable
    {


        /// <summary>
        /// Keys are the UIntValue of a LanguageID.
        /// </summary>
        public Dictionary<UInt32, EpgEventText> Strings;
        public DateTime UtcTime;
        public TimeSpan Duration;
        /// <summary>
        /// Bits used in this class: 0x8000 archive, 0x4000 additional description present, 0x2000
        /// protected, 0x1F00 parental level. The low byte is a content code.
        /// </summary>
        public UInt16 m_ContentFlags;


        /// <summary>
        /// Fills the two static 256-entry arrays indexed by content code. The string array is
        /// consulted by GetContentAsString.
        /// </summary>
        private static void InitContentCodesMatrix()
        {
            // value N from table ETSI EN 300 468 v1.11.1 Content identification (content_nibble)
            Byte[] table = { 0x10, 0x11, 0x12, 0x13, 0x14, 0x15, 0x16, 0x17, 0x18, // Movie/Drama
                0x20, 0x21, 0x22, 0x23, 0x24,                                               // NewsCurentAffairs
                0x30, 0x31, 0x32, 0x33,                                                     // ShowGameShows
                0x40, 0x41, 0x42, 0x43, 0x44, 0x45, 0x46, 0x47, 0x48, 0x49, 0x4A, 0x4B,     // SportsSports
                0x50, 0x51, 0x52, 0x53, 0x54, 0x55,                                         // ChildrenYouth
                0x60, 0x61, 0x62, 0x63, 0x64, 0x65, 0x66,                                   // MusicBalletDance
                0x70, 0x71, 0x72, 0x73, 0x74, 0x75, 0x76, 0x77, 0x78, 0x79, 0x7A, 0x7B,     // ArtsCulture
                0x80, 0x81, 0x82, 0x83,                                                     // SocialPoitLegEconomics
                0x90, 0x91, 0x92, 0x93, 0x94, 0x95, 0x96, 0x97,                             // EducationScience
                0xA0, 0xA1, 0xA2, 0xA3, 0xA4, 0xA5, 0xA6, 0xA7,                             // LeisureHobbies
                0xB0, 0xB1, 0xB2, 0xB3 };
            // Paired with table by index. The loop below runs over this array's length, so both
            // arrays must keep the same number of entries in the same order.
            String[] fulltable = { "movie/drama",
                "detective/thriller",
                "adventure/western/war",
                "science fiction/fantasy/horror",
                "comedy",
                "soap/melodrama/folkloric",
                "romance",
                "serious/classical/religious/historical movie/drama",
                "adult movie/drama",
                "news/current affairs",
                "news/weather report",
                "news magazine",
                "documentary",
                "discussion/interview/debate",
                "show/game show",
                "game show/quiz/contest",
                "variety show",
                "talk show",
                "sports",
                "special event (Olympic Games, World Cup, etc.)",
                "sports magazines",
                "football/soccer",
                "tennis/squash",
                "team sports",
                "athletics",
                "motor sport",
                "water sport",
                "winter sports",
                "equestrian",
                "martial sports",
                "children's/youth programmes",
                "pre-school children's programmes",
                "entertainment programmes for 6 to14",
                "entertainment programmes for 10 to 16",
                "informational/educational/school programmes",
                "cartoons/puppets",
                "music/ballet/dance",
                "rock/pop",
                "serious music/classical music",
                "folk/traditional music",
                "jazz",
                "musical/opera",
                "ballet",
                "arts/culture",
                "performing arts",
                "fine arts",
                "religion",
                "popular culture/traditional arts",
                "literature",
                "film/cinema",
                "experimental film/video",
                "broadcasting/press",
                "new media",
                "arts/culture magazines",
                "fashion",
                "social/political issues/economics",
                "magazines/reports/documentary",
                "economics/social advisory",
                "remarkable people",
                "education/science/factual topics",
                "nature/animals/environment",
                "technology/natural sciences",
                "medicine/physiology/psychology",
                "foreign countries/expeditions",
                "social/spiritual sciences",
                "further education",
                "languages",
                "leisure hobbies",
                "tourism/travel",
                "handicraft",
                "motoring",
                "fitness and health",
                "cooking",
                "advertisement/shopping",
                "gardening",
                "original language",
                "black and white",
                "unpublished",
                "live broadcast" };
            // Clears every slot first, so codes not listed map to an empty string.
            for (int i = 0; i < 256; i++)
            {
                g_ContentStringMatrix[i] = string.Empty;
                g_contentCodesMatrix[i] = false;
            }
            for (int i = 0; i < fulltable.Length; i++)
            {
                // calculate targetcode, for lookup
                int targetCode = table[i];

                g_contentCodesMatrix[targetCode] = true;
                g_ContentStringMatrix[targetCode] = fulltable[i];
            }
            // Set last, so the flag is only true once both arrays are filled.
            g_contentCodesMatrixInited = true;
        }
        public DateTime UtcEndTime => UtcTime + Duration;


        public bool IsContentPresent => m_ContentFlags != 0;
        public bool IsCrypted => (m_ContentFlags & 0x2000)!=0; // PD_Protected
        /// <summary>
        /// True only when the whole low content byte equals 0xC0; the upper flag bits are ignored.
        /// </summary>
        public bool IsMetaText => (m_ContentFlags & 0xFF) == 0xC0;
        /// <summary>
        /// The setter clears bit 15 and sets it again only when value is true; all other bits are
        /// kept.
        /// </summary>
        public bool IsArchive { get { return (m_ContentFlags & 0x8000) != 0; } set { m_ContentFlags = (UInt16)((m_ContentFlags & 0x7FFF)); if (value) m_ContentFlags |= 0x8000; } }
        /// <summary>
        /// Parental level lives in bits 8–12. The setter clears those bits with 0xE0FF and ORs in
        /// value shifted by 8, so 5 becomes 0x0500. The value is not masked, so it must stay within
        /// 0–31 to leave bits 13–15 untouched.
        /// </summary>
        public int ParentControl { get { return (m_ContentFlags & 0x01F00) >> 8; } set { m_ContentFlags = (UInt16)((m_ContentFlags & 0xE0FF) | (value << 8)); } }

        public EpgEvent()
        {
            Strings = new Dictionary<UInt32, EpgEventText>();
            m_ContentFlags = 0;
        }


        /// <summary>
        /// The new event gets its own dictionary, but the EpgEventText objects are shared with this
        /// event. Disposing either event therefore empties the texts seen by the other.
        /// </summary>
        public EpgEvent Clone()
        {
            EpgEvent res = new EpgEvent();
            res.UtcTime = UtcTime;
            res.Duration = Duration;
            res.m_ContentFlags = m_ContentFlags;
            foreach (UInt32 key in Strings.Keys)
            {
                res.Strings.Add(key, Strings[key]);
            }
            return res;
        }


        /// <summary>
        /// Duration used both to build placeholder events and to recognise them later. Changing it
        /// makes placeholders created earlier no longer match IsGeneredForArchive.
        /// </summary>
        public static TimeSpan g_ArchiveListStep = TimeSpan.FromMinutes(60);

        /// <summary>
        /// Builds a placeholder entry of one step length. It has a single text under key 0xFEFE
        /// with empty content, which is the exact shape IsGeneredForArchive tests for.
        /// </summary>
        public static EpgEvent GenerationForFakeArchive(DateTime startTime)
        {
            var res = new EpgEvent();
            res.UtcTime = startTime;
            res.Duration = g_ArchiveListStep;
            res.Strings.Add(0xFEFE, new EpgEventText("",0));
            return res;
        }
        /// <summary>
        /// True only if all of these hold: the duration equals the current step, there is exactly
        /// one text, its key is 0xFEFE, and its content is empty.
        /// </summary>
        public bool IsGeneredForArchive
        {
            get
            {
                if (Duration != g_ArchiveListStep || Strings.Count != 1)
                    return false;
                EpgEventText evText;
                return Strings.TryGetValue(0xFEFE, out evText) && evText.m_Text == "";
            }
        }


        /// <summary>
        /// Always copies time, duration and flags from ev. It takes over ev's dictionary by
        /// reference only when the texts differ. The return value says whether the texts changed.
        /// </summary>
        public bool AddAndUpdate(EpgEvent ev)
        {
            bool val = false;
            UtcTime = ev.UtcTime;
            Duration = ev.Duration;
            m_ContentFlags = ev.m_ContentFlags;
            // A different number of languages counts as a change without comparing each entry.
            if (ev.Strings.Count == Strings.Count)
            {
                foreach (var pair in ev.Strings)
                {
                    EpgEventText t;
                    if (Strings.TryGetValue(pair.Key, out t))
                    {
                        // Only the full text is compared, so a new caption/description split of
                        // identical text is not reported as a change.
                        if (pair.Value.m_Text != t.m_Text)
                        {
                            val = true;
                        }
                    }
                    else
                    {
                        val = true;
                    }
                }
            }
            else
            {
                val = true;
            }
            if (val)
            {
                // The dictionary object itself is shared with ev from here on, not copied.
                Strings = ev.Strings;
            }
            return val;
        }


        /// <summary>
        /// Looks up the requested language first. It then falls back to the first entry in
        /// dictionary enumeration order, and finally to an empty text, so it never returns null.
        /// </summary>
        public EpgEventText GetDefaultEpgText(LanguageID id)
        {
            EpgEventText str = null;
            if (Strings.TryGetValue(id.UIntValue, out str))
            {
                return str;
            }
            // if no that "ID" we should take first
            foreach (UInt32 key in Strings.Keys)
            {
                return Strings[key];
            }
            return new EpgEventText();
        }

        /// <summary>
        /// Like the overload above, but it also reports which language was used. resLngID is left
        /// as it was when there are no texts at all.
        /// </summary>
        public EpgEventText GetDefaultEpgText(LanguageID id, ref LanguageID resLngID)
        {
            EpgEventText str = null;
            if (Strings.TryGetValue(id.UIntValue, out str))
            {
                resLngID = id;
                return str;
            }
            // if no that "ID" we should take first
            foreach (UInt32 key in Strings.Keys)
            {
                // Only the UIntValue of resLngID is set here for the fallback key.
                resLngID.UIntValue = key;
                return Strings[key];
            }

            return new EpgEventText();
        }

        public string GetDefaultCaption(LanguageID id)
        {
            return GetDefaultEpgText(id).Caption;
        }

        public string GetDefaultDescription(LanguageID id)
        {
            return GetDefaultEpgText(id).Description;
        }

        /// <summary>
        /// Genre names indexed by the low content byte; filled lazily by InitContentCodesMatrix.
        /// </summary>
        public static String[] g_ContentStringMatrix = new String[256];
        /// <summary>
        /// Shared static buffer; Load and Load2 declare their own local buffer under the same name
        /// instead of using it.
        /// </summary>
        private static byte[] g_Tmp  = new byte[50];
        private static bool[] g_contentCodesMatrix  = new bool[256];
        private static bool g_contentCodesMatrixInited = false;


        /// <summary>
        /// When flag 0x4000 is set, returns additional-description text in place of a genre name.
        /// Otherwise it maps the low content byte through the genre table. For example, flags
        /// 0x2014 give low byte 0x14, the fifth table entry, which is "comedy".
        /// </summary>
        public string GetContentAsString(LanguageID id)
        {
            // The lookup arrays are built on the first call from any event, because they are
            // static.
            if (!g_contentCodesMatrixInited)
                InitContentCodesMatrix();

            if ((m_ContentFlags & 0x4000) != 0)
            {
                EpgEventText str = null;
                // Prefers the requested language, then the first language with non-empty
                // additional text; if none has any, the result is empty.
                if (Strings.TryGetValue(id.UIntValue, out str) && !string.IsNullOrEmpty(str.AdditionDescription))
                {
                    return str.AdditionDescription;
                }
                else
                {
                    foreach (var k in Strings.Keys )
                    {
                        str = Strings[k];
                        if (!string.IsNullOrEmpty(str.AdditionDescription))
                        {
                            return str.AdditionDescription;
                        }
                    }
                    return string.Empty;
                }
            }

            // Codes absent from the table give an empty string rather than failing.
            return g_ContentStringMatrix[m_ContentFlags & 0xFF];
        }
        /// <summary>
        /// Marks that this event's texts carry an additional description, which makes
        /// GetContentAsString return that text.
        /// </summary>
        public void SetAdditionDescriptorFlag()
        {
            m_ContentFlags |= 0x4000;
        }

        /// <summary>
        /// Layout read back by Load, little-endian: 8-byte start ticks, 8-byte duration ticks,
        /// 2-byte flags, 1-byte language count. Each language then has a 4-byte key, three 16-bit
        /// values (text length in characters, caption length, description length), and UTF-16 text.
        /// </summary>
        bool Save(BinaryWriter bw)
        {
            bw.Write(UtcTime.Ticks);
            bw.Write(Duration.Ticks);
            bw.Write(m_ContentFlags);
            // The count is stored in one byte, so more than 255 languages would wrap and no longer
            // match the entries written.
            bw.Write((Byte)Strings.Keys.Count);
            foreach (UInt32 key in Strings.Keys)
            {
                bw.Write(key);
                EpgEventText str = Strings[key];
                int len = str.m_Text == null ? 0 : str.m_Text.Length;
                // This length is in characters; Load reads twice as many bytes.
                bw.Write((Int16)len);
                bw.Write((Int16)str.m_CaptionLen);
                bw.Write((Int16)str.m_DescriptionLen);
                if (len > 0)
                {
                    bw.Write(Encoding.Unicode.GetBytes(str.m_Text));
                }
            }
            return true;
        }
        /// <summary>
        /// Layout read back by Load2. Duration is stored as 32-bit milliseconds, so the header is
        /// 15 bytes. The per-language length is the UTF-16 byte count instead of a character count.
        /// </summary>
        public bool Save2(BinaryWriter bw)
        {
            bw.Write(UtcTime.Ticks);
            // Truncates to whole milliseconds and must fit in an Int32, roughly 24 days.
            bw.Write((Int32)Duration.TotalMilliseconds);
            bw.Write(m_ContentFlags);
            bw.Write((Byte)Strings.Keys.Count);
            foreach (UInt32 key in Strings.Keys)
            {
                bw.Write(key);
                EpgEventText str = Strings[key];
                int len = 0;
                Byte[] text = null;
                if (str.m_Text != null)
                {
                    text = Encoding.Unicode.GetBytes(str.m_Text);
                    len = text.Length;
                }
                bw.Write((Int16)len);
                bw.Write((Int16)str.m_CaptionLen);
                bw.Write((Int16)str.m_DescriptionLen);
                if (len > 0)
                {
                    bw.Write(text);
                }
            }
            return true;
        }


        /// <summary>
        /// Reads the Save layout: a 19-byte header (8 + 8 + 2 + 1) and then a 10-byte header for
        /// each language. Values are assembled little-endian to match BinaryWriter's byte order.
        /// </summary>
        public bool Load(BinaryReader br)
        {
            // A buffer per call: events of different guide groups load on different threads.
            byte[] g_Tmp = new byte[19];
            br.Read(g_Tmp,0, 19);
            var c =  (UInt64)g_Tmp[7] << 56 | (UInt64)g_Tmp[6] << 48 | (UInt64)g_Tmp[5] << 40 | (UInt64)g_Tmp[4] << 32 | (UInt64)g_Tmp[3] << 24 | (UInt64)g_Tmp[2] << 16 | (UInt64)g_Tmp[1] << 8 | (UInt64)g_Tmp[0];
            UtcTime = new DateTime((Int64)c);
            c = (UInt64)g_Tmp[15] << 56 | (UInt64)g_Tmp[14] << 48 | (UInt64)g_Tmp[13] << 40 | (UInt64)g_Tmp[12] << 32 | (UInt64)g_Tmp[11] << 24 | (UInt64)g_Tmp[10] << 16 | (UInt64)g_Tmp[9] << 8 | (UInt64)g_Tmp[8];
            Duration = new TimeSpan((Int64)c);
            m_ContentFlags =(UInt16)((UInt16)g_Tmp[17] << 8 | (UInt16)g_Tmp[16]);
            int num_langs = g_Tmp[18];
            for (int i = 0; i < num_langs; ++i)
            {
                br.Read(g_Tmp,0, 10);
                UInt32 lang = (UInt32)g_Tmp[3] << 24 | (UInt32)g_Tmp[2] << 16 | (UInt32)g_Tmp[1] << 8 | (UInt32)g_Tmp[0];
                int len = (int)g_Tmp[5] << 8 | (int)g_Tmp[4];
                int c_l = (int)g_Tmp[7] << 8 | (int)g_Tmp[6];
                int d_l = (int)g_Tmp[9] << 8 | (int)g_Tmp[8];
                // The stored length counts characters, so two bytes are read for each UTF-16
                // character.
                String str = Encoding.Unicode.GetString(br.ReadBytes(len * 2));
                // Text longer than caption plus description means an additional description
                // follows, so flag 0x4000 is restored from the data.
                if (len > (c_l + d_l))
                {
                    m_ContentFlags |= 0x4000;
                }
                // Indexer assignment, so a repeated key replaces the earlier text instead of
                // throwing.
                Strings[lang] = new EpgEventText(str, c_l, d_l);
            }
            return true;
        }
        /// <summary>
        /// Reads the Save2 layout. The 15-byte header buffer is reused for the 10-byte per-language
        /// headers.
        /// </summary>
        public bool Load2(BinaryReader br)
        {
            byte[] g_Tmp = new byte[15];
            br.Read(g_Tmp,0, 15);
            var c = (UInt64)g_Tmp[7] << 56 | (UInt64)g_Tmp[6] << 48 | (UInt64)g_Tmp[5] << 40 | (UInt64)g_Tmp[4] << 32 | (UInt64)g_Tmp[3] << 24 | (UInt64)g_Tmp[2] << 16 | (UInt64)g_Tmp[1] << 8 | (UInt64)g_Tmp[0];
            UtcTime = new DateTime((Int64)c);
            UInt32 l = (UInt32)g_Tmp[11] << 24 | (UInt32)g_Tmp[10] << 16 | (UInt32)g_Tmp[9] << 8 | (UInt32)g_Tmp[8];
            // Duration was written as milliseconds, not ticks.
            Duration = TimeSpan.FromMilliseconds(l);
            m_ContentFlags = (UInt16)((UInt16)g_Tmp[13] << 8 | (UInt16)g_Tmp[12]);
            int num_langs = g_Tmp[14];
            for (int i = 0; i < num_langs; ++i)
            {
                br.Read(g_Tmp, 0, 10);
                UInt32 lang = (UInt32)g_Tmp[3] << 24 | (UInt32)g_Tmp[2] << 16 | (UInt32)g_Tmp[1] << 8 | (UInt32)g_Tmp[0];
                int len = (int)g_Tmp[5] << 8 | (int)g_Tmp[4];
                int c_l= (int)g_Tmp[7] << 8 | (int)g_Tmp[6];
                int d_l = (int)g_Tmp[9] << 8 | (int)g_Tmp[8];
                // Here the stored length is already a byte count, unlike Load.
                var data = br.ReadBytes(len);
                var str = Encoding.Unicode.GetString(data);
                // Compared in characters after decoding, because c_l and d_l are character counts.
                if (str.Length > (c_l + d_l))
                {
                    m_ContentFlags |= 0x4000;
                }
                Strings[lang] = new EpgEventText(str, c_l, d_l);
            }
            return true;
        }
        /// <summary>
        /// Disposes every text and drops the dictionary, so the event cannot be used afterwards;
        /// clones share these text objects.
        /// </summary>
        public void Dispose()
        {
            foreach(var v in Strings.Values)
			{
                v.Dispose();
			}
            Strings.Clear();
            Strings = null;
        }
    }
    public class NewEpgEventParams
    {
        public ChannelID ChannelID;
        public Int32 TID;
        public Int32 NID_SourceID;
        public Boolean FromEIT;
    }
    /// <summary>
    /// Tuning parameters for one transponder. Assign copies every field from another instance.
    /// </summary>
    public class TransponderInfo
    {
        public String m_ChName;
        public String m_GroupName;
        public int m_Frequency;
        public int m_SymbolRate;
        public bool m_IsVertPol;
        public DvbModulationPack m_DvbModulationPack;
        public S2ExtParams m_S2Ext;
        public String m_Url;

        public TransponderInfo()
        {
            m_Frequency = 0;
            m_SymbolRate = 0;
            m_IsVertPol = false;
            m_DvbModulationPack.Value = 0;
            m_ChName = "";
            m_GroupName = "";
            m_Url = null;
            m_S2Ext.Value = 0;
        }


        public void Assign(TransponderInfo tr)
        {
            m_ChName = tr.m_ChName;
            m_GroupName = tr.m_GroupName;
            m_Frequency = tr.m_Frequency;
            m_SymbolRate = tr.m_SymbolRate;
            m_IsVertPol = tr.m_IsVertPol;
            m_DvbModulationPack = tr.m_DvbModulationPack;
            m_Url = tr.m_Url;
            m_S2Ext = tr.m_S2Ext;
        }
    }
    /// <summary>
    /// Delivery-system fields; m_Freq holds several frequencies for one entry.
    /// </summary>
    public class DeliverySystemInfo
    {
        public UInt16 m_NID;
        public UInt16 m_TID;
        public String m_Name;
        public Int32[] m_Freq;
        public Int32 m_SymbolRate;
        public EModulationValues m_Modulation;
        public bool m_IsVertialPolarization;
        public bool m_IsCircual;
        public bool m_IsDvbS2;
        public EFecValues m_FEC;
        public ERollOffValues m_RollOff;
        public ETunerTypes m_TunerType;
        public Int32 m_SatPosition;
    }
    public class MisInfo
    {
        public bool m_bIsDVB;
        public List<Byte> m_Streams;//streams for curent MIS(DVB or ISDB)
    }
    /// <summary>
    /// Per-stream entry of a channel. The meaning of the two page fields and the language field
    /// depends on m_StreamType, as the field comments describe.
    /// </summary>
    public struct ChannelLngStream
	{
        public EStreamTypes m_StreamType;
        //m_SubType for audio and teletext contains sub_type
        //audio - 0 - MPEG, 1 - DolbyAC3, 2 - !!!not used!!!, 3 - !!!not used!!!, 4-DVB AAC, -1 invalid
        //Teletext - 0 - any, 1 - subtitle, 2 - blind sign, -1 m_bIsValidTeletext = false
        public sbyte m_SubType;
        public LanguageID m_LanguageID;
        //audio/video - m_composition_page_id_PageNumber - magnitude, m_ancillary_page_id_MagazineNumber - magnitude8 bit
        //          togehter it's CAType
        //ifSubtitle - m_composition_page_id_PageNumber - PageNumber, m_ancillary_page_id_MagazineNumber - MagazineNumber
        //          together it's PageNumber in subtitle
        public ushort m_composition_page_id_PageNumber;
        //IsSubtitle - m_composition_page_id_PageNumber - PageNumber, m_ancillary_page_id_MagazineNumber - MagazineNumber
        //      together it's PageNumber in subtitle
        //IsTeletext - composition_page_id - level1, ancillary_page_id - level2
        public ushort m_ancillary_page_id_MagazineNumber;
        public ushort m_Pid;
        /// <summary>
        /// Builds a three-digit page number. The magazine gives the hundreds, with 0 standing for
        /// 8, and the page field holds two 4-bit digits. For example, magazine 1 and page 0x88 give
        /// 100 + 80 + 8 = 188.
        /// </summary>
        public int GetChannelNumber()
        {
            int h;
            if (m_ancillary_page_id_MagazineNumber != 0)
                h = m_ancillary_page_id_MagazineNumber;
            else
                h = 8;
            return h * 100 + (m_composition_page_id_PageNumber >> 4) * 10 + (m_composition_page_id_PageNumber & 0xf);
        }
        /// <summary>
        /// Reverse of GetChannelNumber. For example, 150 stores page 0x50 and magazine 1, while 888
        /// stores page 0x88 and magazine 0, because 8 is kept as 0.
        /// </summary>
        public void SetByNumber(int v)
        {
            m_composition_page_id_PageNumber = (UInt16)((v % 10) + ((v % 100 / 10) << 4));
            v /= 100;
            m_ancillary_page_id_MagazineNumber =  (UInt16)( (v == 8) ? 0 : v);
        }
        /// <summary>
        /// The accessors below reuse the stream fields under CA meanings: magazine field as CA
        /// type, page field as EMM, PID as ECM, and language value as provider ID.
        /// </summary>
        public UInt16 GetCaType()
        {
            return m_ancillary_page_id_MagazineNumber;
        }
        public UInt16 GetEMM()
        {
            return m_composition_page_id_PageNumber;
        }
        public UInt16 GetECM()
        {
            return m_Pid;
        }
        public UInt32 GetProviderID()
        {
            return m_LanguageID.UIntValue;
        }
        /// <summary>
        /// Streams of different types never match. A subtitle of sub-type 1 on this side is matched
        /// by page number; every other case is matched by PID.
        /// </summary>
        public bool IsSameID(ChannelLngStream p)
        {
        
            if (m_StreamType != p.m_StreamType)
                return false;
            if (m_StreamType == EStreamTypes.Subtitle && m_SubType == 1)
                return GetChannelNumber() == p.GetChannelNumber();
            return m_Pid == p.m_Pid;
        }
    }

    public class AdditionLink
    {
        public UInt16 m_ID;
        public String m_Url;
        public String m_FormatString; //formatted additional patch to be insertered into url
        //1 line description of target
        public String m_Caption; //описание в одну строку
    }

    /// <summary>
    /// Text settings attached to a channel. The parameterless constructor sets every string to
    /// empty rather than null.
    /// </summary>
    public class ChannelDescription
    {
        //Описание
        public String m_Description;
        // WEB-сайт, содержащий более подробную информацию о канале
        public String m_WebSite;
        // Используются для загузки LOGO из FTP/HTTP.
        // Строка содержащая в себе %s, имя, должна содержать ip ftp или http сервера,
        // её можно использовать для формирования URL или FTP адреса.
        // В случае FTP адреса будет FTP Dare, Login, Password
        public String m_FormatString;

        // строка с настройками для IPTV для IPTV UserAgent
        public String m_IptvUserAgent;
        // строка с настройками для IPTV для Referer
        public String m_IptvReferer;
        // строка с настройками для IPTV для источника архива
        public String m_CatchupSource;
        public ChannelDescription()
        {
            m_Description = string.Empty;
            m_WebSite = string.Empty;
            m_FormatString = string.Empty;
            m_IptvUserAgent = string.Empty;
            m_IptvReferer = string.Empty;
            m_CatchupSource = string.Empty;
        }

        /// <summary>
        /// Copies each string field from s.
        /// </summary>
        public ChannelDescription(ChannelDescription s)
        {
            m_Description = s.m_Description;
            m_WebSite = s.m_WebSite;
            m_FormatString = s.m_FormatString;
            m_IptvUserAgent = s.m_IptvUserAgent;
            m_IptvReferer = s.m_IptvReferer;
            m_CatchupSource = s.m_CatchupSource;
        }
    }
}
