namespace BaseEngineCP
{
    /// <summary>
    /// Which list of modules IEnginePlatformApi.EnAPI_Devices_GetList asks the engine for, and
    /// which kind of module Module_ShowDialog and Module_Set address.
    /// </summary>
    public enum EModuleListType
    {
        AllDevices = 0,
        OnlyStartedDevices,
        Plugins,
        RemoteControl
    }
}
