/*
 * Builds the entries of the on-screen menu panel for a requested menu mode by filling a
 * caller-supplied list of MenuPanelItem objects, each pairing a localized caption with an action
 * run when chosen. CreateMenus2 is the single dispatcher: it resets the selected index and hands
 * the list to a builder here or in the sibling context-menu, plugin, teletext and customization
 * classes. Most actions navigate by asking MainUIManager to switch the left and video panel modes
 * or to go back a level, and many items are added or dropped according to customization hide flags
 * and platform capabilities read when the menu is built. The order of Add calls is the order items
 * appear on screen.
 */
using System;
using System.Collections.Generic;

using CPC;
using BaseTypes;
using CPC.UI;
using CPC.UI.MenuPanels;
using CPC.Helpers;
using static CPC.CpcApi;
using CPC.Customization;
using CPC.Engines;

using UIC.Teletext;
using UIC.UIManager;

using BaseTypes.ChannelsTreeFormat;
using ChList;

using CPC.Actions;
using Providers;

namespace UIC.MenuPanels
{
	/// <summary>
	/// Класс для генерации элементов меню (MenuPanelItem)
	/// </summary>
	class GenMenuItems
	{
		/// <summary>
		/// Создание вариантов меню (элементов)
		/// </summary>
		public static void CreateMenus2 (EMenuMode mode,MenuPanelInitParams item,List<MenuPanelItem> list,ref int current)
		{
			// Reset to -1 so modes whose builders never pick a highlighted entry report no
			// selection; only the builders taking current by ref overwrite it.
			current = -1;

			// Any mode without a case leaves the list untouched, so the panel gets an empty menu.
			switch (mode) {
				case EMenuMode.MainMenu: //Главное меню
					CreateMainMenu (list);
					break;
				case EMenuMode.ChannelContext: //Контекстное меню (кнопка info)
					GenChannelContextMenu.CreateContextMenu (list);
					break;
				case EMenuMode.PluginsLevel1:		//Меню для плагинов
				case EMenuMode.PluginsLevel2:
				case EMenuMode.PluginsLevel3:
					// The level passed is the offset from PluginsLevel1, so PluginsLevel1 gives 0;
					// item.ObjectParam carries whatever context the previous plugin level
					// supplied.
					PluginsMenu.CreateMenu (list,mode-EMenuMode.PluginsLevel1,item.ObjectParam);
					break;
				case EMenuMode.EpgToolsMenu_List:		//EPG меню список
					CreateEpgToolsMenu_List (item,list);
					break;
				case EMenuMode.EpgToolsMenu_Grid:		//EPG меню таблица
					CreateEpgToolsMenu_Grid (item,list);
					break;
				case EMenuMode.EpgGridZoom:			//EPG ПКМ увеличить
					CreateEpgToolsMenu_Grid_Zoom (list);
					break;
				case EMenuMode.EpgGridStyle:			//EPG ПКМ стиляEPG
					CreateEpgToolsMenu_Style (list);
					break;
				case EMenuMode.ChannelListContext:			// ПКМ список каналов
					GenListContextMenu.CreateListContextMenu (item,list);
					break;
				case EMenuMode.ChannelFolderContext:		// ПКМ список каналов
					GenListContextMenu.CreateFolderContextMenu (item,list);
					break;
				case EMenuMode.HistoryContext:		// История
					CreateHistoryContext (list);
					break;
				case EMenuMode.ChannelLongPressMenu:    //ПКМ на кнопках поставщиков
					GenChannelContextMenu.CreateChannelLongPressMenu (list,item.Node);
					break;
				case EMenuMode.ChannelSubStreams:   //Потоки канала
					GenChannelContextMenu.CreateChannelStreams (list,ref current);
					break;
				case EMenuMode.ChannelSubtitles:    //Субтитры канала
					GenChannelContextMenu.CreateChannelSubtitles (list,ref current);
					break;
				case EMenuMode.EpgLanguage:   //Язык EPG
					CreateEpgLanguages (list,ref current);
					break;
				case EMenuMode.ChannelContext_Edit:		//ПКМ список каналов => изменить
					GenChannelContextMenu.CreateChannelContextEditFunctions (list);
					break;
				case EMenuMode.ChannelContext_Playback:		//ПКМ список каналов => воспроиз.
					GenChannelContextMenu.CreateChannelContextPlaybackFunctions (list);
					break;
				case EMenuMode.WinGraphCodecList:		//ПКМ список каналов => список Codecs
					GenChannelContextMenu.CreateChannelContextWinGraphCodecs (list);
					break;

				case EMenuMode.Video2:		//Видео 2 => Рендерер, VMR9, EVR
					GenChannelContextMenu.CreateVideoFunctions (list);
					break;
			
				case EMenuMode.Audio:		//Выбор аудио дорожки
					GenChannelContextMenu.CreateAudioFunctions (list);
					break;
				case EMenuMode.ChannelList_SortBy:	
					GenListContextMenu.CreateSortByMenu (item,list,ref current);
					break;
				case EMenuMode.ChannelList_GroupBy:	
					GenListContextMenu.CreateGroupByMenu (item,list,ref current);
					break;
				case EMenuMode.ChannelList_LogoStyle:	
					GenListContextMenu.CreateLogoStyleMenu (list,ref current);
					break;
				case EMenuMode.ChannelList_Numbers:	
					GenListContextMenu.Create_ChannelList_NumbersMenu (item,list);
					break;
				case EMenuMode.ChannelList_RatioForAll:		//Соотношение выбор для всех каналов
					GenChannelContextMenu.CreateRatioListAll (list,ref current);
					break;
				case EMenuMode.Ratio:				//Соотношение выбор
					GenChannelContextMenu.CreateRatioListOne (list,ref current);
					break;
				case EMenuMode.LetterBox:		//Режим растягивания картинки
					GenChannelContextMenu.CreateLetterBox (list,ref current);
					break;
				case EMenuMode.AudioStreams:		//Аудио потоки
					GenChannelContextMenu.CreateAudioStreamsList (list,ref current);
					break;
				

				case EMenuMode.OptionsRoot: 
					CreateOptionsRoot (list);
					break;
				case EMenuMode.CustomSubMenu1: 	//Кастомизированные подменю
				case EMenuMode.CustomSubMenu2:	
				case EMenuMode.CustomSubMenu3: 
					// All three custom sub-menu modes go to the customization manager, which
					// receives the mode to tell them apart.
					Manager.Current.CreateCustomMenu (list,mode);
					break;

				case EMenuMode.MultiFavoritesList: 	//Выбор куда добавить канал (в мультиизбранное меню)
					GenChannelContextMenu.CreateMultiFavoritesList (list);
				break;

				case EMenuMode.MultiFavoritesRenameList: 	//Выбор мультиизбранного списка для переименования
					GenChannelContextMenu.CreateMultiFavoritesRenameList (list);
				break;

				case EMenuMode.TeletextLanguages://Выбор языка телетекста
					TeletextMenu.CreateTeletextLanguagesMenu (list);
				break;

			}
		}

