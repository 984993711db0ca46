using System.Collections.Generic;
using BaseTypes;

namespace ProgDvbCommon.Scanner
{
    /// <summary>
    /// What to scan: the source and its transponders (null: the source's own list).
    /// </summary>
    public class ScannerParams
    {
        public Providers.Provider m_Provider;
        public List<TransponderInfo> m_TransponderList = null;

        public ScannerParams(Providers.Provider prov)
        {
            m_Provider = prov;
        }
    }
}
