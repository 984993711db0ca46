/*
 * Serves the Stalker video catalog to a VOD owner. Genres are fetched once and cached in m_Genres,
 * and genre, sub-genre and film-page requests are pushed onto the router as commands whose results
 * come back through GenreReceiver and FilmsReceiver. For paged films it keeps _LastFilmList as a
 * full-length list, with placeholders for titles not yet loaded, and fills later pages into it in
 * place. _LastGenre and _LastSortType tell a new listing apart from another page of the current
 * one, and lock(this) guards the list between the receivers and RequesUpdateOfFilm.
 */
using System.Collections.Generic;
using BaseTypes;
using Providers.OTTBase;
using Providers.Stalker.API;
using VOD;

namespace Providers.Stalker
{
	internal class StalkerVodSource : VodSourceBase
	{
		//reqived
		private StalkerProviderType _ProviderType;
		private DeviceIDWT _DeviceID;
		//calc
		private VodRequestFilmsCommand _VodRequestFilmsCommand = null;
		//data
		private List<VodGenre> m_Genres = new List<VodGenre>();
		/// <summary>
		/// Holds the whole current folder or listing, indexed by position.
		/// </summary>
		private List<VodBaseItem> _LastFilmList = new List<VodBaseItem>();
		private VodGenre _LastGenre = VodGenre.Empty();
		private VodSortType _LastSortType = new VodSortType(VodSortType.Types.ByDateInProviderBase);

		//settings
		protected bool _IsSerial = false;

		internal StalkerVodSource(StalkerProviderType pt, DeviceIDWT deviceID)
			: base(pt.GetApiManager())
		{
			#region init
			//init
			_DeviceID = deviceID;
			_ProviderType = pt;

			#endregion
		}


		public override string IVodSource_GetCaption()
		{
			return ApiManagerBase.GetProviderType().GetCaption() + " VOD";
		}

		public override void IVodSource_StopCurrentDownloadProcess()
		{
			if (_VodRequestFilmsCommand != null) _VodRequestFilmsCommand.Stop();
		}


		public override bool IVodSource_RequestInitData(IVodSourceOwner owner, VodRequestParams req)
		{
			Owner = owner;

			// Cached genres are answered at once with a null error instead of a new request.
			if (m_Genres.Count > 0)
			{
				Owner.IVodSourceOwner_InitDataReceived(null);
			}
			else
			{
				var c = new VodRequestGenresCommand(ApiManagerBase, GenreReceiver, _IsSerial, null);
				ApiManagerBase.PushAndStepRouter(c);
			}
			return true;
		}

		private void GenreReceiver(List<VodGenre> genres, string err, VodGenre rootGenre)
		{

			// A null rootGenre marks the initial genre load; otherwise the sub-genres of rootGenre
			// are shown as folders through FilmsReceiver with index -1.
			if (rootGenre == null)
			{
				m_Genres = genres;
					if (m_Genres == null) m_Genres = new List<VodGenre>();
				Owner.IVodSourceOwner_InitDataReceived(err);

			}
			else
			{
				var fl = new List<VodBaseItem>();
				if (genres != null)
				{
					foreach (var g in genres)
					{
						fl.Add(new VodGenreFolder(g));
					}
				}
							
				FilmsReceiver(rootGenre,fl, err, -1);
			}
		}

