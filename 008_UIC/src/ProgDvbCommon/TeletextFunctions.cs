using BaseEngine;
using BaseTypes;

namespace ProgDvbCommon
{
    /// <summary>
    /// The teletext code page chosen per channel (kept in the options ini file by channel ID).
    /// </summary>
    public static class TeletextFunctions
    {
        const string Section = "TeletextCodepages";

        public static TeletextApi.ECodePage GetCodePageByChannel(Channel ch)
        {
            if (ch == null)
                return TeletextApi.ECodePage.Unknow;
            return (TeletextApi.ECodePage)CPC.UIOptions.Ini.ReadInt(Section, ch.m_ID.GetAsString(), (int)TeletextApi.ECodePage.Unknow);
        }

        public static void SetCodePageByChannel(Channel ch, TeletextApi.ECodePage cp)
        {
            if (ch == null)
                return;
            CPC.UIOptions.Ini.WriteInt(Section, ch.m_ID.GetAsString(), (int)cp);
        }
    }
}
