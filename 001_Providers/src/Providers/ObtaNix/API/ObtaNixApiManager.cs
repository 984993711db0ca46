namespace Providers.ObtaNix.API
{
    /// <summary>
    /// The ObtaNix service: Megogo partner API with ObtaNix as the partner and its own guide.
    /// </summary>
    internal class ObtaNixApiManager : Providers.Megogo.API.MegogoApiManager
    {
        public static new ObtaNixApiManager _m = new ObtaNixApiManager();

        public ObtaNixApiManager()
        {
            g_PartnerId = "ObtaNix";
        }
    }
}
