using EPG.Data;

namespace EPG
{
    /// <summary>
    /// Global guide objects: the main guide base and the relations between channels and guide
    /// sources.
    /// </summary>
    public class EpgInstance
    {
        public static EpgDataStorage MainStorage = new EpgDataStorage();
        public static EpgRelations g_Relations = new EpgRelations();
    }
}
