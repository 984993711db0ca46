using System.Collections.Generic;
using BaseTypes;

namespace Providers.Satellite.TranspondersBase
{
    /// <summary>
    /// Request and result of TransponderList.LoadTranspondersList.
    /// </summary>
    public class LoadTranspondersListParams
    {
        public CTransponderListID m_ID;
        public ETunerTypes m_TunerType;
        /// <summary>
        /// Device whose playlist is read for IPTV and internet TV lists.
        /// </summary>
        public DeviceID m_DeviceID;
        /// <summary>
        /// Read the shipped list even when the user has an edited copy.
        /// </summary>
        public bool m_bForceOrigenal = false;
        public List<TransponderInfo> m_ResultList = new List<TransponderInfo>();
        /// <summary>
        /// Header of the playlist, set for IPTV lists.
        /// </summary>
        public ChList.Import.M3uFormat.M3uFileInfo m_M3uFileInfo = null;

        public LoadTranspondersListParams(CTransponderListID id, DeviceID deviceID, bool forceOrigenal)
        {
            m_ID = id;
            m_TunerType = id == null ? ETunerTypes.UNKNOW : id.Type;
            m_DeviceID = deviceID;
            m_bForceOrigenal = forceOrigenal;
        }
    }
}
