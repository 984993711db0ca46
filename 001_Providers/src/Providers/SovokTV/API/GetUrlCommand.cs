/*
 * Builds the Sovok stream request: live channels and their archive are requested by channel
 * number, recordings by file id, and the parental code is appended when one is set.
 */
using System;
using Tools;

namespace Providers.SovokTV.API
{
    class GetUrlCommand : CydanorTV.API.GetUrlCommand
    {
        internal GetUrlCommand(OTTBase.ApiManagerBase m, OTTBase.GetUrlBaseParams prms, OTTBase.IGetUrlBaseCommandResult resultApi)
            : base(m, prms, resultApi)
        {
        }

        protected override string MakeUrl()
        {
            string url = "";
            switch (m_OttID.Type)
            {
                case BaseTypes.EOttIdType.Ch_number:
                    // A set start time asks for archive playback, and the time is sent as Unix
                    // seconds.
                    if (m_Params.UtcStartTime != DateTime.MinValue)
                    {
                        url = string.Format(@"{0}/archive_next2?cid={1}&{2}={3}&time={4}", ApiManagerBase.GetProviderType().ApiServerUrl, m_OttID.AsString(), ApiManagerBase.m_Session2.m_SidName, ApiManagerBase.m_Session2.m_SID, Providers.OTTBase.ApiCommand.ConvertToUnixTimestampS(m_Params.UtcStartTime));
                    }
                    else
                    {
                        url = string.Format(@"{0}/get_url?cid={1}&{2}={3}", ApiManagerBase.GetProviderType().ApiServerUrl, m_OttID.AsString(), ApiManagerBase.m_Session2.m_SidName, ApiManagerBase.m_Session2.m_SID);
                    }
                    break;
                case BaseTypes.EOttIdType.Ch_id:
                    // No URL is built for this id type, so url stays empty.
                    ApiManagerBase.m_Log.WriteLine("Error! Cydanor not support open VOD byt VOD ID");
                    break;
                case BaseTypes.EOttIdType.Ch_Fileid:
                    url = string.Format(@"{0}/vod_geturl?fileid={1}&{2}={3}", ApiManagerBase.GetProviderType().ApiServerUrl, m_OttID.AsString(), ApiManagerBase.m_Session2.m_SidName, ApiManagerBase.m_Session2.m_SID);
                    break;
            }

            // The code is appended unescaped as the last query parameter.
            string parentPassword = ApiManagerBase.GetParentPassword(false);
            if (!string.IsNullOrEmpty(parentPassword))
            {
                url = url + "&protect_code=" + parentPassword;
            }
            return url;
        }
    }
}
