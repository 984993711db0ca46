using System;
using System.Collections.Generic;
using BaseTypes;

namespace Providers.Devices
{
    /// <summary>
    /// Registry of the network source families that can be added to the source tree. Each family is
    /// described by a MetaProvider whose creator builds its ProviderType; the host adds its own
    /// families through IProviderEngineBackApi.AddCustomMetaProviders.
    /// </summary>
    public class NetProviders
    {
        /// <summary>
        /// Description of one network source family.
        /// </summary>
        public class MetaProvider
        {
            public string m_Caption;
            public DeviceIDWT m_BaseDeviceID;
            public string m_DllName;
            /// <summary>
            /// Added to the tree on first start.
            /// </summary>
            public bool m_bDefaultEnabled;
            /// <summary>
            /// Offered at all (a customization may switch a family off).
            /// </summary>
            public bool m_bEnabled = true;
            /// <summary>
            /// Builds the tuner object for a device ID of this family.
            /// </summary>
            public Func<DeviceIDWT, ProviderType> m_Creator = null;

            public MetaProvider(string caption, DeviceIDWT baseDeviceID, string dllName, bool bDefaultEnabled)
            {
                m_Caption = caption;
                m_BaseDeviceID = baseDeviceID;
                m_DllName = dllName;
                m_bDefaultEnabled = bDefaultEnabled;
            }

            public MetaProvider(string caption, DeviceIDWT baseDeviceID, string dllName, bool bDefaultEnabled, Func<DeviceIDWT, ProviderType> creator)
                : this(caption, baseDeviceID, dllName, bDefaultEnabled)
            {
                m_Creator = creator;
            }
        }

        // Sub-IDs of the network device families (the SubID of a network DeviceID); 11 is the
        // engine's SAT>IP device, which has no family here.
        public const int SUB_INTERNET_TV = 1;
        public const int SUB_IPTV = 2;
        public const int SUB_PROG_MEDIA_CLIENT = 3;
        public const int SUB_CYDANOR_TV = 4;
        public const int SUB_NASCHE_TV = 5;
        public const int SUB_TORRENT_TV = 6;
        public const int SUB_RODNOE_TV = 7;
        public const int SUB_RODINA_TV = 8;
        public const int SUB_PRESET_M3U_IPTV = 9;
        public const int SUB_SHURA_TV = 10;
        public const int SUB_SAT_IP = 11;
        public const int SUB_FILE_TELEPORT = 12;
        public const int SUB_BLIND_SEARCH_IPTV = 13;
        public const int SUB_LANVI_TIX = 14;
        public const int SUB_OBTA_NIX = 15;
        public const int SUB_PELRO_FEN = 16;
        public const int SUB_GEN_URL_IPTV = 17;
        public const int SUB_XTREAM_CODES = 18;
        public const int SUB_EDEM_TV = 19;
        public const int SUB_DVB_OVER_IP = 20;

        /// <summary>
        /// GetSortNetProviderIndex: the group of a family is in the bits of SI_MASK (plain lists,
        /// then OTT services with an account, then the rest), its order in the group below them.
        /// </summary>
        public const int SI_MASK = 0x7000;
        public const int SI_IPTV_MASK = 0x1000;
        public const int SI_OTT_MASK = 0x2000;
        public const int SI_OTHER_MASK = 0x3000;
        public const int SUB_SOVOK_TV = 21;
        public const int SUB_STALKER = 23;
        public const int SUB_TRICOLOR = 24;
        /// <summary>
        /// The family of the source templates (TvSourcesTemplates): the high byte of the DllID is
        /// the template's number, the low byte the list inside it (0 for the template itself).
        /// </summary>
        public const int SUB_TEMPLATES = 22;

        /// <summary>
        /// The base ID of the family of a network device; a template is a family of its own, and so
        /// is each service of the URL-generated IPTV (its DllID chooses the service).
        /// </summary>
        public static DeviceID GetFamilyBaseID(DeviceID id)
        {
            if (id.IsNetDevice && id.SubID == SUB_GEN_URL_IPTV)
                return id;
            return id.IsNetDevice && id.SubID == SUB_TEMPLATES ? new DeviceID(id.All & 0xFFFFFF00) : id.GetNetBaseDeviceID();
        }

        /// <summary>
        /// Download addresses of the internet TV and radio lists; empty disables their automatic
        /// update. Set by the host.
        /// </summary>
        public static string m_ItvRadioUrl = "";
        public static string m_ItvTvUrl = "";

        public static bool IsItvUrlsEmpty => string.IsNullOrEmpty(m_ItvRadioUrl) && string.IsNullOrEmpty(m_ItvTvUrl);

