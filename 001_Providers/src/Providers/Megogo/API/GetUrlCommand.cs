/*
 * Asks the API for a playable stream address for one video id and returns the text of the first
 * url element in the XML reply.
 */
using Providers.OTTBase;
using System;

namespace Providers.Megogo.API
{
    class GetUrlCommand : Providers.OTTBase.GetUrlBaseCommand
    {
        internal GetUrlCommand(Providers.OTTBase.ApiManagerBase m, GetUrlBaseParams prms, IGetUrlBaseCommandResult resultApi)
            : base(m, prms, resultApi)
        { }

        protected override string MakeUrl()
        {
            MegogoApiManager m = (MegogoApiManager)ApiManagerBase;
            // The request names the video by its OttID text and adds the manager's signature.
            string url = string.Format("{0}/stream?video_id={1}&sign={2}", ApiManagerBase.GetProviderType().ApiServerUrl, m_OttID.AsString(), m.GetSign());
            return url;
        }
        /// <summary>
        /// Returns OK as soon as the first url element is read, without reading further. Message
        /// elements are logged and kept in err, the last one winning, and a reply with no url
        /// element is an Error. isNeedRepeat is always false.
        /// </summary>
        protected override ENewUrlResult GetNewUrlFromResultText(string text, out string url, out string err, out bool isNeedRepeat)
        {
            isNeedRepeat = false;
            url = "";
            err = "";

            try
            {
                using (System.IO.StringReader reader = new System.IO.StringReader(text))
                using (System.Xml.XmlReader xmlreader = Tools.MyFileFunctions.CreateXmlReader(reader))
                    while (xmlreader.Read())
                    {
                        if (xmlreader.NodeType == System.Xml.XmlNodeType.Element)
                        {
                            switch (Tools.CfgString.ToLower(xmlreader.Name))
                            {
                                case "url":
                                    {
                                        url = xmlreader.ReadString();
                                        return ENewUrlResult.OK;
                                    }
                                case "message":
                                    {
                                        err = xmlreader.ReadString();
                                        ApiManagerBase.m_Log.WriteLine("Error in GetURL Xml parser : " + err);
                                    }
                                    break;
                            }
                        }
                    }
            }
            catch
            {
                err = "Crash in parser!!!";
                ApiManagerBase.m_Log.WriteLine("Crash in GetURL Xml parser");

                return ENewUrlResult.Error;
            }
            return ENewUrlResult.Error;
        }
    }
}
