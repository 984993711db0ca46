using BaseTypes;

namespace CPC.Helpers
{
    /// <summary>
    /// The letterbox (cut of black bars) choices of a channel, in the order the letterbox action
    /// cycles them.
    /// </summary>
    public static class LetterBoxFunctions
    {
        static readonly ELetterBox[] _List = new ELetterBox[] { ELetterBox.Def, ELetterBox.Ratio4_3, ELetterBox.Ratio16_9, ELetterBox.Ratio16_10, ELetterBox.Hide4To3 };

        public static ELetterBox[] GetList()
        {
            return (ELetterBox[])_List.Clone();
        }

        /// <summary>
        /// The choice after lb, back to the first after the last.
        /// </summary>
        public static ELetterBox GetNext(ELetterBox lb)
        {
            int i = System.Array.IndexOf(_List, lb);
            return _List[(i + 1) % _List.Length];
        }

        public static string GetLetterBoxCaption(ELetterBox lb)
        {
            switch (lb)
            {
                case ELetterBox.Def:
                    return Loc.GetString("Auto");
                case ELetterBox.Ratio4_3:
                    return "4:3";
                case ELetterBox.Ratio16_9:
                    return "16:9";
                case ELetterBox.Ratio16_10:
                    return "16:10";
                case ELetterBox.Hide4To3:
                    return Loc.GetString("Hide 4:3");
            }
            return lb.ToString();
        }
    }
}