		private static void DebugFastScan ()
		{
		// Picks the first provider that is a DVB tuner provider; if none exists prov stays null.
		Provider prov = null;
		foreach (Provider p in ProvidersManager._m.GetProviders())
			{
			if (p is DvbTunerProvider)
				{
				prov = p;
				break;
				}
			}
		MenuPanelInitParams good = new MenuPanelInitParams(prov);
		// The switch to channel searching is guarded by the Provider of the init params, so
		// nothing happens when no tuner provider was found.
		if (good.Provider != null)
			{
			MainUIManager._m.IUIMainApi_SwitchMode(ELeftPanelMode.ChannelSearching,EVideoPanelMode.NoneNone,good);
			}

		}

		/// <summary>
		/// Добавление меню Главного меню
		/// </summary>
		private static void CreateMainMenu (List<MenuPanelItem> list)
		{
		//13.12.14 - кастомизация
		if (CPC.Customization.Manager.Current.GetMainMenu (list,MainUIManager._m))  //В бесплатной версии меню свое, а не из гнезда
			{
			// When the customization layer supplies its own main menu (it returns true), none of
			// the default items below are added.
			return;
			}

		list.Add (new MenuPanelItem(Loc.GetString("Channel list"),new Action(() => 
				{
				var now = MainUIManager._m.IUIMainApi_VideoPanel_GetMode();

				MenuPanelFunctions.ShowTvChannelList ();
				})
			)
			);

		// The Guide item appears only when the Guide bit is set in the combined function flags of
		// all providers.
		if ((Providers.ProvidersManager._m.GetAllAvailableFunctions () & Providers.AvailableFunctions.Guide) == 
															Providers.AvailableFunctions.Guide)
			{
			list.Add (new MenuPanelItem(CPC.Customization.Manager.Current.GetGuideMenuCaption (),new Action(() => 
			{
			// With a current channel the guide opens in the stored EPG mode; otherwise the video
			// panel mode is chosen from what is showing now.
			var ch = CPC.Engines.Main.GetCurrentChannel ();
			if (ch != null)
				{
			 	MainUIManager._m.IUIMainApi_SwitchMode(ELeftPanelMode.ChannelList_EPG,
			 			EpgGridSettings.EpgMode,null);
				}
			else
				{
				EVideoPanelMode save = MainUIManager._m.IUIMainApi_VideoPanel_GetMode ();
				// If the video panel is not already an EPG panel the plain EPG_List mode is used,
				// otherwise EPG_ListRight.
				bool onlyVideo = !VideoPanelMode.IsEpgPanel (save);

				MainUIManager._m.IUIMainApi_SwitchMode (ELeftPanelMode.ChannelList_EPG,
						onlyVideo? EVideoPanelMode.EPG_List : EVideoPanelMode.EPG_ListRight,null);
				}
			})
			)
			);
			}

		if (GlobalUI.IsProgDVBEnginePossible)
			{
			list.Add (new MenuPanelItem(Loc.GetString("Scheduler"),new Action(() => 
				{
				MainUIManager._m.IUIMainApi_SwitchMode(ELeftPanelMode.SchedulerCommandsMenu,EVideoPanelMode.Scheduler,new MenuPanelInitParams());
				})
			));
			}


		// The TV sources entry takes its caption from the customization layer and may be omitted
		// entirely by a hide flag.
		AddTvSourcesOverParentControl (list,CPC.Customization.Manager.Current.GetDefault_TvSources ());

		list.Add (new MenuPanelItem(Loc.GetString("UI Options"),new Action(() => 
				{
				string fixCode = CPC.Customization.Manager.Current.GetFixedCodeForTvSourcesAndOptions ();
				// A non-null fixed code means options are password-locked: a password dialog is
				// shown with the code as its text, and the options menu opens only from its OK
				// handler.
				if (fixCode != null)
					{
					var dp = new PopupDialogs.DialogParams ();
				 	dp.Text = fixCode;
				 	dp.OKEvent = new SimpleHandler(() => {
				 		MainUIManager._m.IUIMainApi_SwitchMode(ELeftPanelMode.Menu,EVideoPanelMode.NoChange,new MenuPanelInitParams(EMenuMode.OptionsRoot));
				 	});
					UicApi.Owner.PopupBaseUIElemetsDlg (PopupDialogs.EUIElementsDialogID.AskPassword,dp);
					// Returning here keeps the unprotected switch below from also opening the
					// options menu.
					return;
					}

				MainUIManager._m.IUIMainApi_SwitchMode(ELeftPanelMode.Menu,EVideoPanelMode.NoChange,new MenuPanelInitParams(EMenuMode.OptionsRoot));
				})
			)
			);

		if (!Manager.Current.IsHide (BaseCustom.EHideFlags.Update) )
			{
			list.Add (new MenuPanelItem(Loc.GetString("Update"),new Action(() => 
				{
				// The update is started first, then the panel switches to the status view that
				// reports its progress.
				MyFunctions.Update ();
				MainUIManager._m.IUIMainApi_SwitchMode(ELeftPanelMode.UpdatingStatus,EVideoPanelMode.NoChange,null);
				})
			));
			}

		if (!Manager.Current.IsHide (BaseCustom.EHideFlags.NewVersionNotificator) )
			{
			// Availability of a new version is checked when the menu is built, so the item
			// reflects the state at that moment, not when it is chosen.
			if (ExchangeHub.TaskManager._m.NewVersionNotificator.IsNewVersionAvailable ())
				{
				list.Add (new MenuPanelItem(Loc.GetString("Update")+" "+ CPC.Customization.Manager.OrigenalAppName,new Action(() => 
					{
					Manager.Current.OnVersionFromSiteEvent (ExchangeHub.TaskManager._m.NewVersionNotificator.GetLastVersionOnSite());
					})
				));
				}
			}

			
		// On the Windows platform a non-zero licence type offers Registration and zero offers an
		// upgrade link; other platforms offer an in-app upgrade only when the purchases manager
		// allows it.
		if (GlobalUI.CpcPlatform == ECpcPlatform.Window)
			{
			var i = Engines.ProgEngine.EngineParamsCache.GetAboutEngineInfo ();
			if (i.m_LicenceType != 0)
				{
				list.Add (new MenuPanelItem(Loc.GetString("Registration"),new Action(() => 
					{
					MainUIManager._m.IUIMainApi_SwitchMode(ELeftPanelMode.AppRegistration,EVideoPanelMode.NoneNone,null);
					})
				));                
				}
			else
				{
				list.Add (new MenuPanelItem(Loc.GetString("UpgradeToProfessional"),new Action(() => 
					{
					Owner.System_OpenUrl (StartUrls.MeldaTra_Com_Update);
					})
				));                
				}
			}
		else
			{
			if (CPC.UI.PurchasesManager.IsPossibleMenu)
				{
				list.Add (new MenuPanelItem(Loc.GetString("UpgradeToProfessional"),new Action(() => 
					{
					CPC.UI.PurchasesManager._m.DoUpgradeDialog ("");
					})
				));                
				}
			}
			
		list.Add (new MenuPanelItem(Loc.GetString("AboutMe"),new Action(() => 
				{
				MainUIManager._m.IUIMainApi_SwitchMode(ELeftPanelMode.AboutMe,EVideoPanelMode.NoChange,null);
				})
			));

		list.Add (new MenuPanelItem(Loc.GetString("Exit"),new Action(() => 
				{
				// Exit goes through a confirmation dialog instead of closing directly.
				PopupDialogs.MessageBox.CloseApplicationDialog (); 
				}) 
			)
			);
		}

