/*
 * Downloads the channel list as XML and turns it into imported channels in one forward pass of an
 * XmlReader. The level variable is a small state machine: "array" and "row" start tags move it
 * down, the matching end tags move it back, and the current level decides what each named "item"
 * means. Channel rows fill one BaseImportedChannel, which is added when its row closes. Rows of
 * the root categories array fill m_CategoriesNames, and UpdateCategories then swaps each channel's
 * category IDs for names from that map.
 */
using Tools;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using BaseTypes;
using Providers.OTTBase;
using ChList.Import;

namespace Providers.RodinaTV
{
	class ChannelListCommand: ChannelListBaseCommand
	{
		/// <summary>
		/// Maps category ID to title; each ParseText call rebuilds it, and only UpdateCategories
		/// reads it.
		/// </summary>
		Dictionary<string, string> m_CategoriesNames = new Dictionary<string, string>();

		internal ChannelListCommand(OTTBaseProvider ownProvider): base(RodinaTVApiManager._m, ownProvider)
		{
		}

		/// <summary>
		/// The levels are not a stack, so every transition checks the current value, and a tag seen
		/// at an unexpected level leaves the level unchanged.
		/// </summary>
		enum ELevel
		{
			Root,
			Group,
			Channels,
			ChannelParams,
			Icons,
			Categories,
			ParametersBitrate,
			ParametersCategories,
			ParametersLanguages
		}

		protected override string MakeUrl()
		{
			var url = string.Format("{0}?token={1}&query=get_channels",
			ApiManagerBase.m_Session2.m_Portal, ApiManagerBase.m_Session2.m_Token);
			return url;
		}

		protected override List<BaseImportedChannel> ParseText(string text, ref bool isrepeat)
		{
			List<BaseImportedChannel> channels = new List<BaseImportedChannel>();

			BaseImportedChannel channel = new BaseImportedChannel();

			ELevel level = ELevel.Root;

			// Cleared so that IDs from an earlier response cannot name this response's categories.
			m_CategoriesNames.Clear();

			var sCategoryName = "";
			var sCategoryID = "";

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
										case "array":
											{
												// Only the first attribute is checked for the "name"
												// key, and the array's name picks the next level.
												xmlRead.MoveToAttribute(0);

												var sName = "";

												if(CfgString.ToLower(xmlRead.Name) == "name") sName = CfgString.ToLower(xmlRead.Value);

												if(xmlRead.MoveToNextAttribute())
												{
													var s = MyStrings.SafeToInt(xmlRead.Value);
												}

												xmlRead.MoveToElement();

												switch(sName)
												{
													case "channels":
														if(level == ELevel.Root)
														{
															level = ELevel.Channels;
														}
														break;

													case "bitrates":
														if(level == ELevel.ChannelParams)
														{
															level = ELevel.ParametersBitrate;
														}
														break;

													case "icons":
														if(level == ELevel.ChannelParams)
														{
															level = ELevel.Icons;
														}
														break;

													case "languages":
														if(level == ELevel.ChannelParams)
														{
															level = ELevel.ParametersLanguages;
														}
														break;

													// The same array name means a channel's own category
													// IDs inside a row, or the root list of category
													// definitions, depending on where it appears.
													case "categories":
														if(level == ELevel.ChannelParams)
														{
															level = ELevel.ParametersCategories;
														}
														else if(level == ELevel.Root)
														{
															level = ELevel.Categories;
														}
														break;

												}
											}
											break;
											
										case "item":
											if(xmlRead.HasAttributes)
											{
												xmlRead.MoveToAttribute(0);

												var sName = "";

												if(CfgString.ToLower(xmlRead.Name) == "name") sName = CfgString.ToLower(xmlRead.Value);

												xmlRead.MoveToElement();

												switch(sName)
												{
													case "number":
														switch(level)
														{
															case ELevel.ChannelParams:
																// The number is both the display number and the
																// server-side ID of the channel.
																var sNumber = xmlRead.ReadString();
																channel.ChannelNumber = MyStrings.SafeToInt(sNumber);
																channel.ID = new BaseTypes.OttID(BaseTypes.EOttIdType.Server, sNumber);
																break;

															case ELevel.Categories:
																// In the categories list the number is the category
																// ID; it pairs with the title at the same level and
																// is stored when the row ends.
																sCategoryID = xmlRead.ReadString();
																break;
														}
														break;

													case "has_passwd":
														channel.IsProtected = xmlRead.ReadString() == "1";
														break;

													case "is_hd":
														// The HD flag presets the bitrate to 6144000;
														// bitrate entries go through Math.Max, so they can
														// never lower it.
														channel.IsHD = xmlRead.ReadString().Trim() == "1";
														if(channel.IsHD) 
														{
															channel.Bitrate = 6144000;
														}
														break;

													case "has_record":
														if(xmlRead.ReadString() == "1")
														{
															// This marks the archive as unbounded only while no
															// depth is known. A nonzero delta_record replaces it
															// with seconds whichever comes first, e.g. "86400"
															// gives one day.
															if(channel.ArchiveRecordTime == TimeSpan.Zero) channel.ArchiveRecordTime = TimeSpan.MaxValue;
														}
														break;

													case "delta_record":
														var s = xmlRead.ReadString();
														channel.ArchiveRecordTime = TimeSpan.FromSeconds(MyStrings.SafeToInt(s));
														break;

													case "title":
														switch(level)
														{

															case ELevel.ChannelParams:
																var ss = OTTBase.ApiCommand.DecodeFromXml(xmlRead.ReadString());
																channel.Name = ss;
																break;

															case ELevel.Categories:
																sCategoryName = OTTBase.ApiCommand.DecodeFromXml(xmlRead.ReadString());
																break;
														}
														break;

													case "icon_45_45":
														channel.IconUrl = xmlRead.ReadString();
														break;

													case "message":
														var sMessage = xmlRead.ReadString();
														ApiManagerBase.m_Log.WriteLine("Error in ChannelListCommand Xml parser :" + sMessage);
														break;
												}
											}
											else
											{
												switch(level)
												{
													case ELevel.ParametersBitrate:
														// Code 141 maps to 2500, and 148 or any other code
														// to 1000, then shifted left by 10: 2500 << 10 =
														// 2560000 and 1000 << 10 = 1024000. The largest
														// value seen is kept, so an HD channel stays at
														// 6144000.
														var n = MyStrings.SafeToInt(xmlRead.ReadString());
														var z = 1000;
														switch(n)
														{
															case 141: // HD
																z = 2500;
																break;
															case 148: // SD
																z = 1000;
																break;
														}
														channel.Bitrate = Math.Max(channel.Bitrate, z << 10);
														break;

													case ELevel.ParametersCategories:
														// Several category IDs are joined with ':' so
														// UpdateCategories can split them again, e.g. "3"
														// then "7" gives "3:7".
														if(String.IsNullOrEmpty(channel.Сategory))
														{
															channel.Сategory = xmlRead.ReadString();
														}
														else
														{
															channel.Сategory = channel.Сategory + ":" + xmlRead.ReadString();
														}
														break;

													case ELevel.ParametersLanguages:
														if(String.IsNullOrEmpty(channel.Language))
														{
															channel.Language = xmlRead.ReadString();
														}
														break;
												}
											}
											break;
											
										case "row":
											switch(level)
											{
												case ELevel.Root:
													level = ELevel.Channels;
													break;
												case ELevel.Channels:
													level = ELevel.ChannelParams;
													break;
											}
											break;
									}
								break;

