namespace BaseEngine
{
    /// <summary>
    /// Name and key the user enters to register.
    /// </summary>
    public class EngineRegistrationParams
    {
        public string m_Name;
        public string m_Key;
    }
}
