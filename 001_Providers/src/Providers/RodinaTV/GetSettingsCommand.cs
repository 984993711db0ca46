/*
 * Fetches the session settings and reads the bitrates and datacenters arrays of the XML reply into
 * a SessionSettings. Items inside each row are collected into a scratch BitrateItem or
 * DataCenterItem. The closing row tag turns that item into an entry of the matching list and
 * starts a fresh one. The entry flagged active becomes the current bitrate or source server. A
 * "message" item or a parse exception sets err, and the method then returns null instead of the
 * settings.
 */
using System;
using System.Xml;
using System.IO;
using Tools;
using Providers.OTTBase;

namespace Providers.RodinaTV
{
	class GetSettingsCommand: GetSettingsBaseCommand
	{
		internal GetSettingsCommand(OTTBaseProvider.OnReceiveSettinsEventHandler proc): base(RodinaTVApiManager._m, proc)
		{
		}

		/// <summary>
		/// Item names such as number and title mean different fields depending on which array the
		/// reader is inside.
		/// </summary>
		enum ELevel
		{
			Root,
			Bitrates,
			DataCenters
		}

		/// <summary>
		/// Scratch values for one bitrate row, replaced after each row is committed.
		/// </summary>
		private class BitrateItem
		{
			internal string Title = "";
			internal string Number = "";
			internal int Bitrate = 0;
			internal bool Active = false; 
		}

		private class DataCenterItem
		{
			internal string Title = "";
			internal string Number = "";
			internal bool Active = false;
		}

		protected override string MakeUrl()
		{
			var url = string.Format("{0}?token={1}&query=get_settings", ApiManagerBase.m_Session2.m_Portal, ApiManagerBase.m_Session2.m_Token);

			return url;
		}

		protected override SessionSettings ParseText(string text, out string err)
		{
			var settings = new SessionSettings();
			err = "";

			try
			{
				var level = ELevel.Root;
				var bitrateItem = new BitrateItem();

				var dataCenterItem = new DataCenterItem();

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
												// The array is identified by its first attribute
												// when that is "name"; other arrays leave the level
												// as it is.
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
													case "bitrates":
														level = ELevel.Bitrates;
														break;
													case "datacenters":
														level = ELevel.DataCenters;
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

												// Items outside both arrays fall through the level
												// switches and are ignored, except message.
												switch(sName)
												{
													case "number":
														switch(level)
														{
															case ELevel.Bitrates:
																bitrateItem.Number = xmlRead.ReadString();
																break;
															case ELevel.DataCenters:
																dataCenterItem.Number = xmlRead.ReadString();
																break;
														}
														break;

													case "active":
														switch(level)
														{
															case ELevel.Bitrates:
																// Only the exact text "1" after trimming counts as
																// active.
																bitrateItem.Active = xmlRead.ReadString().Trim() == "1";
																break;
															case ELevel.DataCenters:
																dataCenterItem.Active = xmlRead.ReadString().Trim() == "1";
																break;
														}
														break;

													case "title":
														switch(level)
														{
															case ELevel.Bitrates:
																bitrateItem.Title = xmlRead.ReadString();
																break;

															case ELevel.DataCenters:
																dataCenterItem.Title = xmlRead.ReadString();
																break;
														}
														break;

													case "bitrate":
														switch(level)
														{
															case ELevel.Bitrates:
																bitrateItem.Bitrate = MyStrings.SafeToInt(xmlRead.ReadString());
																break;
														}
														break;

													case "message":
														// Storing the message in err makes the method return
														// null, even though parsing carries on.
														err = xmlRead.ReadString();
														ApiManagerBase.m_Log.WriteLine("Error in ChannelListCommand Xml parser :" + err);
														break;
												}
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
												case ELevel.Bitrates:
												case ELevel.DataCenters:
													level = ELevel.Root;
													break;
											}
											break;
											
										case "row":
											switch(level)
											{
												// If several rows are flagged active, the last one
												// wins, e.g. rows with bitrates 1000 and 2500 both
												// active leave m_Bitrate at 2500.
												case ELevel.Bitrates:
													var z0 = new SessionSettings.Bitrate();
													z0.Caption = bitrateItem.Title;
													z0.m_Value = bitrateItem.Bitrate;
													z0.ID = bitrateItem.Number;
													settings.m_Bitrates.Add(z0);
													if(bitrateItem.Active) settings.m_Bitrate = bitrateItem.Bitrate;
													bitrateItem = new BitrateItem();
													break;

												case ELevel.DataCenters:
													var z1 = new SessionSettings.SourceServer();
													// The datacenter title serves both as the server
													// address and as its caption, and the active one's
													// title becomes m_SourceServer.
													z1.Addr = dataCenterItem.Title;
													z1.Caption = dataCenterItem.Title;
													z1.ID = dataCenterItem.Number;
													settings.m_SourceServerValues.Add(z1);
													if(dataCenterItem.Active) settings.m_SourceServer = dataCenterItem.Title;
													dataCenterItem = new DataCenterItem();
													break;
											}
											break;
									}
								break;
							}
						}
					}
				}
			}
			catch
			{
				// Setting err here makes the return below yield null rather than partly filled
				// settings.
				err = "Crash in GetSettings Xml parser";
				ApiManagerBase.m_Log.WriteLine(err);
			}

			return String.IsNullOrEmpty(err)? settings: null;
		}
	}
}
