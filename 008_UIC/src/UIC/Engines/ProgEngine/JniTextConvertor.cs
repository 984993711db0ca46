/*
 * Converts channel, provider, sub-channel, menu and engine-status data between .NET objects and
 * flat key/value text exchanged with a playback engine. Each field is a short key prefix (two or
 * three characters) followed by its value. Most formats use "||" as the separator and are split by
 * MySplit; media properties, engine state and graph lists use commas instead. The serializers
 * leave out zero or empty values, so the matching parser keeps whatever default the new object
 * already has. The parsers read fields in order and switch on the key, and some depend on that
 * order: counts come before elements, "sci" and "id" start new records, and "su"/"en" nest menus.
 */
using BaseEngine;
using BaseTypes;
using System;
using System.Collections.Generic;
using System.Text;

namespace UIC.Engines.ProgEngine {
    public class JniTextConvertor {
        /// <summary>
        /// Splits on "||" and keeps empty fields between two separators. A trailing separator does
        /// not add an empty last field. Examples: "a||b" gives ["a","b"], "a||||b" gives
        /// ["a","","b"], "a||" gives ["a"], "a|||b" gives ["a","|b"], and "" gives an empty list. A
        /// null line throws when Length is read.
        /// </summary>
        public static List<String> MySplit(String line) {
            var list = new List<String>();
            int start = 0;
            int end = 0;
            while (end < line.Length) {
                end = line.IndexOf("||", end);
                if (end < 0)
                    end = line.Length;
                // When no separator remains, end was set to line.Length, so this takes the rest of
                // the line. After end += 2 the loop condition ends the scan.
                list.Add(line.Substring(start, end - start));
                end = end + 2;
                start = end;
            }
            return list;
        }
        /// <summary>
        /// Builds a Channel from "||"-separated fields whose first three characters are the key.
        /// Returns null when the text is null, empty or no longer than three characters. Any field
        /// not present keeps the value that new Channel() gives it.
        /// </summary>
        public static Channel JniToChannel(String text) {
            Channel ch = null;
            if (!String.IsNullOrEmpty(text) && text.Length > 3) {
                ch = new Channel();
                int lng = 0;
                // Provider and network names start with a placeholder, so they are never empty
                // unless "prv" or "net" supplies an empty value.
                ch.m_ProviderName = "{Empty name}";
                ch.m_NetworkName = "{Empty name}";
                List<String> split = MySplit(text);
                foreach (var f in split) {
                    // Fields too short to hold a three-character key (including the empty ones
                    // MySplit keeps) are skipped silently.
                    if (f.Length < 3)
                        continue;
                    String key = f.Substring(0, 3);
                    String value = f.Substring(3);

                    switch (key) {
                        case "sid":
                        ch.m_ID.m_SID         = Tools.MyStrings.SafeToUInt16(value);
                        break;
                        case "tid":
                        ch.m_TID         = Tools.MyStrings.SafeToUInt16(value);
                        break;
                        case "nid":
                        ch.m_NID         = Tools.MyStrings.SafeToUInt16(value);
                        break;
                        case "art":
                        ch.m_rawArchiveRecordTime         = Tools.MyStrings.SafeToUInt16(value);
                        break;
                        case "frq":
                        ch.m_Frequency         = Tools.MyStrings.SafeToInt(value);
                        break;
                        case "cap":
                        ch.m_Caption          = value;
                        break;
                        case "prv":
                        ch.m_ProviderName          = value;
                        break;
                        case "net":
                        ch.m_NetworkName          = value;
                        break;
                        case "vid":
                        ch.m_VideoPID         = Tools.MyStrings.SafeToUInt16(value);
                        break;
                        case "ptg":
                        ch.m_PlaybackTag         = (byte)Tools.MyStrings.SafeToInt(value);
                        break;
                        case "cdp":
                        ch.m_ItvCodePage         = Tools.MyStrings.SafeToUInt16(value);
                        break;
                        case "pcr":
                        ch.m_PCR_PID         = Tools.MyStrings.SafeToUInt16(value);
                        break;
                        case "pmt":
                        ch.m_PMT_PID         = Tools.MyStrings.SafeToUInt16(value);
                        break;
                        case "ecm":
                        ch.m_ECM_PID         = Tools.MyStrings.SafeToUInt16(value);
                        break;
                        case "flg":
                        ch.m_Flags         = (EChFlags)Tools.MyStrings.SafeToUInt16(value);
                        break;
                        case "fv9":
                        ch.m_Favorites1_9 = (byte)Tools.MyStrings.SafeToUInt16(value);
                        break;
                        case "cnt":
                        // "cnt" only sizes the language-stream array; the "lng" fields that follow
                        // fill it. A count of zero or less leaves the array as it was.
                        var count = Tools.MyStrings.SafeToInt(value);
                        if (count > 0)
                            ch.m_LngStreams = new ChannelLngStream[count];
                        break;
                        case "lng":
                        // Language streams fill slots in arrival order through lng. Entries beyond
                        // the array length are dropped, so "cnt" has to come before any "lng", as
                        // JniFromChannel writes it.
                        if (lng < ch.m_LngStreams.Length) {
                            var ss = value.Split(',');
                            var lngs = new ChannelLngStream();
                            // The value must have exactly six comma-separated parts: pid, stream
                            // type, subtype, magazine/ancillary page, page/composition page,
                            // language id. Any other shape is skipped without using a slot, which
                            // leaves that slot at its default.
                            if (ss.Length == 6) {
                                lngs.m_Pid = (ushort) Tools.MyStrings.SafeToInt(ss[0]);
                                lngs.m_StreamType = (EStreamTypes) Tools.MyStrings.SafeToInt(ss[1]);
                                lngs.m_SubType = (sbyte) Tools.MyStrings.SafeToInt(ss[2]);
                                lngs.m_ancillary_page_id_MagazineNumber = (ushort) Tools.MyStrings.SafeToInt(ss[3]);
                                lngs.m_composition_page_id_PageNumber = (ushort) Tools.MyStrings.SafeToInt(ss[4]);
                                lngs.m_LanguageID.UIntValue = Tools.MyStrings.SafeToUInt32(ss[5]);
                                ch.m_LngStreams[lng++] = lngs;
                            }
                        }
                        break;
                        case "cau":
                        ch.m_rawCurrentAudio = (sbyte)Tools.MyStrings.SafeToInt(value);
                        break;
                        case "csb":
                        ch.m_rawCurrentSubtitle = (sbyte)Tools.MyStrings.SafeToInt(value);
                        break;
                        case "chm":
                        ch.m_ChannelMask = (byte) Tools.MyStrings.SafeToInt(value);
                        break;
                        case "smr":
                        ch.m_SymbolRate         = Tools.MyStrings.SafeToInt(value);
                        break;
                        case "dvb":
                        ch.m_DvbModulationPack.Value = Tools.MyStrings.SafeToUInt32(value);
                        break;

                        case "vrt":
                        ch.m_IsVertPol = Tools.MyStrings.SafeToUInt32(value) != 0;
                        break;

                        case "3df":
                        ch.m_3DFormat = (E3DFormat)Tools.MyStrings.SafeToInt(value);
                        break;

                        case "esh":
                        // The value counts 30-minute steps: "esh2" gives 60 minutes, "esh-1" gives
                        // minus 30 minutes.
                        ch.m_EpgShift = TimeSpan.FromMinutes(30 * Tools.MyStrings.SafeToInt(value));
                        break;

                        case "sub":
                        ch.m_SubChannelID         = Tools.MyStrings.SafeToUInt16(value);
                        break;
                        case "num":
                        ch.m_ChannelNumber         = Tools.MyStrings.SafeToInt(value);
                        break;
                        case "onm":
                        ch.m_OrigenalChannelNumber         = (ushort) Tools.MyStrings.SafeToInt(value);
                        break;
                        case "upd":
                        ch.m_UserChangedFlags = (EUserChangedFlags)(int) Tools.MyStrings.SafeToUInt32(value);
                        break;
                        case "rat":
                        ch.m_Ratio.Value = Tools.MyStrings.SafeToUInt16(value);
                        break;
                        case "zom":
                        ch.m_Zoom         = Tools.MyStrings.SafeToInt(value);
                        break;
                        case "ltb":
                        ch.m_LetterBox         = (ELetterBox)Tools.MyStrings.SafeToInt(value);
                        break;
                        case "vfm":
                        ch.m_VideoFormat         = (EVideoFormatType)Tools.MyStrings.SafeToInt(value);
                        break;

                        case "chc":
                        ch.m_ChCounter         = Tools.MyStrings.SafeToUInt16(value);
                        break;
                        case "dev":
                        ch.m_ID.m_DevID.All = Tools.MyStrings.SafeToUInt32(value);
                        break;
                        case "tun":
                        ch.m_TunerType = (ETunerTypes)Tools.MyStrings.SafeToInt(value);
                        break;

                        case "s2e":
                        ch.m_S2Ext.Value = Tools.MyStrings.SafeToUInt32(value);
                        break;

                        case "idx":
                        ch.m_IndexInSourceList = Tools.MyStrings.SafeToUInt16(value);
                        break;

                        // The engine answers in decimal (the program writes "tri" to it in hex,
                        // JniFromChannel). If parsing fails, TryParse sets the field to 0.
                        case "tri":
                        UInt64.TryParse(value, out ch.m_ID.m_TransponderID);
                        break;

                        case "cat":
                        ch.m_CatchupType = (ECatchupType)Tools.MyStrings.SafeToInt(value);
                        break;

                        case "url":
                        ch.m_Url = value;
                        break;
                        // Unknown keys are logged together with the whole field and otherwise
                        // ignored, so parsing continues with the next field.
                        default:
                        CPC.Engines.Log.WriteLine("JniToChannel Error "+f);
                        break;
                    }
                }
            }
            return ch;
        }
        