		/// <summary>
		/// Adds one TV sources item with the given caption so other menus can reuse it; nothing is
		/// added when the TvSources hide flag is set. The chosen action passes up to two gates
		/// before showing sources.
		/// </summary>
		public static void AddTvSourcesOverParentControl (List<MenuPanelItem> list,string caption)
			{
			if (!Manager.Current.IsHide (BaseCustom.EHideFlags.TvSources) )
				{
				list.Add (new MenuPanelItem(caption,new Action(() => 
					{
					string fixCode = CPC.Customization.Manager.Current.GetFixedCodeForTvSourcesAndOptions ();

					// A fixed code takes priority over parental control: only the password dialog
					// is shown, and sources open from its OK handler.
					if (fixCode != null)
						{
						var dp = new PopupDialogs.DialogParams ();
					 	dp.Text = fixCode;
					 	dp.OKEvent = new SimpleHandler(() => {
					 		CPC.Customization.Manager.Current.OnShowTvSources ();
					 	});
						UicApi.Owner.PopupBaseUIElemetsDlg (PopupDialogs.EUIElementsDialogID.AskPassword,dp);
						}

					else
					if (!Manager.Current.IsHide (BaseCustom.EHideFlags.NotAskParentControlPswForTvSources) && 
											ChListOptions.g_ParentControl.IsParentControlRequested ())
						{
						var dp1 = new PopupDialogs.DialogParams ();
						dp1.OKEvent = new SimpleHandler(() => {
							CPC.Customization.Manager.Current.OnShowTvSources ();
						});
						UicApi.Owner.PopupBaseUIElemetsDlg (PopupDialogs.EUIElementsDialogID.ParentControl,dp1);
						}
					else
						{
						// With no gate, sources open at once, with a waiting cursor shown for the
						// duration of the call.
						UicApi.Owner.GetOSDepended ().SetWaitingMouseCursor (true);
	                    CPC.Customization.Manager.Current.OnShowTvSources ();
						UicApi.Owner.GetOSDepended ().SetWaitingMouseCursor (false);
						}

					})
				)
				);
				}
			}


				
		/// <summary>
		/// Создание EPG меню (список)
		/// </summary>
		private static void CreateEpgToolsMenu_List (MenuPanelInitParams item,List<MenuPanelItem> list)
		{
		// Params may be null or carry no channel; that only decides whether favorites items are
		// added.
		SetChannelParams param = item._SetChannelParams;

		// Back to channel is offered only while playback is active.
		if (PlaybackPanelManager._m.IsPlayback)
			{
			list.Add (new MenuPanelItem(Loc.GetString("Back to channel"),new Action(()=>
				{
				LastChannel.BackToChannelClick ();
				})
			));
			}

		//Планировщик
		if (GlobalUI.IsProgDVBEnginePossible)
			{
			list.Add (new MenuPanelItem(Loc.GetString("Scheduler"),new Action(() => 
				{
				MainUIManager._m.IUIMainApi_SwitchMode(ELeftPanelMode.SchedulerCommandsMenu,EVideoPanelMode.Scheduler,new MenuPanelInitParams());
				})
			)
			);
			}

		// Favorites entries need a concrete channel to act on.
		if (param != null && param.Channel != null)
			{
			//Избранное
			GenChannelContextMenu.AddFavoritesMenu (list);
			}

		//Сейчас-----
		AddEpgNow (list);

		//Стили таблиц-----
		AddEpgStyleSelector (list);


		//Языки EPG---
		GenListContextMenu.AddEpgLanguagesIfNeed (list);


		//Поиск---
		if (InputTypeManager.bRcPressent)
			{
			list.Add (new MenuPanelItem(Loc.GetString("EPG_Search"),new Action (()=>
				{
				MainUIManager._m.IUIMainApi_SendVideoPanelCommand (EVideoPanelsCommands.SearchMode);

				GenChannelContextMenu.TvRadioBack ();
				})
			));
			}

		//Изменение размера меню
		CreateResizeMenuItem (list,false);


		//Назад в главное
		list.Add (new MenuPanelItem(Loc.GetString("Main menu"),new Action(()=>
			{
			MainUIManager._m.IUIMainApi_SwitchMode(ELeftPanelMode.Menu,EVideoPanelMode.NoChange,new MenuPanelInitParams(EMenuMode.MainMenu));
			})
		));
		}