								case XmlNodeType.EndElement:
									switch(CfgString.ToLower(xmlRead.Name))
									{
										case "array":
											switch(level)
											{
												case ELevel.Channels:
												case ELevel.Categories:
													level = ELevel.Root;
													break;
												case ELevel.ParametersBitrate:
												case ELevel.ParametersCategories:
												case ELevel.ParametersLanguages:
													level = ELevel.ChannelParams;
													break;
											}
											break;
											
										case "row":
											switch(level)
											{
												case ELevel.Channels:
													level = ELevel.Root;
													break;
												case ELevel.Icons:
													level = ELevel.ChannelParams;
													break;
												case ELevel.ChannelParams:
													// A closing channel row commits the channel and
													// returns to Channels for the next row.
													channels.Add(channel);
													channel = new BaseImportedChannel();
													level = ELevel.Channels;
													break;
												case ELevel.Categories:
													// The first definition of an ID wins, and
													// sCategoryID is reset so the next row starts
													// without an ID.
													if(!m_CategoriesNames.ContainsKey(sCategoryID))
													{
														m_CategoriesNames.Add(sCategoryID, sCategoryName);
													}
													sCategoryID = "";
													break;
											}
											break;
									}
								break;
							}
						}
					}

					// Runs only after the whole document is read, so the lookup works whether the
					// categories array comes before or after the channels.
					UpdateCategories(channels);
				}
			}
			catch
			{
				// Any parse failure discards the partly built list and returns null.
				ApiManagerBase.m_Log.WriteLine("Crash in LoginCommand Xml parser");
				return null;
			}
			return channels;
		}

		/// <summary>
		/// Replaces each channel's colon-joined category IDs with a single name. The IDs are
		/// checked in order and the last one found in m_CategoriesNames wins, e.g. "3:7" with only
		/// 3 known gives the name of 3. A channel whose IDs are all unknown ends with an empty
		/// category.
		/// </summary>
		private void UpdateCategories(List<BaseImportedChannel> channels)
		{
			foreach(var ch in channels)
			{
				if(!String.IsNullOrEmpty(ch.Сategory))
				{
					var aNames = ch.Сategory. Split(':');
					var sCategory = "";
					foreach(var id in ch.Сategory.Split(':'))
					{
						var s = "";
						if(m_CategoriesNames.TryGetValue(id, out s))
						{
							sCategory = s;
						}
					}
					ch.Сategory = sCategory;
				}
			}
		}
	}
}
