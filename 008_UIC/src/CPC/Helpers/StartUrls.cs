namespace CPC.Helpers
{
    /// <summary>
    /// The vendor's pages the program opens (site, manual, updates) and its support address.
    /// </summary>
    public static class StartUrls
    {
        public static string MeldaTra_Com_Root = "https://meldatra.example/";
        public static string MeldaTra_Com_Update = MeldaTra_Com_Root + "update";
        public static string MeldaTra_Com_Manual = MeldaTra_Com_Root + "manual";
        public static string MeldaTra_Com_Manual_ac3 = MeldaTra_Com_Root + "manual#ac3";
        public static string EMail = "support@meldatra.example";
        public static string GoogleGarroDorPage = MeldaTra_Com_Root + "android";
        public static string RemoveAdsPage = MeldaTra_Com_Root + "removeads";
    }
}