		/// <summary>
		/// Создание EPG меню (гнездо)
		/// </summary>
		private static void CreateEpgToolsMenu_Grid (MenuPanelInitParams item,List<MenuPanelItem> list)
		{
		SetChannelParams param = item._SetChannelParams;


		// Unlike the list variant, the grid menu adds Scheduler without checking the engine flag.
		if (PlaybackPanelManager._m.IsPlayback)
			{
			list.Add (new MenuPanelItem(Loc.GetString("Back to channel"),new Action(()=>
				{
				LastChannel.BackToChannelClick ();
				})
			));
			}

		//Планировщик
		list.Add (new MenuPanelItem(Loc.GetString("Scheduler"),new Action(() => 
				{
				MainUIManager._m.IUIMainApi_SwitchMode(ELeftPanelMode.SchedulerCommandsMenu,EVideoPanelMode.Scheduler,new MenuPanelInitParams());
				})
			)
		);

		//Масштаб
		list.Add (new MenuPanelItem(Loc.GetString("Zoom"),new Action(()=>
			{
			MainUIManager._m.IUIMainApi_SwitchMode(ELeftPanelMode.Menu,EVideoPanelMode.NoChange,new MenuPanelInitParams(EMenuMode.EpgGridZoom));
			})
		));

		//Стили таблиц-----
		AddEpgStyleSelector (list);

		//Описание---
		if (EpgGridSettings.EpgMode == EVideoPanelMode.EPG_GridTV)
			{
			MenuPanelItem mpi = new MenuPanelItem(Loc.GetString("GridDescription"),new Action(()=>
				{
				// Inverts the stored setting, asks the video panel to redraw the description, then
				// steps back one menu level.
				bool show = EpgGridSettings.ShowDescription;
				show = !show;
				EpgGridSettings.ShowDescription = show;

				MainUIManager._m.IUIMainApi_SendVideoPanelCommand(EVideoPanelsCommands.Epg_UpdateDescription);

				MainUIManager._m.IUIMainApi_Back(EBackType.NotExit,EMenuPanelDialogButton.Unknow,false);
				})
			);
			mpi.IsCheckable = true;
			// Checked mirrors the setting at build time; the toggle closes the menu, so a reopened
			// menu rebuilds it.
			mpi.Checked = EpgGridSettings.ShowDescription;
			list.Add (mpi);
			}

		//Языки EPG---
		GenListContextMenu.AddEpgLanguagesIfNeed (list);

		//Сейчас-----
		AddEpgNow (list);


		//Назад в главное
		list.Add (new MenuPanelItem(Loc.GetString("Main menu"),new Action(()=>
			{
			MainUIManager._m.IUIMainApi_SwitchMode(ELeftPanelMode.Menu,EVideoPanelMode.NoChange,new MenuPanelInitParams(EMenuMode.MainMenu));
			})
		));
		}

