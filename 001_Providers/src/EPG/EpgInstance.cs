using BaseTypes;
using EPG.Data;

namespace EPG
{
    /// <summary>
    /// Global guide objects: the main guide base and the relations between channels and guide
    /// sources. The guide options are kept in the [Guide] section of ProvidersEngine.ini.
    /// </summary>
    public class EpgInstance
    {
        public static EpgDataStorage MainStorage = new EpgDataStorage();
        public static EpgRelations g_Relations = new EpgRelations();

        const string ConfigSection = "Guide";

        /// <summary>
        /// An event of the engine's own guide (DVB EIT) for a channel of the channel list.
        /// </summary>
        public static void AddNewEvent(NewEpgEventParams p, EpgEvent ev)
        {
            if (p == null || ev == null)
                return;
            MainStorage.AddNewEvent(p.ChannelID, ev);
        }

        /// <summary>
        /// Writes the guide options (archive mode, default text language).
        /// </summary>
        public static void SaveConfig()
        {
            Tools.NetIniFile ini = PEMain.st.peConfig;
            if (ini == null)
                return;
            ini.WriteBool(ConfigSection, "StoreArchive", EpgDataStorage.bStoreArchiveMode);
            ini.WriteString(ConfigSection, "DefaultLanguage", MainStorage.MainBaseDefaultLanguage.UIntValue.ToString());
        }

        /// <summary>
        /// Reads the guide options; missing values give the defaults of the init parameters.
        /// </summary>
        internal static void LoadConfig()
        {
            Tools.NetIniFile ini = PEMain.st.peConfig;
            if (ini == null)
                return;
            bool def = PEMain.st.InitParameters == null || PEMain.st.InitParameters.bStoreGuideArchiveMyDefault;
            EpgDataStorage.bStoreArchiveMode = ini.ReadBool(ConfigSection, "StoreArchive", def);
            uint lang;
            if (uint.TryParse(ini.ReadString(ConfigSection, "DefaultLanguage", ""), out lang) && lang != 0)
                MainStorage.MainBaseDefaultLanguage = new LanguageID(lang);
        }
    }
}