        /// <summary>
        /// Serializes a Channel into the "||" format that JniToChannel reads. Apart from the four
        /// leading fields and a non-zero flag set, each field is written only when its value is
        /// non-zero or non-empty.
        /// </summary>
        public static String JniFromChannel(Channel ch) {
            var sb = new StringBuilder();
            // sid, dev, tun and tri are always written, with no leading separator. Every later
            // field is prefixed with "||". dev and tri are written in hexadecimal; the other
            // numbers here are decimal.
            sb.AppendFormat("sid{0}||dev{1:X}||tun{2}||tri{3:X}",
                ch.m_ID.m_SID,
                ch.m_ID.m_DevID.All,
                (int)ch.m_TunerType,
                ch.m_ID.m_TransponderID);
            // Text values are appended as they are. A value that contains "||" would therefore be
            // cut into extra fields by MySplit when read back.
            if (!String.IsNullOrEmpty(ch.m_Caption))
                sb.Append("||cap" + ch.m_Caption);
            if (!String.IsNullOrEmpty(ch.m_ProviderName))
                sb.Append("||prv" + ch.m_ProviderName);
            if (!String.IsNullOrEmpty(ch.m_NetworkName))
                sb.Append("||net" + ch.m_NetworkName);
            if (!String.IsNullOrEmpty(ch.m_Url))
                sb.Append("||url" + ch.m_Url);
            if (ch.m_TID != 0)
                sb.Append("||tid" + ch.m_TID);
            if (ch.m_NID != 0)
                sb.Append("||nid" + ch.m_NID);
            if (ch.m_rawArchiveRecordTime != 0)
                sb.Append("||art" + ch.m_rawArchiveRecordTime);
            if (ch.m_Frequency != 0)
                sb.Append("||frq" + ch.m_Frequency);
            if (ch.m_VideoPID != 0)
                sb.Append("||vid" + ch.m_VideoPID);
            if (ch.m_PlaybackTag != 0)
                sb.Append("||ptg" + (int)ch.m_PlaybackTag);
            if (ch.m_ItvCodePage != 0)
                sb.Append("||cdp" + ch.m_ItvCodePage);
            if (ch.m_PCR_PID != 0)
                sb.Append("||pcr" + ch.m_PCR_PID);
            if (ch.m_PMT_PID != 0)
                sb.Append("||pmt" + ch.m_PMT_PID);
            if (ch.m_ECM_PID != 0)
                sb.Append("||ecm" + ch.m_ECM_PID);
            {
                EChFlags flags = ch.m_Flags;
                // When the channel reports extended fields, HasNotChConvertFields is added to the
                // written flags only. ch.m_Flags itself is not changed.
                if (ch.IsAnyExtFields)
                    flags |= EChFlags.HasNotChConvertFields;
                if(flags!=0)
                    sb.Append("||flg" + (int)flags);
            }
            if (ch.m_Favorites1_9 != 0)
                sb.Append("||fv9" + (int)ch.m_Favorites1_9);
            // The count goes out before the entries so that the reader can size its array first.
            // Each "lng" entry carries the six comma-separated parts that JniToChannel expects.
            if (ch.m_LngStreams != null && ch.m_LngStreams.Length!=0) {
                sb.Append("||cnt" + ch.m_LngStreams.Length);
                foreach (var lng in ch.m_LngStreams) {
                    sb.AppendFormat("||lng{0},{1},{2},{3},{4},{5}",
                        lng.m_Pid, (int)lng.m_StreamType , (int)lng.m_SubType, 
                        lng.m_ancillary_page_id_MagazineNumber, lng.m_composition_page_id_PageNumber, lng.m_LanguageID.UIntValue);
                }
            }
            if (ch.m_rawCurrentAudio != 0)
                sb.Append("||cau" + ch.m_rawCurrentAudio);
            if (ch.m_rawCurrentSubtitle != 0)
                sb.Append("||csb" + ch.m_rawCurrentSubtitle);
            if (ch.m_ChannelMask != 0)
                sb.Append("||chm" + ch.m_ChannelMask);
            if (ch.m_SymbolRate != 0)
                sb.Append("||smr" + ch.m_SymbolRate);
            // dvb and, further down, s2e are written in hexadecimal.
            if (ch.m_DvbModulationPack.Value != 0)
                sb.Append("||dvb" + ch.m_DvbModulationPack.Value.ToString("X"));

            // Vertical polarization is written only when true, as "vrt1". A missing field reads
            // back as false.
            if (ch.m_IsVertPol)
                sb.Append("||vrt1");
            if (ch.m_3DFormat != 0)
                sb.Append("||3df" + (int)ch.m_3DFormat);
            // Minutes are cast to int and then divided by 30 with truncation toward zero. A
            // 45-minute shift is written as "esh1" and reads back as 30 minutes. A 20-minute shift
            // is written as "esh0".
            if (ch.m_EpgShift != TimeSpan.Zero)
                sb.Append("||esh" + ((int)ch.m_EpgShift.TotalMinutes/30));
            if (ch.m_SubChannelID != 0)
                sb.Append("||sub" + ch.m_SubChannelID);
            if (ch.m_ChannelNumber != 0)
                sb.Append("||num" + ch.m_ChannelNumber);
            if (ch.m_OrigenalChannelNumber != 0)
                sb.Append("||onm" + ch.m_OrigenalChannelNumber);
            if (ch.m_UserChangedFlags != 0)
                sb.Append("||upd" + (int) ch.m_UserChangedFlags);
            if (ch.m_Ratio.Value != 0)
                sb.Append("||rat" + ch.m_Ratio.Value);
            if (ch.m_Zoom != 0)
                sb.Append("||zom" + ch.m_Zoom);
            if (ch.m_LetterBox != 0)
                sb.Append("||ltb" + (int)ch.m_LetterBox);
            if (ch.m_VideoFormat != 0)
                sb.Append("||vfm" + (int) ch.m_VideoFormat);
            if (ch.m_ChCounter != 0)
                sb.Append("||chc" + ch.m_ChCounter);
            if (ch.m_S2Ext.Value != 0)
                sb.Append("||s2e" + ch.m_S2Ext.Value.ToString("X"));
            if (ch.m_IndexInSourceList != 0)
                sb.Append("||idx" + ch.m_IndexInSourceList);
            if (ch.m_CatchupType != 0)
                sb.Append("||cat" + (int) ch.m_CatchupType);

            return sb.ToString();
        }
        /// <summary>
        /// Encodes provider parameters as "||"-separated fields. Each field before "tun" ends with
        /// its own separator, and satellite fields follow "tun" with leading separators. A minimal
        /// result looks like "epg0||dev1A||tun2".
        /// </summary>
        public static String ProviderParamsToJni(BaseEngine.ProviderParams p, int bufferMS) {
            var sb = new StringBuilder();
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
            if (p.m_bOpenNextClipAfterFinish)
                sb.Append("clp||");
            // p.m_BufferingInMs only decides whether "buf" is present; the number written is the
            // bufferMS argument.
            if (p.m_BufferingInMs > 0)
                sb.AppendFormat("buf{0}||", bufferMS);
            if (p.m_bNotRawTS)
                sb.Append("nrt||");
            if(p.m_NetInterface!=0)
                sb.AppendFormat("nif{0:X}||", p.m_NetInterface);
            sb.AppendFormat("dev{0:X}||", p.m_DeviceID.All);

            // "tun" is written last, without a trailing separator. For satellite tuners, the LNB
            // and DiSEqC fields after it carry their own leading "||".
            sb.AppendFormat("tun{0}", (int)p.m_TunerType);
            if (p.m_TunerType == ETunerTypes.Sat) {
                // LNB type and power are decimal, with power written as 1 or 0. LOF1, LOF2 and the
                // switch value are hexadecimal.
                sb.AppendFormat("||ltp{0}||lf1{1:X}||lf2{2:X}||lsw{3:X}||pwr{4}", (int)p.m_LnbType, p.m_LOF1, p.m_LOF2, p.m_Switch, p.m_Power ? 1 : 0);
                if (p.m_DiseqDevices!=null) {
                    // Only the first two DiSEqC entries are ever sent, as d0t/d0p and d1t/d1p. An
                    // entry whose type is zero is left out, and so is an index that the array does
                    // not reach.
                    if (p.m_DiseqDevices.Length > 0 && p.m_DiseqDevices[0].m_Type!=0) {
                        sb.AppendFormat("||d0t{0}||d0p{1}", (int)p.m_DiseqDevices[0].m_Type, p.m_DiseqDevices[0].m_PortOrPosition);
                    }
                    if (p.m_DiseqDevices.Length > 1 && p.m_DiseqDevices[1].m_Type != 0) {
                        sb.AppendFormat("||d1t{0}||d1p{1}", (int)p.m_DiseqDevices[1].m_Type, p.m_DiseqDevices[1].m_PortOrPosition);
                    }
                }
            }
            return sb.ToString();
        }