        public static MetaProvider g_InternetTV = new MetaProvider("Internet TV and Radio", VirtualDevID.g_BaseInternetTVDeviceID, "InternetTV", true, id => new InternetTVProviderType());
        public static MetaProvider g_Iptv = new MetaProvider("IPTV", new DeviceIDWT(0, SUB_IPTV, ETunerTypes.IPTV), "IPTV", false, id => IptvProviderType.CreateIptvClient(id));
        public static MetaProvider g_BlindSearchIPTV = new MetaProvider("IPTV blind search", new DeviceIDWT(0, SUB_BLIND_SEARCH_IPTV, ETunerTypes.IPTV), "BlindSearchIPTV", false, id => new BlindSearchIPTVProviderType(id));
        public static MetaProvider g_FileTeleport = new MetaProvider("File-Teleport", new DeviceIDWT(0, SUB_FILE_TELEPORT, ETunerTypes.IPTV), "FileTeleport", false, id => new FileTeleportProviderType());
        public static MetaProvider g_NascheTV = new MetaProvider("NascheTV", new DeviceIDWT(0, SUB_NASCHE_TV, ETunerTypes.IPTV), "NascheTV", false, id => new NascheTVProviderType());
        public static MetaProvider g_RodnoeTV = new MetaProvider("RodnoeTV", new DeviceIDWT(0, SUB_RODNOE_TV, ETunerTypes.IPTV), "RodnoeTV", false, id => new RodnoeTVProviderType());
        public static MetaProvider g_EdemTv = new MetaProvider("EdemTV", new DeviceIDWT(0, SUB_EDEM_TV, ETunerTypes.IPTV), "EdemTV", false);
        // Families of editions (customizations add them to the list and enable them).
        public static MetaProvider g_GenUrlIPTV = new MetaProvider("IPTV service", new DeviceIDWT(0, SUB_GEN_URL_IPTV, ETunerTypes.IPTV), "GenUrlIPTV", false, id => CreateSingleIptv(id, t => new GenUrlIptvProvider(id, t)));
        public static MetaProvider g_PresetM3uIptv = new MetaProvider("IPTV", new DeviceIDWT(0, SUB_PRESET_M3U_IPTV, ETunerTypes.IPTV), "PresetM3uIPTV", false, id => CreateSingleIptv(id, t => new PresetM3uIPTVProvider(id, t)));
        public static MetaProvider g_PelroFen = new MetaProvider("PelroFen", new DeviceIDWT(0, SUB_PELRO_FEN, ETunerTypes.IPTV), "PelroFen", false, id => CreateSingleIptv(id, t => new PelroFenProvider(id, t)));
        public static MetaProvider g_XtreamCodes = new MetaProvider("Xtream Codes", new DeviceIDWT(0, SUB_XTREAM_CODES, ETunerTypes.IPTV), "XtreamCodes", false, id => new XtreamCodesProviderType(id));

        static ProviderType CreateSingleIptv(DeviceIDWT devID, Func<ProviderType, Provider> provider)
        {
            return IptvProviderType.CreateSingle(devID, provider);
        }

