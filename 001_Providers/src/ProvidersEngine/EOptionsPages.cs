namespace ProvidersEngine
{
    /// <summary>
    /// Options page the UI opens after an error (IProviderEngineBackApi.ShowOptionsAfterErro).
    /// </summary>
    public enum EOptionsPages
    {
        None,
        Files_Records_None
    }
}