      /// <summary>
      /// Writes the user agent, login, password, referer and additional links, each field ending
      /// with "||". The result is therefore either empty or ends with a separator.
      /// </summary>
      public static String ChannelExtFieldsParamsToJni(ProviderParams pp, Channel ch) {
          var sb = new StringBuilder();
          if (!String.IsNullOrEmpty(pp.m_UserAgent))
            sb.AppendFormat("age{0}||", pp.m_UserAgent);
          if (!String.IsNullOrEmpty(pp.m_Login))
            sb.AppendFormat("lgn{0}||", pp.m_Login);
          if (!String.IsNullOrEmpty(pp.m_Password))
            sb.AppendFormat("psw{0}||", pp.m_Password);
          if (!String.IsNullOrEmpty(ch.m_IptvReferer))
            sb.AppendFormat("ref{0}||", ch.m_IptvReferer);
          // Each link becomes three consecutive fields: id, caption and URL. The URL is first
          // passed through CPC.Engines.Main.Fix.
          if (ch.m_AdditionLinks!=null && ch.m_AdditionLinks.Count>0) {
              foreach (var item in ch.m_AdditionLinks) {
                  sb.Append("l_i"); // link id
                  sb.Append(item.m_ID);
                  sb.Append("||");
                  sb.Append("l_c"); // link caption
                  sb.Append(item.m_Caption);
                  sb.Append("||");
                  sb.Append("l_u"); // link Url
                  sb.Append(CPC.Engines.Main.Fix(item.m_Url));
                  sb.Append("||");
              }
          }
          return sb.ToString();
      }

