namespace Providers.OTTBase
{
    /// <summary>
    /// Receives the stream URL a provider found (implemented by the playback engine); an empty
    /// url means none was found.
    /// </summary>
    public interface IGetUrlBaseCommandResult
    {
        void IGetUrlBaseCommandResult_OnFinish(Provider prov, GetUrlBaseParams prms, string url);
    }
}