		private void FilmsReceiver(VodGenre g, List<VodBaseItem> films, string err, int currentIndex)
		{
			bool deltaUpdate = false;

			if (films == null) return;
			// A single folder item goes to the owner as an empty sub-genre result and does not
			// replace the list.
			if (films.Count == 1 && films[0] is  VodGenreFolder)
			{
				Owner.IVodSourceOwner_FilesReceivedAfterEmptySubGenres();
			} else
				lock (this)
				{
					// Folder lists, and any list delivered without a films command, replace
					// _LastFilmList as they are.
					if (_VodRequestFilmsCommand == null || films.Count > 0 && !(films[0] is VodFilm))
					{
						_LastFilmList = films;
					}
					else
					{
						int start = currentIndex;
						int end = start + films.Count-1;

						// A different genre, sort type or total count starts a new listing;
						// otherwise the page is merged into the existing list.
						if (!_LastGenre.IsSame(g) || _VodRequestFilmsCommand.m_TotalFilms != _LastFilmList.Count || _LastSortType.Type != _VodRequestFilmsCommand._SortType.Type)
						{
							var deviceID = _DeviceID;
                            _LastGenre = g;
							_LastSortType = _VodRequestFilmsCommand._SortType;

							_LastFilmList = new List<VodBaseItem>();
							// Example: 100 films in total and a page of 20 at index 40 fill slots
							// 40 to 59 with real films marked Ready. The other 80 slots are
							// placeholders marked Waiting, each with ID 1000000 plus its index.
							for (int i = 0; i < _VodRequestFilmsCommand.m_TotalFilms; i++)
							{

								if (i >= start && i <= end)
								{
									VodBaseItem film = films[i - start];
									film.ShortDescriptionDataState = VodBaseItem.EDataState.Ready;
									film.SmallLogoDataState = VodBaseItem.EDataState.None;
									film.Index = i;
									_LastFilmList.Add(film);
								}
								else
								{
									var film = new VodFilm(deviceID);

									film.ShortDescriptionDataState = VodBaseItem.EDataState.Waiting;

									film._FilmInfo._Caption = "";
									film.ID = new OttID(EOttIdType.Vod, (uint) (1000000+i));
									film.Index = i;
									_LastFilmList.Add(film);
								}
							}
						}
						else
						{
							deltaUpdate = true;
							for (int i = 0; i < films.Count; i++)
							{
								// Page items land at their absolute position start + i, and the
								// existing objects are updated in place rather than replaced.
								VodBaseItem srcFilm = _LastFilmList[start + i];
								var src = srcFilm as VodFilm;
								if (src != null)
								{
									var fi = films[i] as VodFilm;

									var oldState = src.ShortDescriptionDataState;

									src.ShortDescriptionDataState = VodBaseItem.EDataState.Ready;
									src.SmallLogoDataState = VodBaseItem.EDataState.None;
									src.ID = fi.ID;
									src._SmallCoverUrl = fi._SmallCoverUrl;
									src._FilmInfo = fi._FilmInfo;

									// Only a placeholder that was waiting raises
									// ShortDescriptionLoaded, with true passed for the last item
									// of the page.
									if (oldState == VodBaseItem.EDataState.Waiting)
									{
                                        if (src.ShortDescriptionLoaded != null) src.ShortDescriptionLoaded(i + 1 == films.Count);
									}
								}
								else
								{
									// A slot holding something other than a film keeps its item,
									// and the page list takes that item too.
									films[i] = srcFilm;
								}
							}
						}
					}

					Owner.IVodSourceOwner_FilesReceived(g, _LastFilmList, err, false, deltaUpdate);
				}
		}

		private void FilmDetailsReceiver(VodFilm film, string err)
		{
			film.ShortDescriptionDataState = VodBaseItem.EDataState.Waiting;
			Owner.IVodSourceOwner_FileDetailsReceived(film, err);
		}

		/// <summary>
		/// Marks the item and the items after it, up to one page in total, as Waiting and returns
		/// true. It returns false for a non-film, for an item not in the current list, or for one
		/// whose state is not None.
		/// </summary>
		public override bool IVodSource_RequesUpdateOfFilm(VodRequestParams req, VodBaseItem item)
		{
			var film = item as VodFilm;
			
			if (film == null) return false;

			lock (this)
			{
				int index = _LastFilmList.IndexOf(item);
				if (index < 0) return false;

				if (item.ShortDescriptionDataState != VodBaseItem.EDataState.None) return false;

				// Example: an item at 45, with 20 films per page and 50 items in the list, marks
				// 45 to 49.
				int end = System.Math.Min(index + _VodRequestFilmsCommand.m_FilmsOnPage, _LastFilmList.Count);

				for (int i = index; i < end; i++)
				{
					if (_LastFilmList[i].ShortDescriptionDataState == VodBaseItem.EDataState.None) _LastFilmList[i].ShortDescriptionDataState = VodBaseItem.EDataState.Waiting;
				}

				return true;
			}
		}