      /// <summary>
      /// Parses a list of sub-channel URLs. Returns null for null text or text shorter than three
      /// characters; otherwise it returns a collection, possibly empty. Unknown keys are ignored
      /// without logging.
      /// </summary>
      public static SubChannelsUrlCollection JniToSubChannelsUrlCollection(String text) {
        if (String.IsNullOrEmpty(text) || text.Length < 3)
          return null;

        var subChs       = new SubChannelsUrlCollection();
        var subCh        = new SubChannelUrl();
        var currItemIndex = -1;

        var split = MySplit(text);
        foreach (var f in split) {
          if (f.Length < 3)
              continue;

          var key   = f.Substring(0, 3);
          var value = f.Substring(3);

          switch (key) {
            case "cur":
              currItemIndex = Tools.MyStrings.SafeToInt(value);
              break;

            // "sci" starts a new sub-channel. The one collected so far is kept only if it has a
            // URL. Fields that arrive before the first "sci" go into the initial item, which is
            // kept under the same rule.
            case "sci":
              if (!String.IsNullOrEmpty(subCh.m_Url))
                subChs.m_SubChannels.Add(subCh);

              subCh      = new SubChannelUrl();
              subCh.m_ID = (ushort) Tools.MyStrings.SafeToInt(value);
              break;

            case "cap":
              subCh.m_Caption = value;
              break;

            case "url":
              subCh.m_Url = value;
              break;

            case "trf":
              subCh.m_TransportFormat = value;
              break;

            case "lit":
              subCh.m_LinkType = (ESubChannelUrlLinkType) Tools.MyStrings.SafeToInt(value);
              break;

            case "lev":
              subCh.m_Level = Tools.MyStrings.SafeToInt(value);
              break;

            case "rex":
              subCh.m_RecordExt = value;
              break;

            case "plb":
              subCh.m_IsSupportedForPlayback = Tools.MyStrings.SafeToInt(value) != 0;
              break;

            // rcp, dlb, 3ds and rad are true only for exactly "1", whereas plb is true for any
            // integer that parses as non-zero.
            case "rcp":
              subCh.m_IsRecordPossible = value == "1";
              break;

            case "dlb":
              subCh.m_IsDownloadPossible = value == "1";
              break;

            case "bit":
              subCh.m_BitrateBPS = Tools.MyStrings.SafeToInt(value);
              break;

            case "vwd":
              subCh.m_VideoWidth = Tools.MyStrings.SafeToInt(value);
              break;

            case "vht":
              subCh.m_VideoHeight = Tools.MyStrings.SafeToInt(value);
              break;

            case "3ds":
              subCh.m_Is3D = value == "1";
              break;

            case "rad":
              subCh.m_IsRadio = value == "1";
              break;

            case "tag":
              subCh.m_GuiTag = Tools.MyStrings.SafeToInt(value);
              break;

            case "bwa":
              subCh.m_BandwidthAlias = (EBandwidthAlias) Tools.MyStrings.SafeToInt(value);
              break;
          }
        }

        // make sure to add the last item
        if (!String.IsNullOrEmpty(subCh.m_Url))
          subChs.m_SubChannels.Add(subCh);

        // "cur" indexes the list of kept items, so items dropped for lacking a URL shift the
        // positions. With "cur1||sci5||urlA||sci6||urlB", the current item is the one with URL B.
        // An index that is missing or out of range selects the first item. With no items,
        // m_Current stays as the constructor left it.
        if (currItemIndex >= 0 && currItemIndex < subChs.m_SubChannels.Count)
          subChs.m_Current = subChs.m_SubChannels[currItemIndex];
        else if (subChs.m_SubChannels.Count > 0)
          subChs.m_Current = subChs.m_SubChannels[0];

        return subChs;
      }
      /// <summary>
      /// Parses comma-separated media properties with two-character keys. The text must not be
      /// null, since it is split without a check.
      /// </summary>
      public static MediaProperties JniToMediaProperties(String text) {
          var prop = new MediaProperties();
          var split = text.Split(',');
          foreach (var f in split) {
              // A field needs at least three characters, so a key followed by an empty value is
              // ignored along with shorter fragments.
              if (f.Length < 3) {
                  continue;
              }
              var key = f.Substring(0, 2);
              var value = f.Substring(2);

              switch (key) {
                  case "vp":
                      prop.m_bVideoPresent = Tools.MyStrings.SafeToInt(value) != 0;
                      break;
                  case "vw":
                      prop.m_Width = Tools.MyStrings.SafeToInt(value);
                      break;
                  case "vh":
                      prop.m_Height = Tools.MyStrings.SafeToInt(value);
                      break;
                  case "vb":
                      prop.m_VideoBitrate = Tools.MyStrings.SafeToInt(value);
                      break;
                  case "vc":
                      prop.m_VideoFormat = value;
                      break;
                  case "vr":
                      prop.m_StreamRatio = new Ratio(Tools.MyStrings.SafeToUInt16(value));
                      break;
                  case "vf":
                      prop.m_FrameRate = value;
                      break;
                  case "ab":
                      prop.m_AudioBitrare = Tools.MyStrings.SafeToInt(value);
                      break;
                  case "ac":
                      prop.m_AudioChannels = Tools.MyStrings.SafeToInt(value);
                      break;
                  case "af":
                      prop.m_AudioFormat = value;
                      break;
                  case "ae":
                      prop.m_EmptyAduioPid = Tools.MyStrings.SafeToInt(value);
                      break;
                  case "as":
                      prop.m_AudioStreams = Tools.MyStrings.SafeToInt(value);
                      break;
                  case "ss":
                      prop.m_IsSubtitlesPresent = value=="1";
                      break;
                  case "tx":
                      prop.m_IsTeletextPresent = value == "1";
                      break;
              }
          }
          return prop;
      }
      /// <summary>
      /// Converts the engine's time value into a UTC DateTime. Returns DateTime.MinValue when the
      /// text is not a positive integer or the result is out of range.
      /// </summary>
      public static DateTime DateTimeFromStateString(String s) {
          try {
              long n = 0;
              if (!long.TryParse(s, out n) || n <= 0)
                  return DateTime.MinValue;

              // Shifting left by 20 multiplies by 1,048,576, turning the engine unit into
              // 100-nanosecond file-time ticks. A value of 1 lands about 0.105 seconds after the
              // file-time epoch. If the shift overflows or lands outside DateTime's range,
              // FromFileTimeUtc throws, and the catch below returns MinValue.
              return DateTime.FromFileTimeUtc(n << 20);
          }
          catch{
              return DateTime.MinValue;
          }
      }
      /// <summary>
      /// Parses the comma-separated engine status into a new GraphPlaybackInfo, switching on
      /// two-character keys. criticalMessage is assigned only when a "cm" field is present;
      /// otherwise the caller's value is left as it was.
      /// </summary>
      public static BaseEngineCP.GraphPlaybackInfo JniToEngineState(String text,ref String criticalMessage) {
            var state = new BaseEngineCP.GraphPlaybackInfo();
            if (!String.IsNullOrEmpty(text)) {
            var split = text.Split(',');
            foreach (var f in split) {
              // Unlike JniToMediaProperties, a bare two-character key with an empty value is still
              // processed here.
              if (f.Length < 2) {
                  continue;
              }
              var key   = f.Substring(0, 2);
              var value = f.Substring(2);
              
              switch (key) {
                  case "dn":
                  state.Signal.m_NetworkStatus = (ENetworkConnectionStatus) Tools.MyStrings.SafeToInt(value);
                  break;
                  case "dt":
                  Int64.TryParse(value,out state.Signal.m_TrafficCounter);
                  break;
                  case "ds":
                  state.Signal.m_TrafficSpeedMiddle = Tools.MyStrings.SafeToInt(value);
                  break;
                  case "db":
                  state.Signal.m_LevelOrBufferingPercent = Tools.MyStrings.SafeToInt(value);
                  break;
                  case "dq":
                  state.Signal.m_QualityOrMinus = Tools.MyStrings.SafeToInt(value);
                  break;
                  case "dl":
                  // The lock flag becomes 1 only for exactly "1"; any other value gives 0.
                  state.Signal.m_bSignalLockedOrMinus = value == "1" ? 1 : 0;
                  break;
                  case "dp":
                  state.Signal.m_Peers = Tools.MyStrings.SafeToInt(value);
                  break;
                  case "dr":
                  state.Signal.m_DroppedTraffic = Tools.MyStrings.SafeToInt(value);
                  break;
                  case "tt":
                  state.TunerType = (ETunerTypes) Tools.MyStrings.SafeToInt(value);
                  break;
                  case "pt":
                  state.TimeShift.m_Type = (EPlaybackType) Tools.MyStrings.SafeToInt(value);
                  break;
                  case "tb":
                  state.TimeShift.m_UtcBeginTime = DateTimeFromStateString(value);
                  break;
                  case "te":
                  state.TimeShift.m_UtcEndTime = DateTimeFromStateString(value);
                  break;
                  case "tv":
                  state.TimeShift.m_UtcViewTime = DateTimeFromStateString(value);
                  break;
                  case "tu":
                  // The value is in thousandths: "tu500" stores 0.5.
                  state.TimeShift.m_BufferUsedPercent = Tools.MyStrings.SafeToInt(value)/1000.0f;
                  break;
                  case "tg":
                  state.TimeShift.m_Generation = Tools.MyStrings.SafeToInt(value);
                  break;
                  case "gp":
                  state.bIsPaused = value == "1";
                  break;
                  case "pc":
                  state.bIsCrypted = value == "1";
                  break;
                  case "ms":
                  state.IsMoreOneStream = value == "1";
                  break;
                  case "pm":
                  // Only the first character is used, as a digit: "pm3" gives mode 3 and "pm37"
                  // also gives 3.
                  state.EnginePlayBackMode = (BaseTypes.EEnginePlayBackMode) (value[0]-'0');
                  break;
                  case "ts":
                  state.bIsTS = value == "1";
                  break;
                  case "vf":
                  state.VideoType = (EVideoFormatType) Tools.MyStrings.SafeToInt(value);
                  break;
                  case "cm":
                  // Because fields are split on commas, the message cannot carry real commas, so
                  // '|' in the value stands for ',' and is turned back here.
                  criticalMessage = value.Replace("|", ",");
                  break;
              }
        }
      }
            // For live and playback types that have both a begin time and a view time, all three
            // times are moved by the same span, so that begin becomes today's local midnight
            // expressed in UTC. End and view keep their offsets from begin.
            if ((state.TimeShift.m_Type == EPlaybackType.Live2 || 
                state.TimeShift.m_Type == EPlaybackType.Live || 
                state.TimeShift.m_Type==EPlaybackType.Playback) 
                && state.TimeShift.m_UtcBeginTime != DateTime.MinValue 
                && state.TimeShift.m_UtcViewTime != DateTime.MinValue) {
                // Example: if begin is B and view is B plus 90 minutes, then afterwards begin is
                // today's midnight in UTC and view is that moment plus 90 minutes.
                var ut = DateTime.Today.ToUniversalTime();
                var span =state.TimeShift.m_UtcBeginTime - ut;
                state.TimeShift.m_UtcBeginTime = state.TimeShift.m_UtcBeginTime - span;
                state.TimeShift.m_UtcEndTime = state.TimeShift.m_UtcEndTime - span;
                state.TimeShift.m_UtcViewTime = state.TimeShift.m_UtcViewTime - span;
            }
            return state;
      }
        /// <summary>
        /// Parses a graph list from comma-separated two-character keys. "ct" allocates the entries,
        /// per-graph fields fill the entry at the current index, and "ed" moves to the next entry.
        /// Example: "ct2,cu1,id1,nmA,ed,id2,nmB,ed".
        /// </summary>
        public static GraphDescriptionList JniToGraphDescriptionList(String text) {
            var gdl = new GraphDescriptionList();
            if (!String.IsNullOrEmpty(text)) {
                var split = text.Split(',');
                int index = 0;
                foreach (var f in split) {
                    if (f.Length < 2) {
                        continue;
                    }
                    var key = f.Substring(0, 2);
                    var value = f.Substring(2);
                    int n = 0;
                    switch (key) {
                        // Every slot is created empty, so the per-graph keys that follow can set
                        // fields directly on gdl.m_List[index].
                        case "ct":
                            n = Tools.MyStrings.SafeToInt(value);
                            if (n > 0)
                                gdl.m_List = new GraphDescription[n];
                            for (int i = 0; i < n; i++)
                                gdl.m_List[i] = new GraphDescription();
                            break;
                        case "cu":
                            gdl.m_CurrentGraph = new GraphID(Tools.MyStrings.SafeToInt(value));
                            break;
                        case "id":
                            gdl.m_List[index].m_GraphID = new GraphID(Tools.MyStrings.SafeToInt(value));
                            break;
                        case "dv":
                            gdl.m_List[index].m_ChannelID.m_DevID.All = Tools.MyStrings.SafeToUInt32(value);
                        break;
                        case "si":
                        gdl.m_List[index].m_ChannelID.m_SID = Tools.MyStrings.SafeToUInt16(value);
                        break;
                        case "tr":
                        // The transponder id is read as a decimal number; a value that does not
                        // parse leaves it at 0.
                        UInt64.TryParse(value,out gdl.m_List[index].m_ChannelID.m_TransponderID);
                        break;
                        case "nm":
                            gdl.m_List[index].m_Caption = value;
                            break;
                        case "tp":
                        gdl.m_List[index].m_Type = (GraphDescription.EType)Tools.MyStrings.SafeToInt(value);
                        break;
                        // "ed" closes the current entry. It is exactly two characters, so it
                        // passes the length check above.
                        case "ed":
                            index++;
                            break;
                    }
                }
              }
            return gdl;
        }
        /// <summary>
        /// Parses engine information from "||"-separated two-character keys. For null or empty text
        /// it returns a default AboutEngineInfo, not null.
        /// </summary>
        public static AboutEngineInfo Jni2AboutEngineInfo(String text) {
            var aei = new AboutEngineInfo();
            if (!String.IsNullOrEmpty(text)) {
                var split = MySplit(text);
                foreach (var f in split) {
                    if (f.Length < 2) {
                        continue;
                    }
                    var key = f.Substring(0, 2);
                    var value = f.Substring(2);

                    switch (key) {
                        // Both "ev" and "ap" write m_EngineVerion, so whichever of the two appears
                        // later in the text decides the stored value.
                        case "ev":
                            aei.m_EngineVerion = Tools.MyStrings.SafeToInt(value);
                            break;
                        case "rl":
                            aei.m_bRelease = value == "1";
                            break;
                        case "ed":
                            aei.m_ExtName = value;
                            break;
                        case "ap":
                            aei.m_EngineVerion = Tools.MyStrings.SafeToInt(value);
                            break;
                        case "rs":
                            aei.m_RegistrationState = (ERegistrationState)Tools.MyStrings.SafeToInt(value);
                            break;
                        case "rt":
                            aei.m_TrialDays = Tools.MyStrings.SafeToInt(value);
                            break;
                        case "lt":
                            aei.m_LicenceType = (ELicenceType)Tools.MyStrings.SafeToInt(value);
                            break;
                        case "pv":
                            aei.m_bActivedButNotProvTV = value=="1";
                            break;
                    }
                }
            }
            return aei;
        }
        /// <summary>
        /// Parses the registration state from "||"-separated two-character keys. Returns null for
        /// null or empty text, unlike Jni2AboutEngineInfo.
        /// </summary>
        public static EngineRegistrationState Jni2EngineRegistrationState(String text) {
            if (!String.IsNullOrEmpty(text)) {
                var aei = new EngineRegistrationState();
                var split = MySplit(text);
                foreach (var f in split) {
                    if (f.Length < 2) {
                        continue;
                    }
                    var key = f.Substring(0, 2);
                    var value = f.Substring(2);

                    switch (key) {
                        case "lt":
                            aei.m_LicenceType= (ELicenceType)Tools.MyStrings.SafeToInt(value);
                            break;
                        case "st":
                            aei.m_LongState = (EngineRegistrationState.ELongRegistrationState)Tools.MyStrings.SafeToInt(value);
                            break;
                        case "rn":
                            aei.m_bRequestName = value == "1";
                            break;
                        case "nm":
                            aei.m_Name = value;
                            break;
                        case "id":
                            aei.m_HardwareID= value;
                            break;
                        case "tr":
                            aei.m_TrialDays = Tools.MyStrings.SafeToInt(value);
                            break;
                    }
                }
                return aei;
            }
            return null;
        }
/// <summary>
/// Recursively turns the flat field list into a menu tree. Fields nm, id, ck, ds and sp describe
/// the current item. "en" closes it, and "su&lt;n&gt;" opens a nested list of n items under it.
/// count is the number of "en" fields that end this level; index is shared with the caller through
/// ref, so each field is consumed exactly once.
/// </summary>
private static void Text2PluginsMenuesHelper(PluginMenuItem parent, List<String> lines,ref int index, int count) {
    // Each level starts by adding one empty item to its parent, so the fields that follow always
    // have an item to fill.
    var item = new PluginMenuItem();
    if (parent.m_SubItems == null)
        parent.m_SubItems = new List<PluginMenuItem>();
    parent.m_SubItems.Add(item);
    while (index<lines.Count) {
        var line = lines[index];
        // Short fields advance index here and skip the shared increment at the bottom of the loop,
        // so they are not counted twice.
        if (line.Length < 2) {
            index++;
            continue;
        }
        var key = line.Substring(0, 2);
        var value = line.Substring(2);
        switch (key) {
            case "nm":
                item.m_Caption = value;
                break;
            case "id":
                item.m_ID = Tools.MyStrings.SafeToInt(value);
                break;
            case "ck":
                item.m_bChecked = value== "1";
                break;
            case "ds":
                item.m_bDisabled = value == "1";
                break;
            case "sp":
                item.m_bSeparator = true;
                break;
            // index moves past "su" before the recursive call, so the nested level starts at its
            // first field. The nested call returns with index on the "en" that closed it, and the
            // increment after this switch skips that field.
            case "su":
                index ++;
                Text2PluginsMenuesHelper(item, lines,ref index, Tools.MyStrings.SafeToInt(value));
                break;                   
            // Each "en" except the last at this level adds a new sibling. For count 2, that gives
            // two items. A count of zero or less returns at the first "en".
            case "en":
                count--;
                if (count <= 0)
                    return;
                item = new PluginMenuItem();
                parent.m_SubItems.Add(item);
                break;                   
        }
        // The shared increment after each handled field. It is not reached when "en" returns
        // early, which leaves the caller to skip that field.
        index++;
    }
}
    /// <summary>
    /// Builds a menu tree from "||"-separated fields. Returns null for null or empty text.
    /// </summary>
    public static PluginMenuItem Text2PluginsMenues(String text) {
        if (!String.IsNullOrEmpty(text)) {
            var pmi = new PluginMenuItem();
            var split = MySplit(text);
            int index = 0;
            // With int.MaxValue as the count, the top level runs to the end of the fields. As a
            // result, every top-level "en" is followed by a new empty item.
            Text2PluginsMenuesHelper(pmi, split, ref index, int.MaxValue);
            // When the root holds a single child (for example text with no "en" at the top level),
            // that child is returned in place of the wrapper. m_SubItems is not null at this
            // point, because the helper always creates it.
            if (pmi.m_SubItems.Count == 1)
                pmi = pmi.m_SubItems[0];
            return pmi;
        }
    return null;
}
        /// <summary>
        /// Parses remote-control modules from "||"-separated two-character keys. selected is -1
        /// unless an "se" field sets it, and null is returned for null or empty text.
        /// </summary>
        public static List<RemoteControlModuleItem> Text2RemoteControlModules(String text,out int selected) {
            selected = -1;
            if (!String.IsNullOrEmpty(text)) {
                var m_lst = new List<RemoteControlModuleItem>();
                var split = MySplit(text);
                var rcmiTmp = new RemoteControlModuleItem();
                foreach (var f in split) {
                    if (f.Length < 2)
                        continue;
                    var key = f.Substring(0, 2);
                    var value = f.Substring(2);
                    switch (key) {
                        // An "id" closes the current item if it already has an ID and starts a new
                        // one. Fields placed before the first "id", such as a name, stay on the
                        // item that the first "id" then names.
                        case "id":
                        if (!String.IsNullOrEmpty(rcmiTmp.ID)) {
                            m_lst.Add(rcmiTmp);
                            rcmiTmp = new RemoteControlModuleItem();
                        }
                        rcmiTmp.ID = value;
                        break;
                        case "nm":
                        rcmiTmp.Name = value;
                        break;
                        case "se":
                        selected = Tools.MyStrings.SafeToInt(value);
                        break;
                    }
                }
                if (!String.IsNullOrEmpty(rcmiTmp.ID)) {
                    m_lst.Add(rcmiTmp);
                }
                // Only an index that is too high is reduced, to the last item (or -1 when the list
                // is empty). A negative index is left as it is. Example: two items and "se5" give
                // 1.
                if (selected >= m_lst.Count)
                    selected = m_lst.Count - 1;
                return m_lst;
            }
        return null;
    }
    }
}
