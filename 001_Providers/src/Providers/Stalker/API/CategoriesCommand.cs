/*
 * Downloads the portal's channel genres and stores them on StalkerApiManager ahead of the channel
 * list update. Do sends the get_genres request through the router once a session exists.
 * ApplyResult parses the reply, or debug text in offline mode, replaces ApiManager.Categories and
 * records the genre marked censored as the adult one. The custom-update task set through
 * ICustomUpdateProcess_SetCustomByProviderTask is told it finished after parsing, on error and on
 * abort.
 */
using System;
using System.Collections.Generic;
using ExchangeHub;
using Providers.OTTBase;
using Tools;

namespace Providers.Stalker.API
{
	class CategoriesCommand : ApiCommand , ICustomUpdateProcess
	{
		protected ICustomByProviderTask m_Task;

		enum ELevels
		{
			Categories,
			CategoriesItem
		}

		private StalkerApiManager ApiManager
		{
			get { return (StalkerApiManager)ApiManagerBase; }
		}

		#region making


		internal CategoriesCommand(StalkerApiManager api)
			: base(api)
		{
		}

		public override bool Do()
		{
			// Without a session, OnError is raised, which also finishes the task, and no request
			// is sent.
			if (!ApiManagerBase.IsSessionReady )
			{
				ApiManagerBase.m_Log.WriteLine("ChannelListCommand skiped. No Session");
				bool f = false;
				OnError(ERROR_NOT_SESSION, ref f);

				return false;
			}


			ApiManagerBase.DownloadRouter(MakeUrl(), this);

			return true;
		}

		#endregion

		internal override string GetApiCommandCaption()
		{
			return "Channel list";
		}


		protected string MakeUrl()
		{
			string url = string.Format("{0}/server/load.php?type=itv&action=get_genres&JsHttpRequest=1-xml", ApiManager.GetStalkerAPIUrl());

			return url;
		}

		public override Dictionary<string, string> GetExtHeaders()
		{
			return ApiManager.GetExtHeaders(false);
		}

		public override void OnError(string err, ref bool repeat)
		{
			// The owning task is notified on every error, before the base handling decides about
			// repeating.
			if (m_Task != null) m_Task.ICustomByProviderTask_OnFinish();
			base.OnError(err, ref repeat);
		}

		public override bool ApplyResult(string text, out bool repeat)
		{
			base.ApplyResult(text, out repeat);

			if (ApiManagerBase.bOfflineMode)
			{
				text = GetDebugXmlText();
			} 
			else 
			{
				SaveForDebug("Categories", text);
			}
			ParseText(text);
			if (m_Task != null) m_Task.ICustomByProviderTask_OnFinish();
			return true;
		}


		protected void ParseText(string text)
		{
			// With logging on, the raw reply is saved to the logs folder under a name made unique
			// by the current UTC tick count.
			if (ApiManagerBase.m_Log.IsLogEnabled)
			{
				string s = System.IO.Path.Combine(PEMain.st.InitParameters.LogsPath.GetPath(), string.Format("ganres {0}.json", DateTime.UtcNow.Ticks));
				System.IO.File.WriteAllText(s, text);
			}

			JsonReader r = new JsonReader(text);

			string in_id = "";
			string in_caption = "";
			bool in_adult = false;
			var Categories1 = new Dictionary<string, string>();

			try
			{
				bool notEnd = true;
				while (r.Read() && notEnd)
				{
					switch (r.Token)
					{
						case JsonReader.EToken.StartArray:

							break;
						case JsonReader.EToken.EndArray:
							break;
						// An Undefined token ends the loop.
						case JsonReader.EToken.Undefined:
							notEnd = false;
							break;
						// Each object starts with cleared fields, so a value from the previous
						// genre cannot carry over into the next one.
						case JsonReader.EToken.StartObject:
							in_caption = "";
							in_id = "";
							in_adult = false;
							break;
						case JsonReader.EToken.EndObject:
							// A genre is kept only with a non-empty id and title; a repeated id
							// overwrites the earlier title.
							if (in_id!= "")
							{
								if (!string.IsNullOrEmpty(in_caption))
								{
									Categories1[in_id] = in_caption;

									// If several genres are censored, the last one read becomes
									// the adult genre.
									if (in_adult)
									{
										ApiManager._AdultID = in_id;
										ApiManager._AdultTitle = in_caption;
									}
								}
							}

						break;
						case JsonReader.EToken.NotString:
						case JsonReader.EToken.String:
							{
								switch (CfgString.ToLower(r.PropertyName))
								{
									case "id":
										{
											in_id = r.Value;
										}
										break;
									case "title":
										{
											in_caption = r.Value;
									}
									break;
									case "censored":
									{
										in_adult = r.Value == "1";
									}
										break;
								}
							}
							break;
					}
				}

			}
			catch
			{
			}

			// Parse errors are swallowed, and Categories is replaced as a whole by whatever was
			// read before the error, which may be an empty dictionary.
			ApiManager.Categories = Categories1;
		}

		#region custumupdate interface

		public void ICustomUpdateProcess_SetCustomByProviderTask(ICustomByProviderTask owner)
		{
			m_Task = owner;
		}

		public ExchangeHub.Task.ESortIndex ICustomUpdateProcess_GetSortIndex()
		{
			return ExchangeHub.Task.ESortIndex.ChannelCategories;
		}

		public Provider ICustomUpdateProcess_GetProviderForGuide()
		{
			return null;
		}

		public bool ICustomUpdateProcess_IsGuide()
		{
			return false;
		}

		/// <summary>
		/// Returning true orders this task before the channel list update.
		/// </summary>
		public bool ICustomUpdateProcess_IsBeforeChannelList()
		{
			return true;
		}

		public bool ICustomUpdateProcess_Start()
		{
			ApiManagerBase.PushAndStepRouter(this);
			return true;
		}

		public void ICustomUpdateProcess_Abort()
		{
			ApiManagerBase.AboutStackCurrentTaskRouter(this);
			if (m_Task != null) m_Task.ICustomByProviderTask_OnFinish();
		}

		public int ICustomUpdateProcess_GetProgress100()
		{
			// Progress is always reported as 0.
			return 0;
		}

		public virtual string ICustomUpdateProcess_UiGetCaption()
		{
			return GetUiCaption();
		}

		public virtual string ICustomUpdateProcess_GetUniqClassID()
		{
			return GetUiCaption();
		}

		#endregion

	}
}
