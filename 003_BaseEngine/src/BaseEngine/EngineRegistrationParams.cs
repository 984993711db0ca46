namespace BaseEngine
{
    /// <summary>
    /// Name and key the user enters to register.
    /// </summary>
    public class EngineRegistrationParams
    {
        /// <summary>
        /// What the engine answers to a key.
        /// </summary>
        public enum EResult
        {
            OK,
            Error,
            InvalidRegistrationKey
        }

        public string m_Name;
        public string m_Key;
    }
}