		/// <summary>
		/// Возвр. пункт для сейчас....
		/// </summary>
		private static void AddEpgNow (List<MenuPanelItem> list)
			{
			// Moves the EPG view to the current time, then leaves the menu one level back.
			list.Add (new MenuPanelItem(Loc.GetString("EPG_Now"),new Action(() => 
				{
				MainUIManager._m.IUIMainApi_SendVideoPanelCommand(EVideoPanelsCommands.Now);
				MainUIManager._m.IUIMainApi_Back(EBackType.NotExit,EMenuPanelDialogButton.Unknow,false);
				})
			));
			}

		/// <summary>
		/// Вырит стили для моды гридов
		/// </summary>
		private static void AddEpgStyleSelector (List<MenuPanelItem> list)
			{
			// No style entry when grid modes are not possible or the timeline is hidden by
			// customization.
			if (!CPC.UI.EpgGridSettings.IsGridModePossible)
				{
				return;
				}

			if (Manager.Current.IsHide (BaseCustom.EHideFlags.Timeline))	//Скрыто расписание
				{
				return;
				}

			list.Add (new MenuPanelItem(Loc.GetString("StyleOfChannelsWithLogoShort"),new Action(()=>
				{
				MainUIManager._m.IUIMainApi_SwitchMode(ELeftPanelMode.Menu,EVideoPanelMode.NoChange,
						new MenuPanelInitParams(EMenuMode.EpgGridStyle));
				})
			));
			}
		/// <summary>
		/// Shared by the style items: leaves the style menu first, then stores the new guide mode
		/// before reopening the EPG panel so the reopened panel is built in that mode.
		/// </summary>
		private static void CreateEpgToolsMenu_StyleProc (EpgGridSettings.EGuideMode mode)
			{
			MainUIManager._m.IUIMainApi_Back(EBackType.NotExit,EMenuPanelDialogButton.Unknow,false);


			EpgGridSettings.GridMode = mode;

			MainUIManager._m.IUIMainApi_SwitchMode(ELeftPanelMode.ChannelList_EPG,
					EpgGridSettings.EpgMode, new MenuPanelInitParams());
			}
		