		public override bool IVodSource_ReuqestFilms(VodRequestParams req)
		{
			ApiCommand step = null;

			// Any running films command is stopped before the new request is chosen.
			if (_VodRequestFilmsCommand != null) _VodRequestFilmsCommand.Stop();


			VodGenre g = req.CurrentGenrePath;

			// The "all" genre is answered synchronously with the cached genres as folders;
			// clearing the command makes FilmsReceiver take them as a whole list.
			if (g.IsAll)
			{
				var it = new List<VodBaseItem>();

				foreach (var genre in m_Genres)
				{
					var item = new VodGenreFolder(genre);
					it.Add(item);
				}

				_VodRequestFilmsCommand = null;
				FilmsReceiver(g, it, "", 0);

			}
			else
			{
				// A genre with an alias at the first path level asks for its sub-genres; deeper
				// paths and genres without an alias fetch films.
				if (!string.IsNullOrEmpty(g.Alias) && req.Path2.Count == 1)
				{
					step = new VodRequestGenresCommand(ApiManagerBase, GenreReceiver, _IsSerial, g);
				}
				else
				{
					string subID = "";
					// The second path item narrows the films to a sub-genre unless it is the "all"
					// item.
					if (req.Path2.Count == 2)
					{
						if (!req.Path2[1].IRequestPathItem_IsAll())
						{
							subID = req.Path2[1].IRequestPathItem_GetID();
						}
					}

					_VodRequestFilmsCommand = new VodRequestFilmsCommand(ApiManagerBase, FilmsReceiver, g, req.SortType, _IsSerial, subID, 0);
					step = _VodRequestFilmsCommand;
				}

			}

			if (step != null) ApiManagerBase.PushAndStepRouter(step);

			return true;
		}

		/// <summary>
		/// Always returns true without starting a request.
		/// </summary>
		public override bool IVodSource_RequestDetails(VodBaseItem film)
		{
			var fi = film as VodFilm;
			if (fi != null && fi.SeasonState == VodBaseItem.EDataState.Waiting)
			{
				return true;
			}

            return true;
        }


		public override bool IVodSource_UpdateSerials(VodFilm film)
		{
			var c = new UpdateSerialCommand(ApiManagerBase, film);
			ApiManagerBase.PushAndStepRouter(c);

			return true;
		}

		/// <summary>
		/// These are the four sort orders offered; _LastSortType starts as the last of them.
		/// </summary>
		public override List<VodSortType> IVodSource_GetSortTypes()
		{
			var list = new List<VodSortType>();

			list.Add(new VodSortType(VodSortType.Types.ByCaption));
			list.Add(new VodSortType(VodSortType.Types.ByIMDb));
			list.Add(new VodSortType(VodSortType.Types.ByYear2));
			list.Add(new VodSortType(VodSortType.Types.ByDateInProviderBase));

			return list;
		}

		public override List<VodGenre> IVodSource_GetGenres()
		{
			return m_Genres;
		}




		public override bool IVodSource_IsPossibleOpenByFilmID()
		{
			return true;
		}

		/// <summary>
		/// The portal plays a title by its command (create_link) and finds its files by the film's
		/// ID; an episode file carries the command of its season and its number ("cmd|episode"),
		/// which the link request sends as cmd and series.
		/// </summary>
		internal override Channel MakeChannel(VodFilm film, VodFilmFile file)
		{
			Channel ch = base.MakeChannel(film, file);
			// A file's ID is used when a file is given, otherwise the film Url, or "" when that is
			// null.
			string cmd = file != null ? file.ID.AsString() : film.Url ?? "";
			ch.m_Url = StalkerApiManager.TMP_LINK_MARKER + cmd;
			// The channel ID takes the film's ID as a string and keeps the device ID the base
			// channel had.
			ch.m_ID = new ChannelID(new OttID(EOttIdType.Ch_id, film.ID.AsString()), ch.m_ID.m_DevID);
			return ch;
		}
	}
}
