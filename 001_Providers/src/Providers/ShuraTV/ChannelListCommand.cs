/*
 * Loads the channel feed list as XML, one channel per "feed" element. A channel is built from the
 * child elements that follow its feed tag. It is added to the list when the next feed starts or,
 * for the last one, after the loop; a channel with an empty ID is not added.
 */
using Tools;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using BaseTypes;
using Providers.OTTBase;
using ChList.Import;

namespace Providers.ShuraTV
{
	class ChannelListCommand: ChannelListBaseCommand
	{
		internal ChannelListCommand(OTTBaseProvider ownProvider): base(ShuraTVApiManager._m, ownProvider)
		{
		}

		enum ELevel
		{
			Root,
			ListItem,
			Category,
		}

		protected override string MakeUrl()
		{
			// srv is the static server choice that
			// ShuraTVApiManager.ProviderExtApi_ChangeServerSettingsIfNeed stores, and uid is the
			// session SID.
			var url = String.Format("{0}/?uid={1}&srv={2}&type=xml", ApiManagerBase.GetProviderType().ApiServerUrl,
				ShuraTVApiManager._m.m_Session2.m_SID, ShuraTVProviderType.g_Server);
			return url;
		}

		protected override List<BaseImportedChannel> ParseText(string text, ref bool isrepeat)
		{
			List<BaseImportedChannel> channels = new List<BaseImportedChannel>();

			BaseImportedChannel channel = new BaseImportedChannel();

			ELevel level = ELevel.Root;

			try
			{
				using (var txtRead = new StringReader(text))
				{
					using (var xmlRead = MyFileFunctions.CreateXmlReader(txtRead))
					{
						while (xmlRead.Read())
						{
							switch(xmlRead.NodeType)
							{
								case XmlNodeType.Element:
									switch(CfgString.ToLower(xmlRead.Name))
									{
										case "feed":
											// A new feed tag flushes the previous channel, so the
											// list keeps document order.
											if(!channel.ID.IsEmpty)
											{
												channels.Add(channel);
												channel = new BaseImportedChannel();
											}
											xmlRead.MoveToAttribute(0);
											if(CfgString.ToLower(xmlRead.Name) == "id")
											{
												channel.ID = new OttID(EOttIdType.Server, xmlRead.Value);
												channel.IsTV = true;
											}
											xmlRead.MoveToElement();
											level = ELevel.ListItem;
											break;
										case "name":
											channel.Name = xmlRead.ReadString();
											break;
										case "url":
											// m_bUseHLS chooses between url and url_hls, so only
											// one of the two can set the stream URL.
											if(!ShuraTVApiManager.g_ProviderType.m_bUseHLS)
											{
												channel.Url = xmlRead.ReadString();
											}
											break;
										case "url_hls":
											if(ShuraTVApiManager.g_ProviderType.m_bUseHLS)
											{
												channel.Url = xmlRead.ReadString();
											}
											break;
										case "archive":
											// The archive value is a number of days, e.g. "3"
											// gives three days of archive.
											channel.ArchiveRecordTime = TimeSpan.FromDays(MyStrings.SafeToInt(xmlRead.ReadString()));
											if(level == ELevel.Category)
											{
												channel.Сategory = xmlRead.ReadString();
											}
											break;
									}
									break;

								case XmlNodeType.EndElement:
									switch(CfgString.ToLower(xmlRead.Name))
									{
										case "list":
											level = ELevel.Root;
											break;
									}
									break;
							}
						}
					}
				}
				if(!channel.ID.IsEmpty)
				{
					channels.Add(channel);
				}
			}
			catch
			{
				// Any failure returns null rather than the channels read so far.
				ApiManagerBase.m_Log.WriteLine("Crash in List Xml parser");
				return null;
			}
			return channels;
		}
    }
}