		/// <summary>
		/// Lists Grid, optionally Grid+TV, and List; the mark below indexes the list from 0, so it
		/// assumes the list was empty on entry.
		/// </summary>
		private static void CreateEpgToolsMenu_Style (List<MenuPanelItem> list)
			{
			bool isHideTvStyle = Manager.Current.IsHide (BaseCustom.EHideFlags.TimelineTV);


			list.Add (new MenuPanelItem(Loc.GetString("Epg_Grid"),new Action (()=>
				{
				CreateEpgToolsMenu_StyleProc (CPC.UI.EpgGridSettings.EGuideMode.Grid);
				})) );
			if (!isHideTvStyle)
				{
				list.Add (new MenuPanelItem(Loc.GetString("Epg_Grid")+"+TV",new Action (()=>
					{
					CreateEpgToolsMenu_StyleProc (CPC.UI.EpgGridSettings.EGuideMode.GridTV)
					;
					}))
				);
				}
			list.Add (new MenuPanelItem(Loc.GetString("Epg_List"),new Action (()=>
				{
				CreateEpgToolsMenu_StyleProc (CPC.UI.EpgGridSettings.EGuideMode.List);
				}))
			);


			switch (EpgGridSettings.GridMode)
				{
				case EpgGridSettings.EGuideMode.Grid: 
					list[0].Checked = true;
					list[0].IsCheckable = true;
					break;
				case EpgGridSettings.EGuideMode.GridTV: 
					list[1].Checked = true;
					list[1].IsCheckable = true; 
					break;
				case EpgGridSettings.EGuideMode.List: 
					// With the TV style hidden there are only two items, so List sits at index 1;
					// otherwise it is third at index 2.
					list[isHideTvStyle ? 1 : 2].Checked = true;  
					list[isHideTvStyle ? 1 : 2].IsCheckable = true; 
					break;
				default: break;
				}
			}

		/// <summary>
		/// ЕПГ Меню таблица
		/// Меню увеличить
		/// </summary>
		public static void OnCreateEpgToolsMenu_Grid_Zoom (int index,object param)
			{
			// param is the loop index boxed at build time, mapped back to a zoom value; for
			// example index 1 selects the second entry of Grid_Zooms.
			EpgGridSettings.GridZoom = EpgGridSettings.Grid_Zooms [(int)param];

			MainUIManager._m.IUIMainApi_SendVideoPanelCommand(EVideoPanelsCommands.Epg_UpdateZoom);

			// Back is requested twice to unwind two menu levels, since the zoom list is opened
			// from the grid tools menu.
			MainUIManager._m.IUIMainApi_Back(EBackType.NotExit,EMenuPanelDialogButton.Unknow,false);
			MainUIManager._m.IUIMainApi_Back(EBackType.NotExit,EMenuPanelDialogButton.Unknow,false);
			}

		private static void CreateEpgToolsMenu_Grid_Zoom (List<MenuPanelItem> list)
			{
			// One item per zoom value, captioned as a percentage; if Grid_Zooms held 50, 100 and
			// 150 with GridZoom at 100, the items would read 50%, 100% and 150% and only the
			// second would be checkable and checked.
			for (int i = 0;i < EpgGridSettings.Grid_Zooms.Length;i++)
				{
				MenuPanelItem  mpi = new MenuPanelItem(
						EpgGridSettings.Grid_Zooms [i].ToString()+"%",
						OnCreateEpgToolsMenu_Grid_Zoom
						,i);
				// Only the item matching the current zoom is made checkable, and it is also the
				// checked one.
				mpi.IsCheckable = mpi.Checked = EpgGridSettings.Grid_Zooms [i] == EpgGridSettings.GridZoom;
				list.Add (mpi);
				}
			}

