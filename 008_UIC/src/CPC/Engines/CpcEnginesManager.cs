using BaseEngine;

namespace CPC.Engines
{
    /// <summary>
    /// Creates the playback engines through the owner (UIC.CPCOwnerManager.Init sets it).
    /// </summary>
    public static class CpcEnginesManager
    {
        public static ICpcEnginesManagerOwner Owner = null;

        /// <summary>
        /// Creates and starts an engine of that kind for the current graph. Null, with err set,
        /// when the owner cannot create it or it fails to start (it is stopped again then).
        /// </summary>
        public static BaseXtvEngine CreateEngine(EPlaybackEngineType way, ref string err)
        {
            if (Owner == null)
            {
                err = "No engines owner";
                return null;
            }
            BaseXtvEngine en = Owner.Engines_CreatePlaybackEngine(GraphID.Current(), way, ref err);
            if (en == null)
                return null;
            if (!en.Engine_Init(ref err))
            {
                Log.WriteLine("Engine init error: " + err);
                en.Engine_Stop();
                return null;
            }
            return en;
        }
    }
}
