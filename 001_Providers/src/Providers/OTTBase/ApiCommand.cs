using System;

namespace Providers.OTTBase
{
    /// <summary>
    /// Base of the HTTP commands of the OTT services. So far it holds the time helper the import
    /// parsers share; the command members come with the web-API providers.
    /// </summary>
    public class ApiCommand
    {
        /// <summary>
        /// UTC time of a Unix time stamp in seconds.
        /// </summary>
        public static DateTime ConvertFromUnixTimestamp(long timestamp)
        {
            return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(timestamp);
        }
    }
}