		/// <summary>
		/// История
		/// </summary>
		private static void CreateHistoryContext (List<MenuPanelItem> list)
		{
		list.Add (

			new MenuPanelItem (
									Loc.GetString("Button_Clear"),
									new Action (()=>
										{
										// Clears the channel history, then goes up to the next
										// menu level.
										ProgDvbCommon.ChannelsHistory._m.Clear ();
										MainUIManager._m.IUIMainApi_Back(EBackType.UpToNextMenuLevel,EMenuPanelDialogButton.Unknow,false);
										})
							   )
		);
		}

		/// <summary>
		/// Язык EPG
		/// </summary>
		private static void CreateEpgLanguages (List<MenuPanelItem> list,ref int current)
			{
			// Languages are collected from EPG data for all channels, sorted by the storage.
			List<Channel> lst = ChannelList._m.GetSubChannelListProc (ESubListType.AllChannels,null,null);
			List<LanguageID> lstIDs = EPG.EpgInstance.MainStorage.GetLanguageSortedList (lst);

			if (lstIDs.Count > 0)
				{
				int i = 0;
				foreach (var langId in lstIDs)
					{
					LanguageID def = EPG.EpgInstance.MainStorage.MainBaseDefaultLanguage;
					// current becomes the position of the default language among the listed ones;
					// with three languages and the default second it is 1, and it stays -1 from
					// the dispatcher if none matches.
					if (langId.Compare (EPG.EpgInstance.MainStorage.MainBaseDefaultLanguage))
						{current = i;}

					list.Add (
						new MenuPanelItem(langId.GetName(i),
						new MenuPanelItem.EventHandler ((idx,param) => 
						{
						// The chosen LanguageID comes back as the item's parameter; it becomes the
						// default, the video panel reloads EPG, and the left panel is switched
						// again to refresh.
						EPG.EpgInstance.MainStorage.MainBaseDefaultLanguage = (LanguageID)param;
						MainUIManager._m.IUIMainApi_SendVideoPanelCommand (EVideoPanelsCommands.UpdateEpgAfterSetLanguage);
						
						//Обновим
						MainUIManager._m.IUIMainApi_SwitchMode (
								MenuPanelFunctions.GetChannelListModeOrNone (),EVideoPanelMode.NoChange,null);
						}),langId)
						);
				i++;
				}
				}
			}

