/*
 * Defines a teletext API whose virtual methods do nothing by default. The getters return null or
 * false and the setters are empty, so real behaviour comes only from a subclass override.
 * ECodePage lists the character sets that can be selected.
 */
using System.Collections.Generic;

namespace BaseEngine
{
    public class TeletextApi
    {
        public enum ECodePage
        {
            Unknow = 0,
            Czech = 1,
            Danish = 2,
            Estonian = 3,
            French = 4,
            German = 5,
            Italian = 6,
            Lithuanian = 7,
            Polish = 8,
            Portuguese = 9,
            Romaian = 10,
            Russian = 11,
            Slovak = 12,
            Swedish = 13,
            Turkish = 14,
            Arabic = 15,

            // The same pages under the names the UI's code page lists use (captions in
            // TeletextDlg.TeletextCodepages); Roman is the default Latin set.
            NONE = Unknow, Auto = Unknow, Roman = Unknow, Romanian = Romaian,
            /// <summary>
            /// These aliases share numbers with the base members: ENG_FIN is 13 like Swedish, and
            /// ENG_ROM_LIT is 9 like Portuguese. A switch therefore cannot list both names as
            /// cases, and ToString on such a value is not tied to one name.
            /// </summary>
            ENG_ARA = Arabic, ENG_CZE = Czech, ENG_DAN = Danish, ENG_EST = Estonian, ENG_FIN = Swedish,
            ENG_FRA = French, ENG_GER = German, ENG_ITA = Italian, ENG_LIT = Lithuanian, ENG_POL = Polish,
            ENG_ROM_LIT = Portuguese, ENG_ROM = Romaian, ENG_RUS = Russian, ENG_SCC = Slovak, ENG_TUR = Turkish,

            PSEVDO_CODEPAGE = 0xA500
        };

        public virtual void EnableParser(bool enable, ECodePage cp)
        {
        }

        public virtual void SetCodePage(ECodePage cp)
        {
        }

        /// <summary>
        /// The base version returns null and leaves numberOfUpdate unchanged, so callers should
        /// treat null as no page.
        /// </summary>
        public virtual string GetPage(int page, int subpage, ref int numberOfUpdate)
        {
            return null;
        }

        public virtual bool GetPresentPageArray(bool[] ar)
        {
            return false;
        }

        public virtual bool GetPresentSubPageArray(int page, bool[] ar)
        {
            return false;
        }

        public virtual bool GetTeletextState(uint requestMinNumberOfUpdate, ref uint lastNumberOfUpdate, List<int> pages, List<int> subpages, ref int totalcount)
        {
            return false;
        }
    }
}
