/*
 * Translates between the text records exchanged with the native engine and the managed types for
 * channels, provider settings, playback state, menus, modules and buffers. Most records are cut by
 * MySplit into fields joined with "||". Each field starts with a fixed two- or three-letter code
 * followed by its value, while the engine's state records instead join two-letter fields with
 * commas. Every parser creates an object, dispatches each field's code in a switch and sets the
 * matching member, so absent fields keep their defaults and unknown codes are ignored
 * (JniToChannel also logs them). Field order matters mainly where a code opens, ends or sizes a
 * list of items. The writer methods build the same shape with StringBuilder or string.Format, and
 * nested records such as buffer status separate their levels with longer runs of bars.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using BaseTypes;
using Tools;
using BaseEngine;
using BaseEngineCP;

namespace EngineWrapper.ProgEngine
{
    /// <summary>
    /// Every member is static and the class keeps no fields, so each conversion depends only on its
    /// arguments and no call has to come before another.
    /// </summary>
    public class JniTextConvertor
    {
        /// <summary>
        /// Splits on every occurrence of div, scanning left to right. Trace "a||b" with "||": the
        /// first match at index 1 gives "a", the scan resumes at 3, and with no further match the
        /// rest gives "b". Adjacent dividers give empty pieces ("a||||b" gives "a", "", "b"), a
        /// leading divider gives a leading "", a trailing divider adds nothing ("a||" gives only
        /// "a"), and an empty line gives an empty list. A value that itself contains div is cut at
        /// it.
        /// </summary>
        public static List<string> MySplit(string line, string div)
        {
            List<string> list = new List<string>();
            // start marks where the current piece begins; div_start marks where the search for the
            // next divider begins, and both are moved past each divider together.
            int start = 0;
            int div_start = 0;

            // Once the scan has moved past the end, the loop stops, which is why a trailing
            // divider produces no empty last piece.
            while (div_start < line.Length)
            {
                int r = line.IndexOf(div, div_start);

                // With no divider left, the remainder up to the end becomes the last piece, and
                // div_start then passes Length so the loop ends.
                if (r < 0)
                    r = line.Length;

                list.Add(line.Substring(start, r - start));
                // Skipping the full divider length keeps a longer divider's own bars out of the
                // next piece.
                div_start = r + div.Length;
                start = div_start;
            }

            return list;
        }

        /// <summary>
        /// Two bars is the field divider for nearly every record here; Jni2BDA and
        /// JniToBuffersStatus pass longer runs for their outer levels.
        /// </summary>
        public static List<string> MySplit(string line)
        {
            return MySplit(line, "||");
        }

        public static Channel JniToChannel(string text)
        {
            Channel c = null;

            // Null, empty, or text of three characters or fewer gives null, since such text cannot
            // hold a code together with a value.
            if (string.IsNullOrEmpty(text) || text.Length <= 3)
                return c;

            // The channel starts from its constructor's defaults, and each field below replaces
            // one member.
            c = new Channel();

            // Index of the next free slot in m_LngStreams; only a well-formed lng field advances
            // it.
            int nLng = 0;

            // These placeholders survive only when no prv or net field arrives; being non-empty,
            // they are then written back by JniFromChannel.
            c.m_ProviderName = "{Empty name}";
            c.m_NetworkName = "{Empty name}";

            List<string> list = MySplit(text);

            foreach (string s in list)
            {
                // Fields shorter than a code are skipped; a field of exactly three characters is
                // kept with an empty value.
                if (s.Length < 3)
                    continue;

                // Codes are exactly three characters and the value is everything after them, so
                // for "frq11766" the code is "frq" and the value text is "11766".
                string s3 = s.Substring(0, 3);
                string val = s.Substring(3);

                switch (s3)
                {
                    case "sid":
                        // The channel identity (SID here, dev and tri further down) lives inside
                        // m_ID, while TID and NID are top-level members.
                        c.m_ID.m_SID = MyStrings.SafeToUInt16(val);
                        break;
                    case "tid":
                        c.m_TID = MyStrings.SafeToUInt16(val);
                        break;
                    case "nid":
                        c.m_NID = MyStrings.SafeToUInt16(val);
                        break;
                    case "art":
                        c.m_rawArchiveRecordTime = MyStrings.SafeToUInt16(val);
                        break;
                    case "frq":
                        c.m_Frequency = MyStrings.SafeToInt(val);
                        break;
                    case "cap":
                        c.m_Caption = val;
                        break;
                    case "prv":
                        c.m_ProviderName = val;
                        break;
                    case "net":
                        c.m_NetworkName = val;
                        break;
                    case "vid":
                        c.m_VideoPID = MyStrings.SafeToUInt16(val);
                        break;
                    case "ptg":
                        c.m_PlaybackTag = (byte)MyStrings.SafeToInt(val);
                        break;
                    case "cdp":
                        c.m_ItvCodePage = MyStrings.SafeToUInt16(val);
                        break;
                    case "pcr":
                        c.m_PCR_PID = MyStrings.SafeToUInt16(val);
                        break;
                    case "pmt":
                        c.m_PMT_PID = MyStrings.SafeToUInt16(val);
                        break;
                    case "ecm":
                        c.m_ECM_PID = MyStrings.SafeToUInt16(val);
                        break;
                    case "flg":
                        c.m_Flags = (EChFlags)MyStrings.SafeToUInt16(val);
                        break;
                    case "fv9":
                        c.m_Favorites1_9 = (byte)MyStrings.SafeToUInt16(val);
                        break;
                    case "cnt":
                        {
                            // A count of zero or less leaves m_LngStreams as it was. A positive
                            // count replaces it with an empty array of that size, so cnt has to
                            // come before the lng fields it sizes, which is the order
                            // JniFromChannel writes.
                            int nCount = MyStrings.SafeToInt(val);

                            if (nCount > 0)
                            {
                                c.m_LngStreams = new ChannelLngStream[nCount];
                            }
                        }
                        break;
                    case "lng":
                        {
                            // Stream entries fill the array in arrival order; entries beyond the
                            // size set by cnt are dropped.
                            if (nLng < c.m_LngStreams.Length)                            
                            {
                                // An entry has to split into exactly six comma parts: pid, stream
                                // type, subtype, magazine number, page number and language ID, in
                                // that order. Any other shape is skipped without using a slot.
                                string[] slng = val.Split(',');

                                ChannelLngStream lng = new ChannelLngStream();

                                if (slng.Length == 6)
                                {
                                    lng.m_Pid = (ushort)MyStrings.SafeToInt(slng[0]);
                                    lng.m_StreamType = (EStreamTypes)MyStrings.SafeToInt(slng[1]);
                                    lng.m_SubType = (sbyte)MyStrings.SafeToInt(slng[2]);
                                    lng.m_ancillary_page_id_MagazineNumber = (ushort)MyStrings.SafeToInt(slng[3]);
                                    lng.m_composition_page_id_PageNumber = (ushort)MyStrings.SafeToInt(slng[4]);
                                    lng.m_LanguageID.UIntValue = MyStrings.SafeToUInt32(slng[5]);

                                    // The slot is taken only after all six parts were read, so the
                                    // next valid entry goes into the following slot.
                                    c.m_LngStreams[nLng] = lng;
                                    nLng++;
                                }
                            }
                        }
                        break;
                    case "cau":
                        c.m_rawCurrentAudio = (sbyte)MyStrings.SafeToInt(val);
                        break;
                    case "csb":
                        c.m_rawCurrentSubtitle = (sbyte)MyStrings.SafeToInt(val);
                        break;
                    case "chm":
                        c.m_ChannelMask = (byte)MyStrings.SafeToInt(val);
                        break;
                    case "smr":
                        c.m_SymbolRate = MyStrings.SafeToInt(val);
                        break;
                    case "dvb":
                        c.m_DvbModulationPack.Value = MyStrings.SafeToUInt32(val);
                        break;
                    case "vrt":
                        // Any nonzero value counts as vertical polarisation; JniFromChannel writes
                        // only "vrt1".
                        c.m_IsVertPol = MyStrings.SafeToUInt32(val) != 0 ? true : false;
                        break;
                    case "3df":
                        c.m_3DFormat = (E3DFormat)MyStrings.SafeToInt(val);
                        break;
                    case "esh":
                        // esh counts half-hour steps: "esh3" gives 90 minutes. JniFromChannel
                        // divides by 30 to write it back.
                        c.m_EpgShift = TimeSpan.FromMinutes(30 * MyStrings.SafeToInt(val));
                        break;
                    case "sub":
                        c.m_SubChannelID = MyStrings.SafeToUInt16(val);
                        break;
                    case "num":
                        c.m_ChannelNumber = MyStrings.SafeToInt(val);
                        break;
                    case "onm":
                        c.m_OrigenalChannelNumber = (ushort)MyStrings.SafeToInt(val);
                        break;
                    case "upd":
                        c.m_UserChangedFlags = (EUserChangedFlags)MyStrings.SafeToUInt32(val);
                        break;
                    case "rat":
                        c.m_Ratio.Value = MyStrings.SafeToUInt16(val);
                        break;
                    case "zom":
                        c.m_Zoom = MyStrings.SafeToInt(val);
                        break;
                    case "ltb":
                        c.m_LetterBox = (ELetterBox)MyStrings.SafeToInt(val);
                        break;
                    case "vfm":
                        c.m_VideoFormat = (EVideoFormatType)MyStrings.SafeToInt(val);
                        break;
                    case "chc":
                        c.m_ChCounter = MyStrings.SafeToUInt16(val);
                        break;
                    case "dev":
                        // The device ID goes into the identity inside m_ID, next to the SID.
                        c.m_ID.m_DevID.All = MyStrings.SafeToUInt32(val);
                        break;
                    case "tun":
                        c.m_TunerType = (ETunerTypes)MyStrings.SafeToInt(val);
                        break;
                    case "s2e":
                        c.m_S2Ext.Value = MyStrings.SafeToUInt32(val);
                        break;
                    case "idx":
                        c.m_IndexInSourceList = MyStrings.SafeToUInt16(val);
                        break;
                    case "tri":
                        // TryParse reads decimal only and sets the transponder ID to 0 when the
                        // value does not parse.
                        ulong.TryParse(val, out c.m_ID.m_TransponderID);
                        break;
                    case "cat":
                        c.m_CatchupType = (ECatchupType)MyStrings.SafeToInt(val);
                        break;
                    case "url":
                        c.m_Url = val;
                        break;
                    default:
                        {
                            // An unknown code is logged with its whole field and otherwise
                            // ignored, so the remaining fields are still read.
                            ProgEngineWrapper.LogLine("JniToChannel Error " + s);
                        }
                        break;
                }//switch
            }//foreach

            return c;
        }//Channel JniToChannel(string text)

        /// <summary>
        /// Writes a channel for the engine (dev, tri and dvb in hex; the engine answers them in
        /// decimal, as JniToChannel reads them). The identity fields sid, dev, tun and tri are
        /// always written, while other fields are written only when non-zero or non-empty, so the
        /// reader falls back to its defaults for them.
        /// </summary>
        public static string JniFromChannel(Channel ch)
        {
            // A null channel gives null rather than an empty string.
            if (ch == null)
                return null;

            StringBuilder sb = new StringBuilder();

            // The record always begins with sid, so it has no leading separator and every later
            // field brings its own "||" in front.
            sb.AppendFormat("sid{0}||dev{1:X}||tun{2}||tri{3:X}", ch.m_ID.m_SID, ch.m_ID.m_DevID.All, (int)ch.m_TunerType, ch.m_ID.m_TransponderID);
            // Text values are appended as they are, without escaping.
            if (!string.IsNullOrEmpty(ch.m_Caption)) { sb.Append("||cap"); sb.Append(ch.m_Caption); }
            if (!string.IsNullOrEmpty(ch.m_ProviderName)) { sb.Append("||prv"); sb.Append(ch.m_ProviderName); }
            if (!string.IsNullOrEmpty(ch.m_NetworkName)) { sb.Append("||net"); sb.Append(ch.m_NetworkName); }
            if (!string.IsNullOrEmpty(ch.m_Url)) { sb.Append("||url"); sb.Append(ch.m_Url); }
            if (ch.m_TID != 0) { sb.Append("||tid"); sb.Append(ch.m_TID); }
            if (ch.m_NID != 0) { sb.Append("||nid"); sb.Append(ch.m_NID); }
            if (ch.m_rawArchiveRecordTime != 0) { sb.Append("||art"); sb.Append(ch.m_rawArchiveRecordTime); }
            if (ch.m_Frequency != 0) { sb.Append("||frq"); sb.Append(ch.m_Frequency); }
            if (ch.m_VideoPID != 0) { sb.Append("||vid"); sb.Append(ch.m_VideoPID); }
            if (ch.m_PlaybackTag != 0) { sb.Append("||ptg"); sb.Append((int)ch.m_PlaybackTag); }
            if (ch.m_ItvCodePage != 0) { sb.Append("||cdp"); sb.Append(ch.m_ItvCodePage); }
            if (ch.m_PCR_PID != 0) { sb.Append("||pcr"); sb.Append(ch.m_PCR_PID); }
            if (ch.m_PMT_PID != 0) { sb.Append("||pmt"); sb.Append(ch.m_PMT_PID); }
            if (ch.m_ECM_PID != 0) { sb.Append("||ecm"); sb.Append(ch.m_ECM_PID); }

            // fl is a copy of the enum value, so adding IS_ANY_EXT_FIELDS marks only the text; the
            // channel's own m_Flags is left unchanged.
            EChFlags fl = ch.m_Flags;

            if (ch.IsAnyExtFields)
                fl |= EChFlags.IS_ANY_EXT_FIELDS;

            // flg is left out when the combined flags are zero, so the reader keeps its default
            // flags.
            if (fl != 0)
            {
                sb.Append("||flg");
                sb.Append((int)fl);
            }

            // Cast to int so the number is written, not a character.
            if (ch.m_Favorites1_9 != 0) 
            {
                sb.Append("||fv9");
                sb.Append((int)ch.m_Favorites1_9); 
            }

            // cnt goes before its lng entries so JniToChannel sizes the array before filling it.
            if (ch.m_LngStreams != null && ch.m_LngStreams.Length > 0)
            { 
                sb.Append("||cnt"); 
                sb.Append(ch.m_LngStreams.Length);

                foreach (ChannelLngStream lng in ch.m_LngStreams)
                {
                    // Each entry is six comma-joined numbers in the order JniToChannel expects:
                    // pid, stream type, subtype, magazine number, page number, language ID.
                    sb.AppendFormat("||lng{0},{1},{2},{3},{4},{5}", lng.m_Pid, (int)lng.m_StreamType, (int)lng.m_SubType, lng.m_ancillary_page_id_MagazineNumber, lng.m_composition_page_id_PageNumber, lng.m_LanguageID.UIntValue);
                }
            }

            // Only positive audio and subtitle selections are written; zero and negative values
            // are left out, and the reader then keeps its default.
            if (ch.m_rawCurrentAudio > 0) { sb.Append("||cau"); sb.Append(ch.m_rawCurrentAudio); }
            if (ch.m_rawCurrentSubtitle > 0) { sb.Append("||csb"); sb.Append(ch.m_rawCurrentSubtitle); }

            if (ch.m_ChannelMask != 0) { sb.Append("||chm"); sb.Append(ch.m_ChannelMask); }

            if (ch.m_SymbolRate != 0) { sb.Append("||smr"); sb.Append(ch.m_SymbolRate); }

            if (ch.m_DvbModulationPack.Value != 0) { sb.Append("||dvb"); sb.Append(ch.m_DvbModulationPack.Value.ToString("X")); }

            // A horizontal channel writes nothing here, and the reader leaves m_IsVertPol at its
            // default.
            if (ch.m_IsVertPol)
                sb.Append("||vrt1");

            if (ch.m_3DFormat != 0) { sb.Append("||3df"); sb.Append((int)ch.m_3DFormat); }

            // Converts to half-hour steps, truncating toward zero: 90 minutes gives "esh3", while
            // 45 minutes gives "esh1" and reads back as 30 minutes.
            if (ch.m_EpgShift != TimeSpan.Zero) { sb.Append("||esh"); sb.Append((int)(ch.m_EpgShift.TotalMinutes / 30)); }

            if (ch.m_SubChannelID != 0) { sb.Append("||sub"); sb.Append(ch.m_SubChannelID); }

            if (ch.m_ChannelNumber != 0)
            { sb.Append("||num"); sb.Append(ch.m_ChannelNumber); }

            if (ch.m_OrigenalChannelNumber != 0)
            { sb.Append("||onm"); sb.Append(ch.m_OrigenalChannelNumber); }


            if (ch.m_UserChangedFlags != 0)
            { sb.Append("||upd"); sb.Append((int)ch.m_UserChangedFlags); }

            if (ch.m_Ratio.Value != 0)
            { sb.Append("||rat"); sb.Append(ch.m_Ratio.Value); }

            if (ch.m_Zoom != 0)
            { sb.Append("||zom"); sb.Append(ch.m_Zoom); }

            if (ch.m_LetterBox != 0)
            { sb.Append("||ltb"); sb.Append((int)ch.m_LetterBox); }

            if (ch.m_VideoFormat != 0)
            { sb.Append("||vfm"); sb.Append((int)ch.m_VideoFormat); }

            if (ch.m_ChCounter != 0)
            { sb.Append("||chc"); sb.Append(ch.m_ChCounter); }

            // Like dev, tri and dvb, s2e is written in hex.
            if (ch.m_S2Ext.Value != 0)
            { sb.Append("||s2e"); sb.Append(ch.m_S2Ext.Value.ToString("X")); }

            if (ch.m_IndexInSourceList != 0)
            { sb.Append("||idx"); sb.Append(ch.m_IndexInSourceList); }

            if (ch.m_CatchupType != 0)
            { sb.Append("||cat"); sb.Append((int)ch.m_CatchupType); }

            // The result has no trailing separator.
            return sb.ToString();
        }

        /// <summary>
        /// Builds the provider settings record. Each flag field carries its own trailing "||", and
        /// a flag is written only when set, so its absence means off. Null settings give null.
        /// </summary>
        public static string ProviderParamsToJni(ProviderParams p, int bufferMS)
        {
            if (p == null)
                return null;

            StringBuilder sb = new StringBuilder();

            // epg always comes first, as the numeric value of the parse mode.
            sb.AppendFormat("epg{0}||", (int)p.m_DvbEpgParseMode);

            if (p.m_bDisableSdtParser)
                sb.Append("sdt||");

            if (p.m_bSlowScanMode)
                sb.Append("ssm||");

            if (p.m_bCloseSocketBeforeOpenNew)
                sb.Append("csb||");

            if (p.m_bDisableUseUrlForEmptyName)
                sb.Append("uem||");

            if (p.m_bDynamicUrl)
                sb.Append("dyn||");

            if (p.m_bDynamicUrlForRefreshSignal)
                sb.Append("drs||");

            if (p.m_bForceTVnoDuration)
                sb.Append("ndr||");

            if (p.m_bOpenNextClipAfterFinish)
                sb.Append("clp||");

            // The test uses the provider's own buffering setting, but the number written is the
            // bufferMS argument passed by the caller.
            if (p.m_BufferingInMs > 0)
                sb.AppendFormat("buf{0}||", bufferMS);

            if (p.m_bNotRawTS)
                sb.Append("nrt||");

            if (p.m_NetInterface != 0)
                sb.AppendFormat("nif{0:X}||", p.m_NetInterface);

            // nif, rtp and dbw are written in hex on every call.
            sb.AppendFormat("nif{0:X}||rtp{1:X}||dbw{2:X}||", p.m_NetInterface, (int)p.m_IptvRtpMode, (int)p.m_DefaultBandwith);

            
            // The device ID is written in hex.
            sb.AppendFormat("dev{0:X}||", p.m_DeviceID.All);
            // tun closes the common part without a trailing separator, so each satellite field
            // below starts with "||" instead.
            sb.AppendFormat("tun{0}", (int)p.m_TunerType);

            if (p.m_TunerType == ETunerTypes.Satellite)
            {
                // Satellite-only fields: LNB type and angular position in decimal, both LOF values
                // and the switch in hex, and power as 1 or 0.
                sb.AppendFormat("||ltp{0}||lf1{1:X}||lf2{2:X}||lsw{3:X}||pwr{4}||anp{5}",
                    (int)p.m_LnbType, p.m_LOF1, p.m_LOF2, p.m_Switch, (p.m_Power ? 1 : 0), p.m_AngularPositionX10);


                // Only the first two DiSEqC devices are looked at, sent as d0t/d0p and d1t/d1p. A
                // device whose type is None is skipped, so a None first device still lets the
                // second go out as d1.
                if (p.m_DiseqDevices != null)
                {
                    if (p.m_DiseqDevices.Length > 0 && p.m_DiseqDevices[0].m_Type != EDiseqTypes.None)
                    {
                        sb.AppendFormat("||d0t{0}||d0p{1}", (int)p.m_DiseqDevices[0].m_Type, p.m_DiseqDevices[0].m_PortOrPosition);
                    }

                    if (p.m_DiseqDevices.Length > 1 && p.m_DiseqDevices[1].m_Type != EDiseqTypes.None)
                    {
                        sb.AppendFormat("||d1t{0}||d1p{1}", (int)p.m_DiseqDevices[1].m_Type, p.m_DiseqDevices[1].m_PortOrPosition);
                    }
                }
            }


            return sb.ToString();
        }

        /// <summary>
        /// Writes a fixed eight-field record on every call, with text values such as URL, channel
        /// and group name unescaped. Polarisation becomes ver1 or ver0, and the modulation and S2
        /// packs are written in decimal here rather than the hex used by JniFromChannel. Null gives
        /// null.
        /// </summary>
        public static string TransponderInfoParamsToJni(TransponderInfo p)
        {
            if (p == null)
                return null;

            return string.Format("url{0}||chn{1}||grn{2}||frq{3}||srt{4}||ver{5}||mod{6}||s2e{7}",
                p.m_Url, p.m_ChName, p.m_GroupName, p.m_Frequency, p.m_SymbolRate, (p.m_IsVertPol ? 1 : 0), p.m_DvbModulationPack.Value, p.m_S2Ext.Value);
        }

        /// <summary>
        /// Returns null only for a null channel. With null ProviderParams the user agent, login and
        /// password are left out, but the referer and links are still written. Every field carries
        /// a trailing "||", so an empty result means there is nothing to send.
        /// </summary>
        public static string ChannelExtFieldsParamsToJni(ProviderParams pp, Channel ch)
        {
            if (ch == null)
                return null;

            StringBuilder sb = new StringBuilder();

            if (pp != null)
            {
                // The channel's own user agent wins; the provider's is used only when the channel
                // has none.
                if (!string.IsNullOrEmpty(ch.m_IptvUserAgent))
                    sb.AppendFormat("age{0}||", ch.m_IptvUserAgent);
                else if(!string.IsNullOrEmpty(pp.m_UserAgent))
                    sb.AppendFormat("age{0}||", pp.m_UserAgent);

                // Login and password come only from the provider settings and are each written
                // only when non-empty.
                if(!string.IsNullOrEmpty(pp.m_Login))
                    sb.AppendFormat("lgn{0}||", pp.m_Login);

                if(!string.IsNullOrEmpty(pp.m_Password))
                    sb.AppendFormat("psw{0}||", pp.m_Password);

            }

            // The referer comes from the channel alone and does not depend on pp.
            if (!string.IsNullOrEmpty(ch.m_IptvReferer))
                sb.AppendFormat("ref{0}||", ch.m_IptvReferer);

            if (ch.m_AdditionLinks != null && ch.m_AdditionLinks.Count > 0)
            {
                foreach (AdditionLink p in ch.m_AdditionLinks)
                {
                    // Each extra link becomes three fields in the order l_i, l_c, l_u; only the
                    // URL goes through Helper.Fix, while the ID and caption are written as they
                    // are.
                    sb.Append("l_i"); sb.Append(p.m_ID); sb.Append("||");
                    sb.Append("l_c"); sb.Append(p.m_Caption); sb.Append("||");
                    sb.Append("l_u"); sb.Append(Helper.Fix(p.m_Url)); sb.Append("||");
                }
            }

            return sb.ToString();
        }




        /// <summary>
        /// Text under three characters gives null. Otherwise sub-channels are collected in arrival
        /// order and m_Current is chosen after the loop.
        /// </summary>
        public static SubChannelsUrlCollection JniToSubChannelsUrlCollection(string text)
        {
            if (string.IsNullOrEmpty(text) || text.Length < 3)
            {
                return null;
            }

            SubChannelsUrlCollection col = new SubChannelsUrlCollection();
            // sc is the sub-channel being filled; fields that come before the first sci land in
            // it, with its default ID.
            SubChannelUrl sc = new SubChannelUrl();

            // -1 means no cur field arrived.
            int current = -1;

            List<string> list = MySplit(text);

            foreach (string s in list)
            {
                if (s.Length < 3)
                    continue;

                string code = s.Substring(0, 3);
                string val = s.Substring(3);

                switch (code)
                {
                    case "cur":
                        current = MyStrings.SafeToInt(val);
                        break;
                    case "sci":
                        {
                            // sci closes the previous sub-channel and opens a new one. The
                            // previous one is kept only if it got a URL, so an entry without a URL
                            // disappears and later entries move up one index.
                            if (!string.IsNullOrEmpty(sc.m_Url))
                                col.m_SubChannels.Add(sc);

                            sc = new SubChannelUrl();
                            sc.m_ID = (ushort)MyStrings.SafeToInt(val);
                        }
                        break;
                    case "cap":
                        sc.m_Caption = val;
                        break;
                    case "url":
                        sc.m_Url = val;
                        break;
                    case "trf":
                        sc.m_TransportFormat = val;
                        break;
                    case "lit":
                        sc.m_LinkType = (ESubChannelUrlLinkType)MyStrings.SafeToInt(val);
                        break;
                    case "lev":
                        sc.m_Level = MyStrings.SafeToInt(val);
                        break;
                    case "rex":
                        sc.m_RecordExt = val;
                        break;
                    case "plb":
                        // plb accepts any nonzero number, while rcp, dlb, 3ds and rad are true
                        // only for the exact text "1": "plb2" gives true, but "rcp2" gives false.
                        sc.m_IsSupportedForPlayback = MyStrings.SafeToInt(val) != 0;
                        break;
                    case "rcp":
                        sc.m_IsRecordPossible = val == "1";
                        break;
                    case "dlb":
                        sc.m_IsDownloadPossible = val == "1";
                        break;
                    case "bit":
                        sc.m_BitrateBPS = MyStrings.SafeToInt(val);
                        break;
                    case "vwd":
                        sc.m_VideoWidth = MyStrings.SafeToInt(val);
                        break;
                    case "vht":
                        sc.m_VideoHeight = MyStrings.SafeToInt(val);
                        break;
                    case "3ds":
                        sc.m_Is3D = val == "1";
                        break;
                    case "rad":
                        sc.m_IsRadio = val == "1";
                        break;
                    case "tag":
                        sc.m_GuiTag = MyStrings.SafeToInt(val);
                        break;
                    case "bwa":
                        sc.m_BandwidthAlias = (EBandwidthAlias)MyStrings.SafeToInt(val);
                        break;
                    default:
                        break;
                }//switch (code)
            }


            // The last sub-channel has no following sci, so it is flushed here under the same URL
            // rule.
            if (!string.IsNullOrEmpty(sc.m_Url))
                col.m_SubChannels.Add(sc);

            // cur indexes the kept list, not the order of the sci fields, and is applied after all
            // fields are read, so its position in the text does not matter. Example:
            // "sci5||urlA||sci6||urlB||cur1" keeps two entries and makes the one with ID 6
            // current.
            if (current >= 0 && current < col.m_SubChannels.Count)
            {
                col.m_Current = col.m_SubChannels[current];
            }
            else
            {
                // A missing or out-of-range cur falls back to the first entry; an empty list
                // leaves m_Current untouched.
                if (col.m_SubChannels.Count > 0)
                    col.m_Current = col.m_SubChannels[0];
            }

            return col;
        }//SubChannelsUrlCollection JniToSubChannelsUrlCollection(string text)


        /// <summary>
        /// Codes here are two characters. The text goes straight to MySplit without an emptiness
        /// check, and an empty string gives default properties.
        /// </summary>
        public static MediaProperties JniToMediaProperties(string text)
        {            
            MediaProperties m = new MediaProperties();

            List<string> list = MySplit(text);

            foreach (string s in list)
            {
                // Fields under three characters are skipped, so a two-letter code with an empty
                // value is ignored here, unlike the other two-letter parsers, which only require
                // two characters.
                if (s.Length < 3)
                    continue;

                string code = s.Substring(0, 2);
                string val = s.Substring(2);



                switch (code)
                {
                    case "vp":
                        // Any nonzero number marks video as present, while ss and tx below need
                        // the exact text "1".
                        m.m_bVideoPresent = MyStrings.SafeToInt(val) != 0;
                        break;
                    case "vw":
                        m.m_Width = MyStrings.SafeToInt(val);
                        break;
                    case "vh":
                        m.m_Height = MyStrings.SafeToInt(val);
                        break;
                    case "cw":
                        m.m_WidthAfterCut = MyStrings.SafeToInt(val);
                        break;
                    case "ch":
                        m.m_HeightAfterCut = MyStrings.SafeToInt(val);
                        break;
                    case "vb":
                        m.m_VideoBitrate = MyStrings.SafeToInt(val);
                        break;
                    case "vc":
                        m.m_VideoFormat = val;
                        break;
                    case "vr":
                        // The 16-bit value is handed to Ratio as sent; its packing is Ratio's own.
                        m.m_StreamRatio = new Ratio(MyStrings.SafeToUInt16(val));
                        break;
                    case "vf":
                        m.m_FrameRate = val;
                        break;
                    case "ab":
                        m.m_AudioBitrare = MyStrings.SafeToInt(val);
                        break;
                    case "ac":
                        m.m_AudioChannels = MyStrings.SafeToInt(val);
                        break;
                    case "af":
                        m.m_AudioFormat = val;
                        break;
                    case "ae":
                        m.m_EmptyAduioPid = MyStrings.SafeToInt(val);
                        break;
                    case "as":
                        m.m_AudioStreams = MyStrings.SafeToInt(val);
                        break;
                    case "ss":
                        m.m_IsSubtitlesPresent = val == "1";
                        break;
                    case "tx":
                        m.m_IsTeletextPresent = val == "1";
                        break;
                    default:
                        break;
                }//switch (code)

            }

            return m;
        }

        /// <summary>
        /// State times arrive as FILETIME values shifted right by 20 bits, so shifting back
        /// multiplies by 1,048,576 hundred-nanosecond ticks, about 0.105 s per unit: "1" gives
        /// 0.1048576 s after the FILETIME epoch.
        /// </summary>
        public static DateTime DateTimeFromStateString(string s)
        {
            try
            {
                long val = 0;

                // Non-numeric, zero or negative text gives DateTime.MinValue, which the time-shift
                // parser stores as "no time".
                if (!long.TryParse(s, out val) || val <= 0)
                    return DateTime.MinValue;


                // A large value can shift into a negative or out-of-range file time, and
                // FromFileTimeUtc then throws ArgumentOutOfRangeException; the catch turns that
                // into MinValue.
                return DateTime.FromFileTimeUtc(val << 20);
            }
            catch { }

            return DateTime.MinValue;
        }

        /// <summary>
        /// Reads a comma-separated record with two-letter codes. Null or empty text gives a default
        /// status, never null, and each flag is true only for the exact text "1".
        /// </summary>
        public static MediaChannelStatus JniToMediaChannelStatus(string text)
        {
            MediaChannelStatus ch = new MediaChannelStatus();
            if (string.IsNullOrEmpty(text))
                return ch;

            // These records use commas between fields, so a value cannot contain a comma.
            string[] arr = text.Split(',');

            foreach (string s in arr)
            {
                if (s.Length < 2)
                    continue;

                string code = s.Substring(0, 2);
                string val = s.Substring(2);

                switch (code)
                {
                    case "cr":
                        ch.m_bCrypted = val == "1";
                        break;
                    case "nk":
                        ch.m_bNoKey = val == "1";
                        break;
                    case "tp":
                        ch.m_bTrafficPressent = val == "1";
                        break;
                    default:
                        break;
                }
            }

            return ch;
        }


        /// <summary>
        /// Uses the same comma format and codes as the signal part of JniToEngineState. Here,
        /// however, dl keeps the parsed number, and dropped traffic arrives as dd rather than dr.
        /// Null or empty text gives a default object.
        /// </summary>
        public static SignalInfo JniToTimeTunerStatus(string text)
        {
            SignalInfo info = new SignalInfo();

            if (string.IsNullOrEmpty(text))
                return info;

            string[] arr = text.Split(',');

            foreach (string s in arr)
            {
                if (s.Length < 2)
                    continue;

                string code = s.Substring(0, 2);
                string val = s.Substring(2);

                switch (code)
                {
                    case "dn":
                        info.m_NetworkStatus =
                            (ENetworkConnectionStatus)Tools.MyStrings.SafeToInt(val);
                        break;
                    case "dt":
                        // TryParse leaves the counter at 0 when the value does not parse.
                        long.TryParse(val, out info.m_TrafficCounter);
                        break;
                    case "ds":
                        info.m_TrafficSpeedMiddle = Tools.MyStrings.SafeToInt(val);
                        break;
                    case "dc":
                        info.m_TrafficSpeedCurrent = Tools.MyStrings.SafeToInt(val);
                        break;
                    case "db":
                        info.m_LevelOrBufferingPercent = Tools.MyStrings.SafeToInt(val);
                        break;
                    case "dd":
                        info.m_DroppedTraffic = Tools.MyStrings.SafeToInt(val);
                        break;
                    case "dl":
                        info.m_bSignalLockedOrMinus = Tools.MyStrings.SafeToInt(val);
                        break;
                    case "dq":
                        info.m_QualityOrMinus = Tools.MyStrings.SafeToInt(val);
                        break;
                    case "di":
                        info.m_bSignalPresentOrMinus = Tools.MyStrings.SafeToInt(val);
                        break;
                    case "dm":
                        // dm also sets the presence flag, so a level of 0 can be told apart from
                        // no level being reported.
                        info.m_bLevelMDecibelPresent = true;
                        info.m_LevelMDecibel = Tools.MyStrings.SafeToInt(val);
                        break;
                    case "de":
                        // Only the flag is taken from de; the message text itself is not part of
                        // this record.
                        info.m_bErrorMessagePresent = val == "1";
                        break;
                    case "dp":
                        info.m_Peers = Tools.MyStrings.SafeToInt(val);
                        break;
                    default:
                        break;
                }//switch (code)
            }

            return info;
        }


        /// <summary>
        /// Null text gives null, while an empty string gives a default status, because its single
        /// empty piece is skipped as too short.
        /// </summary>
        public static TimeShiftStatus JniToTimeShiftStatus(string text)
        {
            TimeShiftStatus ts = new TimeShiftStatus();

            if (text == null)
                return null;

            string[] arr = text.Split(',');

            foreach (string s in arr)
            {
                if (s.Length < 2)
                    continue;

                string code = s.Substring(0, 2);
                string val = s.Substring(2);


                switch (code)
                {
                    case "pt":
                        {
                            ts.m_Type = (EPlaybackType)MyStrings.SafeToInt(val);
                        }
                        break;
                    case "tb":
                        {
                            // Every time field goes through DateTimeFromStateString, so an
                            // unusable value becomes DateTime.MinValue instead of stopping the
                            // parse.
                            ts.m_UtcBeginTime = DateTimeFromStateString(val);
                        }
                        break;
                    case "te":
                        {
                            ts.m_UtcEndTime = DateTimeFromStateString(val);
                        }
                        break;
                    case "tv":
                        {
                            ts.m_UtcViewTime = DateTimeFromStateString(val);
                        }
                        break;
                    case "tr":
                        {
                            ts.m_UtcRecordTime = DateTimeFromStateString(val);
                        }
                        break;
                    case "ta":
                        {
                            ts.m_UtcEngineStartTime = DateTimeFromStateString(val);
                        }
                        break;
                    case "tp":
                        {
                            ts.m_UtcProviderStartTime = DateTimeFromStateString(val);
                        }
                        break;
                    case "tc":
                        {
                            ts.m_UtcStartRecordTime = DateTimeFromStateString(val);
                        }
                        break;
                    case "tu":
                        {
                            // The integer is divided by 1000 as a float: "tu45500" gives 45.5.
                            ts.m_BufferUsedPercent = MyStrings.SafeToInt(val) / 1000f;
                        }
                        break;
                    case "tg":
                        {
                            ts.m_Generation = MyStrings.SafeToInt(val);
                        }
                        break;
                    default:
                        break;
                }//switch (code)
            }

            return ts;
        }


        /// <summary>
        /// Parses the combined signal and playback state from a comma-separated record.
        /// criticalMessage is written only when a cm field is present; otherwise the caller's value
        /// is left as it was passed in. Null or empty text gives a default object.
        /// </summary>
        public static GraphPlaybackInfo JniToEngineState(string text, ref string criticalMessage)
        {
            GraphPlaybackInfo ps = new GraphPlaybackInfo();

            if (!string.IsNullOrEmpty(text))
            {
                string[] arr = text.Split(',');

                foreach (string s in arr)
                {
                    if (s.Length < 2)
                        continue;

                    string code = s.Substring(0, 2);
                    string val = s.Substring(2);


                    switch (code)
                    {
                        // Signal params
                        case "dn":
                            {
                                ps.Signal.m_NetworkStatus = (ENetworkConnectionStatus)MyStrings.SafeToInt(val);
                            }
                            break;
                        case "dt":
                            {
                                long.TryParse(val, out ps.Signal.m_TrafficCounter);
                            }
                            break;
                        case "ds":
                            {
                                ps.Signal.m_TrafficSpeedMiddle = MyStrings.SafeToInt(val);
                            }
                            break;
                        case "db":
                            {
                                ps.Signal.m_LevelOrBufferingPercent = MyStrings.SafeToInt(val);              
                            }
                            break;
                        case "dq":
                            {
                                ps.Signal.m_QualityOrMinus = MyStrings.SafeToInt(val);
                            }
                            break;
                        case "dl":
                            {
                                // Only the exact text "1" counts as locked here, and any other
                                // value, including a number above 1, stores 0;
                                // JniToTimeTunerStatus keeps the number instead.
                                ps.Signal.m_bSignalLockedOrMinus = val == "1" ? 1 : 0;
                            }
                            break;
                        case "dp":
                            {
                                ps.Signal.m_Peers = MyStrings.SafeToInt(val);
                            }
                            break;
                        case "dr":
                            {
                                // Dropped traffic uses the code dr in this record.
                                ps.Signal.m_DroppedTraffic = MyStrings.SafeToInt(val);
                            }
                            break;
                        // Playback params
                        case "tt":
                            {
                                ps.TunerType = (ETunerTypes)MyStrings.SafeToInt(val);
                            }
                            break;
                        case "gp":
                            {
                                ps.bIsPaused = val == "1";
                            }
                            break;
                        case "pc":
                            {
                                ps.bIsCrypted = val == "1";
                            }
                            break;
                        case "ms":
                            {
                                ps.IsMoreOneStream = val == "1";
                            }
                            break;
                        case "pm":
                            {
                                ps.EnginePlayBackMode = (EEnginePlayBackMode)MyStrings.SafeToInt(val);
                            }
                            break;
                        case "ts":
                            {
                                ps.bIsTS = (val == "1");
                            }
                            break;
                        case "vf":
                            {
                                ps.VideoType = (EVideoFormatType)(MyStrings.SafeToInt(val));
                            }
                            break;
                        //Critical message
                        case "cm":
                            {
                                // Because the record is cut at commas, the message cannot contain
                                // one; each '|' in it is turned into a comma here.
                                criticalMessage = val.Replace("|", ",");
                            }
                            break;
                        default:
                            break;
                    }//switch (code)
                }
            }

            return ps;

        }
        /// <summary>
        /// Per-graph fields go into m_List[nGraph]. ct has to come first to create that many blank
        /// descriptions, and ed closes one graph and moves on to the next slot. Example:
        /// "ct2||id1||nmA||ed||id2||nmB||ed" fills both entries. With no default case, unknown
        /// codes are ignored.
        /// </summary>
        public static GraphDescriptionList JniToGraphDescriptionList(string text)
        {
            GraphDescriptionList gd = new GraphDescriptionList();

            if (!string.IsNullOrEmpty(text))
            {

                List<string> list = MySplit(text);
                // Index of the graph currently being filled; only ed advances it.
                int nGraph = 0;

                foreach (string s in list)
                {
                    if (s.Length < 2)
                        continue;

                    string code = s.Substring(0, 2);
                    string val = s.Substring(2);

                    switch (code)
                    {
                        case "mx":
                            {
                                gd.m_MaxGraphsCount = MyStrings.SafeToInt(val);
                            }
                            break;
                        case "wl":
                            {
                                gd.m_MainDisplayLeft = MyStrings.SafeToInt(val);
                            }
                            break;
                        case "wt":
                            {
                                gd.m_MainDisplayTop = MyStrings.SafeToInt(val);
                            }
                            break;
                        case "wr":
                            {
                                gd.m_MainDisplayRight = MyStrings.SafeToInt(val);
                            }
                            break;
                        case "wb":
                            {
                                gd.m_MainDisplayBottom = MyStrings.SafeToInt(val);
                            }
                            break;
                        case "ct":
                            {
                                int nCount = MyStrings.SafeToInt(val);

                                if (nCount > 0)
                                {
                                    // Each slot is filled with a fresh description so the
                                    // per-graph fields below can set members on it directly.
                                    gd.m_List = new GraphDescription[nCount];

                                    for (int i = 0; i < nCount; i++)
                                        gd.m_List[i] = new GraphDescription();

                                }
                            }
                            break;
                        case "cu":
                            {
                                // cu identifies the current graph by its ID, independent of its
                                // position in m_List.
                                GraphID gid = new GraphID(MyStrings.SafeToInt(val));
                                gd.m_CurrentGraph = gid;
                            }
                            break;

                        case "id":
                            {
                                gd.m_List[nGraph].m_GraphID = new GraphID(MyStrings.SafeToInt(val));
                            }
                            break;
                        case "dv":
                            {
                                gd.m_List[nGraph].m_ChannelID.m_DevID.All = MyStrings.SafeToUInt32(val);
                            }
                            break;
                        case "si":
                            {
                                gd.m_List[nGraph].m_ChannelID.m_SID = MyStrings.SafeToUInt16(val);
                            }
                            break;
                        case "tr":
                            {
                                // TryParse reads decimal and stores 0 when the value does not
                                // parse.
                                ulong.TryParse(val, out gd.m_List[nGraph].m_ChannelID.m_TransponderID);
                            }
                            break;
                        case "nm":
                            {
                                gd.m_List[nGraph].m_Caption = val;
                            }
                            break;
                        case "tp":
                            {
                                gd.m_List[nGraph].m_Type = (GraphDescription.EType)MyStrings.SafeToInt(val);
                            }
                            break;
                        case "ed":
                            {
                                nGraph++;
                            }
                            break;
                    }//switch
                }//foreach
            }//if (!string.IsNullOrEmpty(text))

            return gd;
        }

        /// <summary>
        /// Null or empty text gives a default object. The release and both activation flags are set
        /// only by the exact text "1".
        /// </summary>
        public static AboutEngineInfo Jni2AboutEngineInfo(string text)
        {
            AboutEngineInfo ae = new AboutEngineInfo();


            if (!string.IsNullOrEmpty(text))
            {
                List<string> list = MySplit(text);

                foreach (string s in list)
                {
                    if (s.Length < 2)
                        continue;

                    string code = s.Substring(0, 2);
                    string val = s.Substring(2);

                    switch (code)
                    {
                        case "ev":
                            {
                                ae.m_EngineVerion = MyStrings.SafeToInt(val);
                            }
                            break;
                        case "rl":
                            {
                                ae.m_bRelease = val == "1";
                            }
                            break;
                        case "ed":
                            {
                                ae.m_ExtName = val;
                            }
                            break;
                        case "ap":
                            {
                                ae.m_EngineApiVersion = MyStrings.SafeToInt(val);
                            }
                            break;
                        case "rs":
                            {
                                ae.m_RegistrationState = (ERegistrationState)MyStrings.SafeToInt(val);
                            }
                            break;
                        case "rt":
                            {
                                ae.m_TrialDays = MyStrings.SafeToInt(val);
                            }
                            break;
                        case "lt":
                            {
                                ae.m_LicenceType = (ELicenceType)MyStrings.SafeToInt(val);
                            }
                            break;
                        case "pv":
                            {
                                ae.m_bGarroDorActived = val == "1";
                            }
                            break;
                        case "pd":
                            {
                                ae.m_bProgDVBActived = val == "1";
                            }
                            break;
                        default:
                            break;
                    }//switch
                }//foreach

            }//if

            return ae;
        }

        /// <summary>
        /// Unlike Jni2AboutEngineInfo, null or empty text gives null rather than a default object.
        /// </summary>
        public static EngineRegistrationState Jni2EngineRegistrationState(string text)
        {
            if (!string.IsNullOrEmpty(text))
            {
                EngineRegistrationState engineState = new EngineRegistrationState();

                List<string> list = MySplit(text);

                foreach (string s in list)
                {
                    if (s.Length < 2)
                        continue;

                    string code = s.Substring(0, 2);
                    string val = s.Substring(2);

                    switch (code)
                    {
                        case "lt":
                            {
                                engineState.m_LicenceType = (ELicenceType)MyStrings.SafeToInt(val);
                            }
                            break;
                        case "st":
                            {
                                engineState.m_LongState = (EngineRegistrationState.ELongRegistrationState)MyStrings.SafeToInt(val);
                            }
                            break;
                        case "rn":
                            {
                                engineState.m_bRequestName = (val == "1");
                            }
                            break;
                        case "nm":
                            {
                                engineState.m_Name = val;
                            }
                            break;
                        case "id":
                            {
                                engineState.m_HardwareID = val;
                            }
                            break;
                        case "tr":
                            {
                                engineState.m_TrialDays = MyStrings.SafeToInt(val);
                            }
                            break;
                        default:
                            break;
                    }//switch

                }//foreach

                return engineState;

            }//if (!string.IsNullOrEmpty(text))

            return null;
        }//EngineRegistrationState Jni2EngineRegistrationState(string text)



        /// <summary>
        /// Reads one level of the plugin menu tree. Each call first appends a fresh item to parent
        /// and fills it from the lines at index. en ends that item and starts the next sibling,
        /// until count items are done, and su N reads the next N items as children of the current
        /// item through recursion. index is shared by ref, so the caller resumes where the child
        /// stopped.
        /// </summary>
        static void Text2PluginsMenuesHelper(PluginMenuItem parent, List<string> lines, ref int index, int count)
        {
            PluginMenuItem cur = new PluginMenuItem();

            if (parent.m_SubItems == null)
                parent.m_SubItems = new List<PluginMenuItem>();

            // The item is attached before any of its fields are read, so even an item with no
            // fields stays in the tree.
            parent.m_SubItems.Add(cur);

            while (index < lines.Count)
            {
                string s = lines[index];

                // Lines too short for a code are stepped over here, because the shared index++ at
                // the bottom is bypassed by continue.
                if (s.Length < 2)
                {
                    index++;
                    continue;
                }

                string code = s.Substring(0, 2);
                string val = s.Substring(2);

                switch (code)
                {
                    case "nm":
                        {
                            cur.m_Caption = val;
                        }
                        break;
                    case "id":
                        {
                            cur.m_ID = MyStrings.SafeToInt(val);
                        }
                        break;
                    case "ck":
                        {
                            cur.m_bChecked = val == "1";
                        }
                        break;
                    case "ds":
                        {
                            cur.m_bDisabled = val == "1";
                        }
                        break;
                    case "sp":
                        {
                            // A separator is marked by the code alone; its value is not read.
                            cur.m_bSeparator = true;
                        }
                        break;
                    case "en":
                        {
                            // On the count-th en the function returns without stepping past that
                            // en; the caller's own index++ after its su case consumes it.
                            count--;
                            if (count <= 0)
                                return;

                            // Any en before the count is reached opens the next sibling at this
                            // level.
                            cur = new PluginMenuItem();
                            parent.m_SubItems.Add(cur);
                        }
                        break;
                    case "su":
                        {
                            // Steps past the su line so the child call begins at the first child
                            // field.
                            index++;
                            int subCount = MyStrings.SafeToInt(val);

                            // The children attach to cur, the item that carried the su field.
                            Text2PluginsMenuesHelper(cur, lines, ref index, subCount);
                        }
                        break;
                    default:
                        break;


                }//switch

                index++;

            }//while
        }//void Text2PluginsMenuesHelper(PluginMenuItem parent, List<string> lines, ref int index, int count)

        public static PluginMenuItem Text2PluginsMenues(string text)
        {
            if (!string.IsNullOrEmpty(text))
            {
                PluginMenuItem root = new PluginMenuItem();

                List<string> lines = JniTextConvertor.MySplit(text);

                int index = 0;

                // A count of int.MaxValue lets the top level run until the lines run out rather
                // than stopping at an en.
                Text2PluginsMenuesHelper(root, lines, ref index, int.MaxValue);


                //SKIP root
                if (root.m_SubItems.Count == 1)
                    root = root.m_SubItems[0];

                // When the top level holds a single item, that item is returned instead of the
                // blank root; the helper always adds at least one item, so m_SubItems is non-null
                // here. Example: "nmMain||su2||nmA||en||nmB||en" returns the item Main with
                // children A and B.
                return root;
            }

            // Null or empty text gives null.
            return null;
        }



        /// <summary>
        /// Modules arrive as groups of fields, each opened by id. selected gets the index of the
        /// enabled module, or -1 when none is enabled; with several enabled, the last one wins.
        /// Null or empty text gives null.
        /// </summary>
        public static List<ModuleInfo> Text2Modules(string text, out int selected)
        {
            selected = -1;

            if (!string.IsNullOrEmpty(text))
            {
                List<ModuleInfo> list = new List<ModuleInfo>();

                List<string> sl = JniTextConvertor.MySplit(text);

                ModuleInfo in_mi = new ModuleInfo();

                foreach (string s in sl)
                {
                    if (s.Length < 2)
                        continue;

                    string code = s.Substring(0, 2);
                    string val = s.Substring(2);

                    switch (code)
                    {
                        case "id":
                            {
                                // A new id stores the module built so far if it had an ID, so nm,
                                // en or ve arriving before the first id go to the first module.
                                if (!string.IsNullOrEmpty(in_mi.ID))
                                {
                                    list.Add(in_mi);
                                    in_mi = new ModuleInfo();
                                }

                                in_mi.ID = val;
                            }
                            break;
                        case "nm":
                            {
                                in_mi.Name = val;
                            }
                            break;
                        case "en":
                            {
                                in_mi.bEnabled = val == "1";

                                // The current module is stored only later, so its index will be
                                // the present list.Count. Example: "idA||en0||idB||en1" sets
                                // selected to 1, the index of B.
                                if (in_mi.bEnabled)
                                    selected = list.Count;
                            }
                            break;
                        case "ve":
                            {
                                in_mi.Version = Tools.MyStrings.SafeToInt(val);
                            }
                            break;
                        default:
                            break;
                    }//switch
                }//foreach

                // The last module has no following id, so it is stored here if it had an ID.
                if (!string.IsNullOrEmpty(in_mi.ID))
                {
                    list.Add(in_mi);
                }

                // Keeps selected inside the list when the enabled flag belonged to a module that
                // was never stored; with an empty list this gives -1.
                if (selected >= list.Count)
                    selected = list.Count - 1;

                return list;
            }

            return null;
        }//List<ModuleInfo> Text2Modules(string text, out int selected)

        /// <summary>
        /// Reads one delivery system description; null or empty text gives a default object.
        /// </summary>
        public static DeliverySystemInfo Jni2DeliverySystemInfo(string text)
        {
            DeliverySystemInfo firtLine = new DeliverySystemInfo();

            if (!string.IsNullOrEmpty(text))
            {
                List<string> list = JniTextConvertor.MySplit(text);

                foreach (string s in list)
                {
                    if (s.Length < 3)
                        continue;

                    string code = s.Substring(0, 3);
                    string val = s.Substring(3);

                    switch (code)
                    {
                        case "nid":
                            {
                                firtLine.m_NID = MyStrings.SafeToUInt16(val);
                            }
                            break;
                        case "tid":
                            {
                                firtLine.m_TID = MyStrings.SafeToUInt16(val);
                            }
                            break;
                        case "nam":
                            {
                                firtLine.m_Name = val;
                            }
                            break;
                        case "frq":
                            {
                                // frq carries a comma-separated list: "frq11700,12100" gives a
                                // two-element array, and a later frq replaces the whole array.
                                string[] arrstr = val.Split(',');
                                firtLine.m_Freq = new int[arrstr.Length];

                                for (int i = 0; i < arrstr.Length; i++)
                                    firtLine.m_Freq[i] = MyStrings.SafeToInt(arrstr[i]);
                            }
                            break;
                        case "sym":
                            {
                                firtLine.m_SymbolRate = MyStrings.SafeToInt(val);
                            }
                            break;
                        case "mod":
                            {
                                firtLine.m_Modulation = (EModulationValues)MyStrings.SafeToInt(val);
                            }
                            break;
                        case "isb":
                            {
                                firtLine.m_IsVertialPolarization = val == "1";
                            }
                            break;
                        case "isc":
                            {
                                firtLine.m_IsCircual = val == "1";
                            }
                            break;
                        case "fec":
                            {
                                firtLine.m_FEC = (EFecValues)MyStrings.SafeToInt(val);
                            }
                            break;
                        case "rol":
                            {
                                firtLine.m_RollOff = (ERollOffValues)MyStrings.SafeToInt(val);
                            }
                            break;
                        case "tun":
                            {
                                firtLine.m_TunerType = (ETunerTypes)MyStrings.SafeToInt(val);
                            }
                            break;
                        case "pos":
                            {
                                firtLine.m_SatPosition = MyStrings.SafeToInt(val);
                            }
                            break;
                        default:
                            break;
                    }//swatch
                }//foreach

            }//if

            return firtLine;
        }//DeliverySystemInfo Jni2DeliverySystemInfo(string text)

        /// <summary>
        /// The text has two blocks split by "||||": the options first, then the mode names, each
        /// block made of "||" fields. Null or empty text gives default options.
        /// </summary>
        public static BDAOptions Jni2BDA(string text)
        {
            BDAOptions bda = new BDAOptions();

            if (!string.IsNullOrEmpty(text))
            {
                // Non-empty text always yields at least one piece, so lines[0] exists.
                List<string> lines = MySplit(text, "||||");

                List<string> list = MySplit(lines[0]);

                if (lines.Count > 1)
                    bda.m_Modes = MySplit(lines[1]);
                else
                    bda.m_Modes = new List<string>();

                foreach (string s in list)
                {
                    if (s.Length < 3)
                        continue;

                    string code = s.Substring(0, 3);
                    string val = s.Substring(3);

                    switch (code)
                    {
                        case "msl":
                            {
                                bda.m_ModeIndex = MyStrings.SafeToInt(val);
                            }
                            break;
                        case "drc":
                            {
                                bda.m_DiseqRepeatCount2 = MyStrings.SafeToInt(val);
                            }
                            break;
                        case "ddl":
                            {
                                // ddl is a delay in whole milliseconds.
                                bda.m_DiseqDelay = TimeSpan.FromMilliseconds(MyStrings.SafeToInt(val));
                            }
                            break;
                        case "mod":
                            {
                                // These flags look only at the first character of the value, so
                                // "1" and "10" both count as true.
                                bda.m_IsNotStartMoreOneDeviceAtOnce = val[0] == '1';
                            }
                            break;
                        case "utr":
                            {
                                bda.m_IsUseTunerRequest = val[0] == '1';
                            }
                            break;
                        case "drq":
                            {
                                bda.m_IsUseDemultiplexor = val[0] == '1';
                            }
                            break;
                        case "srk":
                            {
                                bda.m_IsUseSymbolrateinKS = val[0] == '1';
                            }
                            break;
                        case "hyb":
                            {
                                bda.m_bHybridTuner_C_T = val[0] == '1';                                
                            }
                            break;
                        case "hbp":
                            {
                                bda.m_bHybridTuner_C_T_Possible = val[0] == '1';
                            }
                            break;
                        default:
                            break;
                    }//switch
                }//foreach
            }//if

            return bda;
        }//BDAOptions Jni2BDA(string text)

        /// <summary>
        /// Writes all nine options on every call, booleans as 1 or 0 and the DiSEqC delay as whole
        /// milliseconds, truncating 2.7 ms to 2. The mode names in m_Modes are not written.
        /// </summary>
        public static string JniFromBDA(BDAOptions bda)
        {
            return string.Format("msl{0}||drc{1}||ddl{2}||mod{3}||utr{4}||drq{5}||srk{6}||hyb{7}||hbp{8}",
                bda.m_ModeIndex,
                bda.m_DiseqRepeatCount2,
                (int)bda.m_DiseqDelay.TotalMilliseconds,
                bda.m_IsNotStartMoreOneDeviceAtOnce ? 1 : 0,
                bda.m_IsUseTunerRequest ? 1 : 0,
                bda.m_IsUseDemultiplexor ? 1 : 0,
                bda.m_IsUseSymbolrateinKS ? 1 : 0,
                bda.m_bHybridTuner_C_T ? 1 : 0,
                bda.m_bHybridTuner_C_T_Possible ? 1 : 0
                );

        }

        /// <summary>
        /// Null or empty text gives default proxy settings; only the exact text "1" enables the
        /// proxy or authentication.
        /// </summary>
        public static ProxyParams Jni2ProxyParams(string text)
        {
            ProxyParams p = new ProxyParams();

            if (!string.IsNullOrEmpty(text))
            {
                List<string> list = MySplit(text);

                foreach (string s in list)
                {
                    if (s.Length < 3)
                        continue;

                    string code = s.Substring(0, 3);
                    string val = s.Substring(3);

                    switch (code)
                    {
                        case "ena":
                            {
                                p.m_bEnabled = (val == "1");
                            }
                            break;
                        case "hst":
                            {
                                p.m_Host = val;
                            }
                            break;
                        case "por":
                            {
                                p.m_Port = MyStrings.SafeToInt(val);
                            }
                            break;
                        case "aut":
                            {
                                p.m_bAuthenticationEnabled = val == "1";
                            }
                            break;
                        case "log":
                            {
                                p.m_Login = val;
                            }
                            break;
                        case "psw":
                            {
                                p.m_Password = val;
                            }
                            break;
                        default:
                            break;
                    }//switch
                }//foreach

            }//if

            return p;



        }//ProxyParams Jni2ProxyParams(string text)

        /// <summary>
        /// Writes all six fields on every call. string.Format writes a null host, login or password
        /// as empty text, and Jni2ProxyParams reads an empty value back as "", so null does not
        /// survive a round trip.
        /// </summary>
        public static string JniFromProxyParams(ProxyParams p)
        {
            return string.Format("ena{0}||hst{1}||por{2}||aut{3}||log{4}||psw{5}",
                p.m_bEnabled ? 1 : 0,
                p.m_Host,
                p.m_Port,
                p.m_bAuthenticationEnabled ? 1 : 0,
                p.m_Login,
                p.m_Password
                );
        }

        /// <summary>
        /// With no default case, unknown codes are ignored and absent fields keep their defaults;
        /// null or empty text gives a default result.
        /// </summary>
        public static BlindScannerStepResult Jni2BlindStepResult(string text)
        {
            BlindScannerStepResult bssr = new BlindScannerStepResult();
            if (!string.IsNullOrEmpty(text))
            {
                List<string> list = JniTextConvertor.MySplit(text);

                foreach (string s in list)
                {
                    if (s.Length < 3)
                        continue;



                    string code = s.Substring(0, 3);
                    string val = s.Substring(3);

                    switch (code)
                    {
                        case "nfq":
                            {
                                bssr.m_ResultNextFrequency = Tools.MyStrings.SafeToInt(val);
                            }
                            break;
                        case "frq":
                            {
                                bssr.m_ResultFrequency = Tools.MyStrings.SafeToInt(val);
                            }
                            break;
                        case "srt":
                            {
                                bssr.m_ResultSymbolRate = Tools.MyStrings.SafeToInt(val);
                            }
                            break;
                        case "mod":
                            {
                                bssr.m_ResultModulation = (EModulationValues)Tools.MyStrings.SafeToInt(val);
                            }
                            break;
                        case "fec":
                            {
                                bssr.m_ResultFEC = (BaseTypes.EFecValues)Tools.MyStrings.SafeToInt(val);
                            }
                            break;
                        case "rol":
                            {
                                bssr.m_ResultRollOff = (ERollOffValues)Tools.MyStrings.SafeToInt(val);
                            }
                            break;
                        case "pil":
                            {
                                bssr.m_ResultPilot = (EPilotValues)Tools.MyStrings.SafeToInt(val);
                            }
                            break;
                    }//switch
                }//foreach
            }


            return bssr;
        }


        /// <summary>
        /// Separator levels: eight bars split the globals from the transponder list, six split
        /// transponders, four split the lines within one transponder, and two split fields. Longer
        /// runs are cut first, so the shorter runs inside each piece stay intact for the next
        /// level. Anything other than exactly two top blocks leaves the status with an empty
        /// transponder list.
        /// </summary>
        public static BuffersStatus JniToBuffersStatus(string text)
        {
            List<string> blocks = MySplit(text, "||||||||");

            BuffersStatus buffStatus = new BuffersStatus();

            // The list is created up front so callers get an empty list, not null, when the text
            // holds no transponders.
            buffStatus.m_Transponders = new List<BuffersStatus.TranponderBufferStatus>();

            if (blocks.Count == 2)
            {
                //Global params (pch|, syr| and cur|)
                {
                    List<string> glParamsList = MySplit(blocks[0]);

                    foreach (string s in glParamsList)
                    {
                        if (s.Length < 3)
                            continue;

                        string code = s.Substring(0, 3);
                        string val = s.Substring(3);

                        switch (code)
                        {
                            case "pch":
                                buffStatus.m_bPerChannelMode = val == "1";
                                break;
                            case "syr":
                                buffStatus.m_bIsSyncRecord = val == "1";
                                break;
                            case "cur":
                                buffStatus.m_CurrentTransponder = Tools.MyStrings.SafeToInt(val);
                                break;
                            default:
                                break;
                        }
                    }//foreach (glParamsList)
                }//Global params


                {

                    List<string> TranspondersStrings = MySplit(blocks[1], "||||||");

                    //TRANSPONDERS LOOP
                    foreach (string trStr in TranspondersStrings)
                    {
                        List<string> transponderLines = MySplit(trStr, "||||");


                        BuffersStatus.TranponderBufferStatus ts = new BuffersStatus.TranponderBufferStatus();
                        buffStatus.m_Transponders.Add(ts);

                        //openChannels
                        ts.m_OpenChannels = new List<BuffersStatus.TranponderBufferStatus.OpenChannel>();

                        List<string> transponpderParams = MySplit(transponderLines[0]);


                        foreach (string s in transponpderParams)
                        {
                            if (s.Length < 3)
                                continue;

                            string code = s.Substring(0, 3);
                            string val = s.Substring(3);

                            switch (code)
                            {
                                case "dev":
                                    {
                                        // The device ID is read in decimal and stays 0 when it
                                        // does not parse.
                                        long.TryParse(val, out ts.m_TransponderDeviceID);
                                    }
                                    break;
                                case "sst":
                                    {
                                        long fileTime;
                                        // sst is a raw FILETIME tick count, without the 20-bit
                                        // shift DateTimeFromStateString applies; a value that
                                        // fails to parse leaves the start time unset.
                                        if (long.TryParse(val, out fileTime))
                                            ts.m_UtcStartTime = DateTime.FromFileTimeUtc(fileTime);
                                    }
                                    break;
                                case "use":
                                    {
                                        ts.m_BufferUsage10000 = Tools.MyStrings.SafeToInt(val);
                                    }
                                    break;
                                case "bus":
                                    {
                                        ts.m_BufferingSizeInKBytes = Tools.MyStrings.SafeToInt(val);
                                    }
                                    break;
                                case "tss":
                                    {
                                        ts.m_TimeShiftBufferSize = Tools.MyStrings.SafeToInt(val);
                                    }
                                    break;
                                case "cas":
                                    {
                                        ts.m_CacheSize = Tools.MyStrings.SafeToInt(val);
                                    }
                                    break;
                                case "cau":
                                    {
                                        ts.m_CacheUsage100 = Tools.MyStrings.SafeToInt(val);
                                    }
                                    break;
                                case "cae":
                                    {
                                        ts.m_CacheErrors = Tools.MyStrings.SafeToInt(val);
                                    }
                                    break;
                                default:
                                    break;


                            }//switch
                        }//foreach (transponpderParams)


                        if (transponderLines.Count > 1)
                        {
                            // The second line is a full channel record in the JniToChannel format,
                            // holding this transponder's tuning parameters.
                            ts.m_TransponserParams = JniToChannel(transponderLines[1]);

                            // Every line from index 2 on describes one open channel on this
                            // transponder, with its own empty list of record files.
                            for (int i = 2; i < transponderLines.Count; i++)
                            {
                                //Graph Dsc
                                BuffersStatus.TranponderBufferStatus.OpenChannel och = new BuffersStatus.TranponderBufferStatus.OpenChannel();
                                och.m_RecordInfos = new List<BuffersStatus.TranponderBufferStatus.RecordFileInfo>();
                                ts.m_OpenChannels.Add(och);

                                List<string> graphDscPrams = MySplit(transponderLines[i]);

                                foreach (string s in graphDscPrams)
                                {
                                    if (s.Length < 3)
                                        continue;

                                    string code = s.Substring(0, 3);
                                    string val = s.Substring(3);

                                    switch (code)
                                    {
                                        case "gid":
                                            {
                                                och.m_GraphID = new GraphID(Tools.MyStrings.SafeToInt(val));
                                            }
                                            break;
                                        case "sid":
                                            {
                                                och.m_SID = Tools.MyStrings.SafeToInt(val);
                                            }
                                            break;
                                        case "buf":
                                            {
                                                och.m_BufferUsage10000 = Tools.MyStrings.SafeToInt(val);
                                            }
                                            break;
                                        case "stt":
                                            {
                                                long fileTime;
                                                // stt, like sst, is a raw FILETIME tick count with
                                                // no shift.
                                                if (long.TryParse(val, out fileTime))
                                                    och.m_UtcStartTime = DateTime.FromFileTimeUtc(fileTime);
                                            }
                                            break;
                                        default:
                                            break;

                                    }//switch
                                }//foreach ()
                            }//for
                        }//if

                    }
                }

            }//if


            return buffStatus;
        }//BuffersStatus JniToBuffersStatus(string text)

        /// <summary>
        /// The traffic counters are 64-bit and parsed with TryParse, which stores 0 for text that
        /// does not parse; null or empty input gives a default object.
        /// </summary>
        public static InputTrafficInformation JniToInputTrafficInformation(string text)
        {
            InputTrafficInformation it = new InputTrafficInformation();

            if (!string.IsNullOrEmpty(text))
            {
                List<string> list = MySplit(text);

                foreach (string s in list)
                {
                    if (s.Length < 3)
                        continue;

                    string code = s.Substring(0, 3);
                    string val = s.Substring(3);

                    switch (code)
                    {
                        case "aud":
                            {
                                long.TryParse(val, out it.m_AudioTraffic);
                            }
                            break;
                        case "vid":
                            {
                                long.TryParse(val, out it.m_VideoTraffic);
                            }
                            break;
                        case "cha":
                            {
                                long.TryParse(val, out it.m_ChannelTraffic);
                            }
                            break;
                        case "drp":
                            {
                                long.TryParse(val, out it.m_DroppedChannelTraffic);
                            }
                            break;
                        case "tot":
                            {
                                long.TryParse(val, out it.m_TotalTraffic);
                            }
                            break;
                        case "typ":
                            {
                                it.m_TransportType = val;
                            }
                            break;
                        case "htm":
                            {
                                // Only the exact text "1" marks an HTML source.
                                it.m_bHtmlSource = val == "1";
                            }
                            break;
                        default:
                            break;
                    }//switch
                }//foreach(lines);
            }

            return it;
        }
    }

}