        /// <summary>
        /// Families served by a web API with an account (OTT), as opposed to plain lists.
        /// </summary>
        public static bool IsOttProvider(DeviceID devID)
        {
            if (!devID.IsNetDevice)
                return false;
            switch (devID.SubID)
            {
                case SUB_NASCHE_TV:
                case SUB_RODNOE_TV:
                case SUB_TORRENT_TV:
                case SUB_CYDANOR_TV:
                case SUB_RODINA_TV:
                case SUB_SHURA_TV:
                case SUB_LANVI_TIX:
                case SUB_OBTA_NIX:
                case SUB_PELRO_FEN:
                case SUB_XTREAM_CODES:
                case SUB_EDEM_TV:
                case SUB_SOVOK_TV:
                case SUB_FILE_TELEPORT:
                case SUB_STALKER:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Sort key of a network family in the TV sources list: group (SI_MASK bits: IPTV lists,
        /// OTT services, others) and the family number inside it.
        /// </summary>
        public static int GetSortNetProviderIndex(DeviceID devID, ETunerTypes tunerType)
        {
            int sub = devID.SubID & 0x0FFF;
            if (IsOttProvider(devID))
                return SI_OTT_MASK | sub;
            if (tunerType == ETunerTypes.IPTV && devID.SubID != SUB_TEMPLATES)
                return SI_IPTV_MASK | sub;
            return SI_OTHER_MASK | sub;
        }
        public static MetaProvider g_TorrentTV = new MetaProvider("Torrent TV", new DeviceIDWT(0, SUB_TORRENT_TV, ETunerTypes.IPTV), "TorrentTV", false, id => new TorrentTV.TorrentTVProviderType());
        // The guide commands of CydanorTV and RodinaTV look their channels up under these list IDs.
        public static MetaProvider g_CydanorTV = new MetaProvider("CydanorTV", VirtualDevID.g_CydanorTvDeviceID, "CydanorTV", false, id => new CydanorTV.CydanorTvProviderType());
        public static MetaProvider g_RodinaTV = new MetaProvider("RodinaTV", VirtualDevID.g_RodinaTvDeviceID, "RodinaTV", false, id => new RodinaTV.RodinaTvProviderType());
        public static MetaProvider g_ShuraTV = new MetaProvider("ShuraTV", new DeviceIDWT(0, SUB_SHURA_TV, ETunerTypes.IPTV), "ShuraTV", false, id => new ShuraTV.ShuraTVProviderType());
        public static MetaProvider g_LanviTix = new MetaProvider("LanviTix", new DeviceIDWT(0, SUB_LANVI_TIX, ETunerTypes.IPTV), "LanviTix", false, id => new LanviTix.LanviTixProviderType());
        public static MetaProvider g_ObtaNix = new MetaProvider("ObtaNix", new DeviceIDWT(0, SUB_OBTA_NIX, ETunerTypes.IPTV), "ObtaNix", false, id => new ObtaNix.ObtaNixProviderType());
        public static MetaProvider g_SovokTV = new MetaProvider("SovokTV", new DeviceIDWT(0, SUB_SOVOK_TV, ETunerTypes.IPTV), "SovokTV", false, id => new SovokTV.SovokTvProviderType());
        public static MetaProvider g_Stalker = new MetaProvider("Stalker portal", new DeviceIDWT(0, SUB_STALKER, ETunerTypes.IPTV), "Stalker", false, id => new Stalker.StalkerProviderType(id));
        public static MetaProvider g_Tricolor = new MetaProvider("Tricolor receiver", new DeviceIDWT(0, SUB_TRICOLOR, ETunerTypes.IPTV), "Tricolor", false, id => new TricolorTVProviderType());
        public static MetaProvider g_DvbOverIP = new MetaProvider("DVB over IP", new DeviceIDWT(0, SUB_DVB_OVER_IP, ETunerTypes.IPTV), "DvbOverIP", false, id => CreateSingleIptv(id, t => new DvbOverIPProvider(id, t)));
        public static MetaProvider g_ProgMediaClient = new MetaProvider("Media server", new DeviceIDWT(0, SUB_PROG_MEDIA_CLIENT, ETunerTypes.IPTV), "ProgMediaClient", false, id => CreateSingleIptv(id, t => new ProgMediaClientProvider(id, t)));

        /// <summary>
        /// The built-in families (Xtream Codes among them: its editions only make it the default),
        /// the templates and the families the host adds (the host adds g_BlindSearchIPTV and
        /// customization families such as g_ObtaNix itself).
        /// </summary>
        public static List<MetaProvider> GetAllMetaProviders()
        {
            List<MetaProvider> list = new List<MetaProvider>
            {
                g_InternetTV, g_Iptv, g_FileTeleport, g_NascheTV, g_RodnoeTV,
                g_TorrentTV, g_CydanorTV, g_RodinaTV, g_ShuraTV, g_LanviTix, g_SovokTV, g_Stalker, g_Tricolor, g_XtreamCodes, g_DvbOverIP, g_ProgMediaClient
            };
            list.AddRange(TvSourcesTemplates.TvSourcesTemplateManager.GetMetaProviders());
            if (PEMain.st.BackApi != null)
                PEMain.st.BackApi.AddCustomMetaProviders(list);
            return list;
        }

        /// <summary>
        /// The family description of a device ID (same network base), searched in list or, for a
        /// null list, in GetAllMetaProviders; null for unknown IDs and for non-network devices.
        /// </summary>
        public static MetaProvider CreateMetaProvider(DeviceIDWT devID, List<MetaProvider> list)
        {
            if (!devID.m_ID.IsNetDevice)
                return null;
            list = list ?? GetAllMetaProviders();
            // An edition may offer several entries of one family (WelriLioCustom: DllID 1..6).
            foreach (MetaProvider mp in list)
            {
                if (mp.m_BaseDeviceID.m_ID.Compare(devID.m_ID) == 0)
                    return mp;
            }
            foreach (MetaProvider mp in list)
            {
                if (GetFamilyBaseID(mp.m_BaseDeviceID.m_ID).Compare(GetFamilyBaseID(devID.m_ID)) == 0)
                    return mp;
            }
            return null;
        }

        /// <summary>
        /// Builds the tuner object of a device: DVB tuners by tuner type, network sources by their
        /// family. Null when the device cannot be handled.
        /// </summary>
        public static ProviderType CreateProviderTypeDeviceID(DeviceIDWT devID)
        {
            if (!devID.m_ID.IsNetDevice)
            {
                switch (devID.m_TunerType)
                {
                    case ETunerTypes.Satellite:
                        return devID.m_ID.SubID == SUB_SAT_IP ? new SatIpProviderType(devID) : new SatelliteTunerProviderType(devID);
                    case ETunerTypes.Cable:
                    case ETunerTypes.Terrestrial:
                    case ETunerTypes.Terristial2:
                    case ETunerTypes.ATSC:
                    case ETunerTypes.Analog:
                        return new DvbTunerProviderType(devID);
                    default:
                        return null;
                }
            }
            MetaProvider mp = CreateMetaProvider(devID, null);
            if (mp == null)
                return null;
            Func<DeviceIDWT, ProviderType> creator = mp.m_Creator;
            // Entries an edition makes without a creator are built as their family is.
            foreach (MetaProvider f in new MetaProvider[] { g_GenUrlIPTV, g_PresetM3uIptv, g_PelroFen, g_XtreamCodes, g_BlindSearchIPTV })
            {
                if (creator == null && f.m_BaseDeviceID.m_ID.IsSameNetBase(devID.m_ID))
                    creator = f.m_Creator;
            }
            return creator == null ? null : creator(devID);
        }
    }
}
