using System.Collections.Generic;
using BaseTypes;

namespace ProgDvbCommon
{
    /// <summary>
    /// The aspect ratios a channel can be forced to, in the order the ratio action cycles them.
    /// </summary>
    public static class RatioFunctions
    {
        /// <summary>
        /// The ratio used until the engine reports the video's own (automatic).
        /// </summary>
        public static Ratio DefaultRatio = Ratio.Unknow();

        /// <summary>
        /// Automatic, 4:3, 16:9, 16:10, 2.21:1, 1:1.
        /// </summary>
        public static List<Ratio> _ShortList = new List<Ratio>
        {
            Ratio.Unknow(),
            new Ratio(4, 3),
            new Ratio(16, 9),
            new Ratio(16, 10),
            new Ratio(221, 100),
            new Ratio(1, 1),
        };

        public static Ratio GetNextRatio(Ratio r)
        {
            int i = _ShortList.FindIndex(x => x.Value == r.Value);
            return _ShortList[(i + 1) % _ShortList.Count];
        }

        public static string Ratio2Sting(Ratio r)
        {
            if (r.Value == Ratio.Unknow().Value)
                return CPC.Loc.GetString("Auto");
            return r.ToString();
        }
    }
}
