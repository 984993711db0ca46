/*
 * Holds one channel as read from a provider and turns lists of these records into engine Channel
 * objects. It then hands those channels to the channel list import and the task report.
 * ImportChannnels converts through ConvertChannels, which calls GetAsEngineChannel for each
 * record. It wraps the result in ImportChannelsParams with UpdateWithoutDialog mode and passes it
 * to ChannelList._m.ImportChannels and then to the task report manager. ImportChannel2 runs only
 * those last two steps, for channels that are already converted.
 */
namespace ChList.Import {
	public class BaseImportedChannel {
		internal BaseTypes.OttID ID = BaseTypes.OttID.Empty();
		internal string Name = "";
		internal int Bitrate = 0;
		internal bool IsTV = true;
		internal bool IsProtected = false;
		internal bool IsHD = false;
		internal string IconUrl = "";
		internal System.TimeSpan ArchiveRecordTime = System.TimeSpan.Zero;
		internal string Language = "";
		internal string Сategory = "";
		internal string SecondСategory = "";
		internal string Url = BaseTypes.Channel.GetDelayedUrl();
		internal string EpgProgName = "";
		internal System.DateTime EpgStart = System.DateTime.MinValue;
		internal System.DateTime EpgStop = System.DateTime.MinValue;
		internal BaseTypes.ECatchupType CatchupType = BaseTypes.ECatchupType.cu_unavailable;
		internal BaseTypes.Ratio Ratio = BaseTypes.Ratio.Unknow();

		/// <summary>
		/// When set, the group's Name takes the place of Сategory as the channel's network name.
		/// </summary>
		internal BaseImportedGroup Group;
		internal int ChannelNumber;
		/// <summary>
		/// Builds a new Channel from the fields; index is cast to ushort for m_IndexInSourceList,
		/// so values above 65535 wrap.
		/// </summary>
		public BaseTypes.Channel GetAsEngineChannel(int index, BaseTypes.ChannelID chID, BaseTypes.ETunerTypes tunerType, BaseTypes.EpgAliasFileID epgFileID, string rootUrl, System.TimeSpan providerEpgShift, bool isDynamicEpg) {
			BaseTypes.Channel ch = new BaseTypes.Channel();
			if (Group != null)
				ch.m_NetworkName = Group.Name;
			else {
				ch.m_NetworkName = Сategory;
			}
			ch.m_Caption = Name;
			// The provider name falls back to the network name: with Group "News" and an empty
			// SecondСategory, both names become "News".
			ch.m_ProviderName = string.IsNullOrEmpty(SecondСategory) ? ch.m_NetworkName : SecondСategory;
			ch.m_Url = Url;
			Tools.ItvFunctions.SetChannelFakeAudioVideoPids(ch, true);
			ch.SetAudioIndex(0);
			// Runs after the fake PIDs are set, so TV channels end up with video PID 100 and other
			// channels with 0.
			ch.m_VideoPID = (ushort)(IsTV ? 100 : 0);
			ch.m_VideoFormat = BaseTypes.EVideoFormatType.VideoFormatMPeg2;
			ch.m_IndexInSourceList = (ushort)index;
			// IsProtected sets both Parental and Blocked together.
			ch.SetFlag(BaseTypes.EChFlags.Parental, IsProtected);
			ch.SetFlag(BaseTypes.EChFlags.Blocked, IsProtected);
			ch.m_LogoUrl = Providers.OTTBase.Logos.UpdateLogoUrl(Name, IconUrl, rootUrl);
			ch.LogoSourceTypeByUser = BaseTypes.EChangesSourceType.Provider;
			ch.m_SymbolRate = Bitrate;
			ch.m_CatchupType = CatchupType;
			// Numerrs
			ch.m_ChannelNumber = ChannelNumber;
			// Values outside 0..65534 become 0, so -1, 65535 and 70000 all store 0, while 500
			// stays 500.
			ch.m_OrigenalChannelNumber = (ChannelNumber < 0 || ChannelNumber >= ushort.MaxValue) ? (ushort)0 : (ushort)ChannelNumber;
			// Ratio
			ch.m_Ratio = Ratio;
			// EpgAlias
			ch.SetEpgAlias(BaseTypes.EChangesSourceType.Provider, new BaseTypes.EpgAlias(epgFileID, Name, ID.AsString()));
			ch.m_EpgShift = providerEpgShift;

			// Архив
			ch.ArchiveRecordTime = ArchiveRecordTime;

			// Флаги
			ch.SetFlag(BaseTypes.EChFlags.IsDynamicEpg, isDynamicEpg);

			ch.m_ID = chID;
			ch.m_TunerType = tunerType;
			return ch;
		}
		public static void ImportChannnels(System.Collections.Generic.List<BaseImportedChannel> Channels, Providers.BaseNetProvider prov, string _TaskCaption, BaseTypes.EpgAliasFileID epgFileID, string logoRootUrl) {
			// An empty list returns early, so no import runs and no report is added.
			if (Channels.Count == 0)
				return;
			var enChannels = ConvertChannels(Channels, prov, epgFileID, logoRootUrl);

			ImportChannelsParams ipar = new ImportChannelsParams(enChannels, prov, EUpdateChannelsMode.UpdateWithoutDialog);
			ChannelList._m.ImportChannels(ipar, true);

			ExchangeHub.TaskReportManager._m.AddImportChannelsReportIfNeed(_TaskCaption, ipar);
		}

		public static void ImportChannel2(System.Collections.Generic.List<BaseTypes.Channel> enChannels, string taskCaption, Providers.BaseNetProvider prov) {
			ImportChannelsParams ipar = new ImportChannelsParams(enChannels, prov, EUpdateChannelsMode.UpdateWithoutDialog);
			ChannelList._m.ImportChannels(ipar, true);

			ExchangeHub.TaskReportManager._m.AddImportChannelsReportIfNeed(taskCaption, ipar);
		}

		public static System.Collections.Generic.List<BaseTypes.Channel> ConvertChannels(System.Collections.Generic.List<BaseImportedChannel> srList, Providers.BaseNetProvider prov, BaseTypes.EpgAliasFileID epgFileID, string logoRootUrl) {
			// Provider type, device ID, tuner type and the dynamic EPG setting are read once and
			// shared by every channel.
			var providerType = (Providers.BaseNetProviderType)prov.GetProviderType();
			BaseTypes.DeviceID did = prov.GetDeviceID();
			BaseTypes.ETunerTypes tunerType = prov.GetTunerType();
			System.Collections.Generic.List<BaseTypes.Channel> enChannels = new System.Collections.Generic.List<BaseTypes.Channel>();
			// Source list indexes start at 1 and follow list order, so the third record gets index
			// 3.
			int used_index = 1;
			bool bDynEpg = prov.IsDymanicEpgRequest();
			foreach (var sr in srList) {
				BaseTypes.ChannelID chId = new BaseTypes.ChannelID(sr.ID, did);
				enChannels.Add(sr.GetAsEngineChannel(used_index++, chId, tunerType, epgFileID, logoRootUrl, providerType.ProviderEpgShift, bDynEpg));
			}
			return enChannels;
		}
	}
}
