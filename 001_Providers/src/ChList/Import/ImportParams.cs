/*
 * Holds playlist import options and the helpers that turn parsed playlist entries into engine
 * channels. ConvertToProgDVBChannels first runs UpdateNowUniqNames, which either merges runs of
 * adjacent entries that share name and group, or numbers them. It then derives an EPG file ID from
 * EpgUrl and converts each remaining entry through CommonImportChannelInfo.GetAsEngineChannel,
 * forcing Radio when bIsRadioChannels is set. Last, it passes the whole result to
 * UpdateOnlyUniqChannelID with the device ID. DetectTextEncoding chooses how a list file is read.
 */
namespace ChList.Import {
	public class ImportParams {
		public NoPCL.PclFile File;
		public string EpgUrl;
		public int Codepage;
		public BaseTypes.DeviceIDWT DevID;
		public bool bImportEpgAlias;
		public bool bToOneChannelIfSameName;
		public bool bIsRadioChannels;
		/// <summary>
		/// Set by ListFormatsManager.Import when an XSPF file does not exist.
		/// </summary>
		public bool bNoFileError = false;
		public System.TimeSpan EpgShiftFromProvider = System.TimeSpan.Zero;
	}
	public class CommonImport {
		/// <summary>
		/// A positive codepage wins; otherwise a ".m3u8" extension (any case) forces UTF-8, and any
		/// other file has its encoding detected from its content.
		/// </summary>
		internal static System.Text.Encoding DetectTextEncoding(int codepage, string fname) {
			System.Text.Encoding encoding;
			if (codepage > 0) {
				encoding = Tools.Encodings.GetEncoding(codepage);
			}
			else {
				if (Tools.CfgString.ToLower(System.IO.Path.GetExtension(fname)) == ".m3u8") {
					encoding = System.Text.Encoding.UTF8;
				}
				else {
					encoding = ProgDvbCommon.CodepageDetector.GetTextFileEncoding(fname);
				}
			}
			return encoding;
		}

		/// <summary>
		/// The run of equal entries is list[begin] up to list[i-1]; i is passed by ref because
		/// merging shrinks the list.
		/// </summary>
		private static void UpdateNowUniqNamesHelper(bool toOneChannel, System.Collections.Generic.List<CommonImportChannelInfo> list, int begin, ref int i) {
			if (toOneChannel) {
				// Merging keeps the first entry and moves the others into its SameNameList,
				// replacing any earlier list.
				list[begin].SameNameList = new System.Collections.Generic.List<CommonImportChannelInfo>();
				for (int x = begin + 1; x < i; x++) {
					list[begin].SameNameList.Add(list[x]);
				}
				list.RemoveRange(begin + 1, i - begin - 1);
				// Resets i so the caller's next i++ compares the entry after the run's first
				// survivor against its neighbour.
				i = begin + 1;
			}
			else {
				// Numbering instead: three adjacent "News" entries in one group become "News#1",
				// "News#2" and "News#3".
				for (int x = begin; x < i; ++x) {
					CommonImportChannelInfo chi = list[x];
					chi.Name += "#" + (x + 1 - begin);
				}
			}
		}
		/// <summary>
		/// Only adjacent duplicates are found; the list is not sorted here, so equal entries
		/// separated by another stay apart.
		/// </summary>
		internal static void UpdateNowUniqNames(System.Collections.Generic.List<CommonImportChannelInfo> list, bool toOneChannel) {
			int start_same_name_index = -1;
			int i = 1;
			for (; i < list.Count; i++) {
				if (list[i].IsSameNameGroup(list[i - 1])) {
					if (start_same_name_index < 0)
						start_same_name_index = i - 1;
				}
				else {
					if (start_same_name_index >= 0) {
						UpdateNowUniqNamesHelper(toOneChannel, list, start_same_name_index, ref i);
					}
					start_same_name_index = -1;
				}
			}

			// Flushes a run that reaches the end of the list, where no differing entry closes it.
			if (start_same_name_index >= 0) {
				UpdateNowUniqNamesHelper(toOneChannel, list, start_same_name_index, ref i);
			}
		}
		internal static System.Collections.Generic.List<BaseTypes.Channel> ConvertToProgDVBChannels(System.Collections.Generic.List<CommonImportChannelInfo> ch_list, ImportParams pr) {
			UpdateNowUniqNames(ch_list, pr.bToOneChannelIfSameName);
			BaseTypes.EpgAliasFileID fid = BaseTypes.EpgAliasFileID.FromFileName(pr.EpgUrl);
			System.Collections.Generic.List<BaseTypes.Channel> result = new System.Collections.Generic.List<BaseTypes.Channel>();
			foreach (var chi in ch_list) {
				BaseTypes.Channel ch = new BaseTypes.Channel();
				if (pr.bIsRadioChannels)
					chi.Type2 = BaseTypes.EChannelType.Radio;
				chi.GetAsEngineChannel(ch, pr.DevID, fid, pr.bImportEpgAlias, pr.EpgShiftFromProvider);
				result.Add(ch);
			}
			// Runs after all channels are built, over the whole list, with the device's ID.
			Tools.ItvFunctions.UpdateOnlyUniqChannelID(pr.DevID.m_ID, result);
			return result;
		}
		public class CommonImportChannelInfo {
			public string Name = "";
			public string Url = "";
			public string Group = "";
			public string LogoName = "";
			public int IndexInList;
			public string UserAgent = "";
			public string HttpReferrer = "";
			public BaseTypes.EChannelType Type2 = BaseTypes.EChannelType.Tv;
			public System.Collections.Generic.List<CommonImportChannelInfo> SameNameList = null;

