/*
 * Names an engine module with its id, enabled flag and version.
 */
#pragma warning disable 0169, 0649 //field ... is never assigned, is set by driver

namespace BaseEngine
{
    public class ModuleInfo
    {
        public string Name;
        public string ID;
        public bool bEnabled;
        public int Version;

        /// <summary>
        /// The ID is lower-cased before it is checked for the fixed prefix, so any letter case
        /// matches. A null ID throws NullReferenceException.
        /// </summary>
        public bool IsMediaServer()
        {
            return ID.ToLower().IndexOf("progmediaserver") == 0;
        }

    }
}