		/// <summary>
		/// Меню настроек (гнездо)
		/// </summary>
		private static void CreateOptionsRoot (List<MenuPanelItem> list)
		{
		// When the customization layer builds its own options menu (returns true), nothing below
		// is added.
		if (Manager.Current.GetOptionsRoot (list,MainUIManager._m))  //В бесплатной версии меню свое, а не из гнезда
			{
			return;
			}

		// The MeldaTraEngine hide flag removes the whole block of interface, controls, channel
		// list, playback, timeshift, record, video, audio and purchase entries; later entries have
		// their own flags.
		if (!Manager.Current.IsHide (BaseCustom.EHideFlags.MeldaTraEngine))
			{
			list.Add (new MenuPanelItem(Loc.GetString("Options_UserInterface"),new Action(() => 
					{
					MainUIManager._m.IUIMainApi_SwitchMode(ELeftPanelMode.Options_UI,EVideoPanelMode.NoneExt,new MenuPanelInitParams());
					})
				)
				);

			list.Add (new MenuPanelItem(Loc.GetString("Options_Controls"),new Action(() => 
						{
                        MainUIManager._m.IUIMainApi_SwitchMode(ELeftPanelMode.Options_Controls,EVideoPanelMode.NoneExt,new MenuPanelInitParams());
                        })
	                    )
	            );
	        list.Add (new MenuPanelItem(Loc.GetString("Channel list"),new Action(() => 
						{
						MainUIManager._m.IUIMainApi_SwitchMode(ELeftPanelMode.Options_ChannelList,EVideoPanelMode.NoneExt,new MenuPanelInitParams());
						})
					)
					);
		
			if (GlobalUI.IsProgDVBEnginePossible)
				{
				// Both branches use the same caption; the codec mode decides whether the codec or
				// player options page opens.
				if (GlobalUI.IsWinCodecsMode)
					{
					list.Add (new MenuPanelItem(Loc.GetString("Options_Playback"),new Action(() => 
							{
							MainUIManager._m.IUIMainApi_SwitchMode(ELeftPanelMode.Options_Codecs,EVideoPanelMode.NoneExt,new MenuPanelInitParams());
							})
						)
						);
					}
				else
					{
					list.Add (new MenuPanelItem(Loc.GetString("Options_Playback"),new Action(() => 
							{
							MainUIManager._m.IUIMainApi_SwitchMode(ELeftPanelMode.Options_Player,EVideoPanelMode.NoneExt,new MenuPanelInitParams());
							})
						)
						);
					}

				list.Add (new MenuPanelItem(Loc.GetString("Timeshift"),new Action(() => 
						{
						MainUIManager._m.IUIMainApi_SwitchMode(ELeftPanelMode.Options_Timeshift,EVideoPanelMode.NoneExt,new MenuPanelInitParams());
						})
					)
					);

				// Record options are left out when the application may only access its own data
				// folder.
				if (!GlobalUI.bAccessOnlyToAppDataFolder)
					{
		            list.Add (new MenuPanelItem(Loc.GetString("Options_Record"),new Action(() => 
						{
						MainUIManager._m.IUIMainApi_SwitchMode(ELeftPanelMode.Options_Record,EVideoPanelMode.NoneExt,new MenuPanelInitParams());
						})
						)
						);
					}
				}
		    list.Add (new MenuPanelItem(Loc.GetString("Options_Video"),new Action(() => 
					{
					MainUIManager._m.IUIMainApi_SwitchMode(ELeftPanelMode.Options_Video,EVideoPanelMode.NoneExt,new MenuPanelInitParams());
					})
					)
				); 

		    
            // Audio options are shown only when FFMpeg is possible.
            if (GlobalUI.IsFFMpegPossible)	//А то на планшетах аудио не отображается (20.09.13)
            	{
			list.Add (new MenuPanelItem(Loc.GetString("Options_Audio"),new Action(() => 
					{
                    MainUIManager._m.IUIMainApi_SwitchMode(ELeftPanelMode.Options_Audio,EVideoPanelMode.NoneExt,new MenuPanelInitParams());
                    })
				)
				);
				}

			UicApi.Owner.AddPurchaseItemIfNeed (list);
			}
		if (!Manager.Current.IsHide (BaseCustom.EHideFlags.ParentControlOptions) )
			{
			list.Add (new MenuPanelItem(Loc.GetString("Parent control"),new Action(() => 
					{
					MainUIManager._m.IUIMainApi_SwitchMode(ELeftPanelMode.ParentControlOptions,EVideoPanelMode.NoChange,new MenuPanelInitParams());
					})
				)
				);
			}

		// Export and import is dropped either by the global fixed-logs setting or by its hide
		// flag.
		if (!CPC.Customization.GlobalUI.bFixedLogsAndNoExportImport &&
			!Manager.Current.IsHide (BaseCustom.EHideFlags.ImportExport))
			{
			list.Add (new MenuPanelItem(Loc.GetString("Export and Import"),new Action(() => 
					{
					MainUIManager._m.IUIMainApi_SwitchMode(ELeftPanelMode.ExportImport,EVideoPanelMode.NoChange,new MenuPanelInitParams());
					})
				)
				);
			}


		if (!Manager.Current.IsHide (BaseCustom.EHideFlags.DebugOptions) )
			{
	        list.Add (new MenuPanelItem(Loc.GetString("Options_Debbuging"),new Action(() => 
					{
					MainUIManager._m.IUIMainApi_SwitchMode(ELeftPanelMode.Options_Debug,EVideoPanelMode.NoneExt,new MenuPanelInitParams());
					})
				)
				);
			}
		}
		/// <summary>
		/// Добавляет пункт Изменить размер
		/// </summary>
		public static void CreateResizeMenuItem (List<MenuPanelItem> list,bool force)
			{
			// The resize entry is added only when not hidden, when the layout allows resizing and
			// when a remote control input is present; any failed check returns without adding.
			if (Manager.Current.IsHide (BaseCustom.EHideFlags.ResizeMenu) )
				{
				return;
				}

			if (!PanelsLayoutManager.IsResizePossible ())
				{
				return;
				}

			if (!InputTypeManager.bRcPressent)
				{
				return;
				}

			MenuPanelItem mpi = new MenuPanelItem (
											Loc.GetString("Menu Resize"),
											new Action (()=>
												{
												// The item only sends a resize command to the menu
												// panel; the resizing is handled by the panel.
												MainUIManager._m.IUIMainApi_SendMenuPanelCommand (EMenuPanelCommands.Resize);
												})
										   );
			list.Add (mpi);
			}
	}
}