			public bool IsSameNameGroup(CommonImportChannelInfo ch) {
				// Both comparisons are ordinal and case-sensitive, so "News" and "news" do not
				// match.
				return ch.Name == Name && ch.Group == Group;
			}

			internal virtual BaseTypes.Channel GetAsEngineChannel(BaseTypes.Channel dest, BaseTypes.DeviceIDWT devID, BaseTypes.EpgAliasFileID FID, bool importEpgAlias, System.TimeSpan epgShiftFromProvider) {
				// An entry without a name uses its Url as the caption.
				dest.m_Caption = string.IsNullOrEmpty(Name) ? Url : Name;
				dest.m_ProviderName = Group;
				dest.m_NetworkName = Group;
				if (!string.IsNullOrEmpty(Group)) {
					// A group containing "adult" in any case, such as "Adult TV", marks the
					// channel Parental.
					if (Group.ToLower().IndexOf("adult") >= 0) {
						dest.SetFlag(BaseTypes.EChFlags.Parental, true);
					}
				}
				dest.m_Url = Url;
				Tools.ItvFunctions.SetChannelFakeAudioVideoPids(dest, Type2 == BaseTypes.EChannelType.Tv);
				dest.m_VideoPID = (ushort)(Type2 == BaseTypes.EChannelType.Tv ? Tools.ItvFunctions.FAKE_VIDEO_PID : 0);
				dest.m_VideoFormat = BaseTypes.EVideoFormatType.VideoFormatMPeg2;
				dest.m_IndexInSourceList = (ushort)IndexInList;
				dest.m_LogoUrl = LogoName;
				// The logo source is None when no logo name was given.
				dest.LogoSourceTypeByUser = string.IsNullOrEmpty(LogoName) ? BaseTypes.EChangesSourceType.None : BaseTypes.EChangesSourceType.Provider;
				if (Type2 == BaseTypes.EChannelType.Radio) {
					// Radio channels get one MPEG-1 Layer 3 audio stream on PID 100.
					dest.m_LngStreams = new BaseTypes.ChannelLngStream[1];
					dest.m_LngStreams[0].m_StreamType = BaseTypes.EStreamTypes.MPEG1_LAYER3;
					dest.m_LngStreams[0].m_Pid = 100;
				}
				dest.m_ID.SetIptvID(devID.m_ID.All, Name, Url, Group, 0xABCD);
				dest.m_ID.m_DevID = devID.m_ID;
				dest.m_TunerType = devID.m_TunerType;
				if (!string.IsNullOrEmpty(UserAgent)) dest.m_IptvUserAgent = UserAgent;
				if (!string.IsNullOrEmpty(HttpReferrer)) dest.m_IptvReferer = HttpReferrer;

				// Each merged entry becomes an AdditionLink with IDs from 1 upward; a merged
				// entry's non-empty user agent or referer overrides the first entry's.
				if (SameNameList is null) {
					dest.m_AdditionLinks = null;
				}
				else {
					ushort id = 1;
					dest.m_AdditionLinks = new System.Collections.Generic.List<BaseTypes.AdditionLink>();
					foreach (var ch in SameNameList) {
						if (!string.IsNullOrEmpty(ch.UserAgent)) dest.m_IptvUserAgent = ch.UserAgent;
						if (!string.IsNullOrEmpty(ch.HttpReferrer)) dest.m_IptvReferer = ch.HttpReferrer;
						var al = new BaseTypes.AdditionLink {
							m_Url = ch.Url,
							m_ID = id++
						};
						dest.m_AdditionLinks.Add(al);
					}
				}

				return dest;
			}
		}
	}
}
