using System.Collections.Generic;
using BaseTypes;

namespace Providers.Satellite.TranspondersBase
{
    /// <summary>
    /// Names of the satellites, taken from the satellite transponder lists (one list per position,
    /// named by the position, e.g. "0130").
    /// </summary>
    public class MuxTablesManager
    {
        public static MuxTablesManager _m = new MuxTablesManager();

        private Dictionary<string, string> m_Names = null;

        /// <summary>
        /// Forgets the cached names (after new transponder files arrived).
        /// </summary>
        public void Reset()
        {
            lock (this)
            {
                m_Names = null;
            }
        }

        private Dictionary<string, string> GetNames()
        {
            lock (this)
            {
                if (m_Names == null)
                {
                    m_Names = new Dictionary<string, string>();
                    List<ListInfo> list = new List<ListInfo>();
                    new TransponderList().LoadTranspondersListInfoLists(ETunerTypes.Satellite, list);
                    foreach (ListInfo li in list)
                        m_Names[li.m_ID.GetIDForTransponderListsBase()] = li.Caption.Trim();
                }
                return m_Names;
            }
        }

        /// <summary>
        /// Reads the lists again (after new transponder files arrived or when none were found).
        /// </summary>
        public void Refresh()
        {
            Reset();
            GetNames();
        }

        /// <summary>
        /// The satellites of the transponder lists of a tuner type, in list order: their captions
        /// (name and position) and, at the same index, their positions (tenths of a degree).
        /// </summary>
        public string[] GetSatNames(ETunerTypes type, out List<int> positions)
        {
            positions = new List<int>();
            List<string> names = new List<string>();
            foreach (ListInfo li in GetListByType(type))
            {
                int pos = li.m_ID.SatPosition;
                if (pos < 0)
                    continue;
                positions.Add(pos);
                names.Add(GetSatelliteName(pos, true));
            }
            return names.ToArray();
        }

        public string GetSatelliteName(int positionX10, bool withPosition)
        {
            return GetSatelliteName((ushort)positionX10, withPosition);
        }

        /// <summary>
        /// The transponder lists available for a tuner type (empty when there are none).
        /// </summary>
        public List<ListInfo> GetListByType(ETunerTypes type)
        {
            List<ListInfo> list = new List<ListInfo>();
            new TransponderList().LoadTranspondersListInfoLists(type, list);
            return list;
        }

        /// <summary>
        /// Name of the satellite at positionX10; the position text ("13.0° E") when the name is
        /// unknown, and appended in brackets with withPosition.
        /// </summary>
        public string GetSatelliteName(ushort positionX10, bool withPosition)
        {
            string pos = SatelliteTunerProvider.GetPositionText(positionX10);
            string name;
            if (!GetNames().TryGetValue(positionX10.ToString("0000"), out name) || string.IsNullOrEmpty(name))
                return pos;
            return withPosition ? string.Format("{0} ({1})", name, pos) : name;
        }
    }
}
