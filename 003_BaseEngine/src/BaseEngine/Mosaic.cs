/*
 * Sends a mosaic request to the platform API as one delimited string, and can end it again.
 * Request turns each channel and its provider parameters into text through the shared convertor.
 * Terminate sends zero size and zero channels.
 */
using BaseTypes;
using static BaseEngineCP.IEnginePlatformApi;
using System.Text;
using System.Collections.Generic;

namespace BaseEngine
{
    public class Mosaic
    {
        public enum EResult
        {
            OK = 0,
            Error = 1,
            Crypted = 2,
            Impossible = 3
        };

        public static bool Request(int width, int height, List<Channel> Channels, List<ProviderParams> DiseqItems)
        {
            // DiseqItems is read at the same index as Channels, so it needs at least as many
            // entries. A shorter list throws ArgumentOutOfRangeException.
            int count = Channels.Count;

            StringBuilder s = new StringBuilder();

            for (int i = 0; i < count; i++)
            {
                // Each channel adds three fields, and "||||" goes between fields but not after the
                // last one. Two channels give C1||||P1||||E1||||C2||||P2||||E2.
                if (i > 0)
                    s.Append("||||");
                s.Append(g_StringToEngineBaseConvertor.Channel2String(Channels[i]));

                s.Append("||||");
                s.Append(g_StringToEngineBaseConvertor.ProviderParamsToJni(DiseqItems[i]));
                s.Append("||||");
                s.Append(g_StringToEngineBaseConvertor.ChannelExtFieldsParamsToJni(DiseqItems[i], Channels[i]));
            }

            return g_EnginePlatformApi.EnApi_MosaicRequest(width, height, count, s.ToString());
        }

        public static void Terminate()
        {
            g_EnginePlatformApi.EnApi_MosaicRequest(0, 0, 0, "");
        }
    }
}
