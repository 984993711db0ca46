/*
 * Builds the channel-related menus of the menu panel: the main context menu, its edit and playback
 * submenus, and the audio, video, favorites, ratio, letterbox, stream and subtitle lists. Each
 * builder appends MenuPanelItem entries to a list the caller owns. Most items carry a delegate
 * that either acts at once or switches the main UI to another menu mode, so one menu leads to the
 * next. The builders read the playing channel and graph from Main and the selected list node from
 * UIChList.State when the menu is built, and some delegates read them again when clicked. List
 * builders that take a ref current set it to the position of the entry that matches the present
 * setting.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Text;
using CPC.UI;
using CPC.Customization;
using ChList;
using ChList.Helpers;
using _hints = CPC.Helpers.MyFunctions;
using BaseTypes;
using Providers;
using BaseEngine;
using UIC.PopupDialogs;
using CPC.Engines;
using CPC.UI.MenuPanels;
using CPC.Helpers;
using EPG;
using EPG.Data;
using CPC.Actions;
using CPC.Engines.ProgEngine;
using UIC.UIManager;
using CPC;
using UIChList = CPC.UI.UIChList;
using GraphPlaybackInfo = BaseEngineCP.GraphPlaybackInfo;



namespace UIC.MenuPanels
{
	/// <summary>
	/// Holds only static members. The builders append to the list they are given and never clear
	/// it, so positions such as current are counted across the whole list.
	/// </summary>
	public class GenChannelContextMenu
	{
		/// <summary>
		/// Fills the top-level context menu for the playing channel. A customization can take over
		/// the whole menu. Otherwise items are added in a fixed order: guide (when set to come
		/// first), streams, video, audio, subtitles, teletext, timeshift and record, delete or
		/// edit, playback, search, guide (when set to come later), and main menu.
		/// </summary>
		public static void CreateContextMenu(List<MenuPanelItem> list)
		{
			var mainapi = UIC.UIManager.MainUIManager._m;
			// Starts at -1; the timeshift and search steps set it to 1 once a divider has been
			// considered, so only the first of them can get IsDiv.
			int div_index = -1;

			var ch = Main.GetCurrentChannel();
			// When the customization returns true it has filled the list itself, and no built-in
			// item is added.
			if (Manager.Current.GetChannelContextMenu(list, ch, mainapi))
				return;

			// When this option is true the guide entry goes at the top; otherwise it is added
			// after the search entry further down.
			bool isGuideToDown = Manager.Current.GetDefault_BoolValue(BaseCustom.EBool.GuideIfFirstInContextMenu);

			if (ch != null && isGuideToDown)
				AddGuideIfNeed(UIC.UIManager.MainUIManager._m,ch, list);

			if (MultiLink.IsMultiLink2)
				list.Add(new MenuPanelItem(Loc.GetString("Streams"), delegate
				{
					mainapi.IUIMainApi_SwitchMode(ELeftPanelMode.Menu, EVideoPanelMode.NoChange, new MenuPanelInitParams(EMenuMode.ChannelSubStreams));
				}));


			AddVideoIfNeed(list, mainapi, ch, ref div_index);
			AddAudioIfNeed(list, mainapi, ch, ref div_index);

			// The subtitles entry appears only when the engine supports subtitles and the graph
			// reports at least one track; the current index is not used here.
			if (Main.Engine_IsSubtitlesPossible())
			{
				int currentIndex;
				var subtitles = Main.CurrentGraph_GetSubtitles(out currentIndex);
				if (subtitles.Count > 0)
				{

					list.Add(new MenuPanelItem(Loc.GetString("Subtitles"), delegate
					{
						mainapi.IUIMainApi_SwitchMode(ELeftPanelMode.Menu, EVideoPanelMode.NoChange, new MenuPanelInitParams(EMenuMode.ChannelSubtitles));
					}));
				}
			}

			MediaProperties media;
			// Teletext is detected differently per engine mode: in Evlano mode from the channel's
			// teletext PID, where only values above 1 count, and in other modes from the current
			// graph's media info.
			if (Manager.EngineCustomMode == BaseEngineCP.ECustomMode.Evlano)
			{
				if (ch != null && ch.GetTeletextPid() > 1)
				{
					list.Add(new MenuPanelItem(Loc.GetString("Teletext"), delegate
					{
						ActionsManager._m.Execute(EAction.Teletext);
					}));
				}		
			}
			else
			{
				media = Main.CurrentGraph_GetMediaInfo();
				if (media != null)
				{
					if (media.m_IsTeletextPresent)
					{
						list.Add(new MenuPanelItem(Loc.GetString("Teletext"), delegate
						{
							ActionsManager._m.Execute(EAction.Teletext);
						}));
					}					
				}
			}

			// Timeshift and recording entries need a playing channel.
			if (ch != null)
			{
				AddTimeShiftIfNeed(list, mainapi, ref div_index,false);
				AddStartStopRecord(mainapi, 	list);
			}

			// When Edit is hidden, only a Delete entry can appear, and only while a file is
			// playing and the selected node is a channel or a file. Otherwise a single Edit entry
			// opens the edit submenu.
			if (Manager.Current.IsHide(BaseCustom.EHideFlags.Edit))
			{
				var status = Main.GetCurrentState();
				if (status != null && status.IsFile)
				{
					var node = UIChList.State.CurrentNode;
					if (node != null && (node.Type == ChList.Node.EType.Channel || node.Type == ChList.Node.EType.File))
						AddDeleteItem(list, node);
				}

			}
			else
			{
				var edit = new MenuPanelItem(Loc.GetString("Edit"), delegate
				{
					mainapi.IUIMainApi_SwitchMode(ELeftPanelMode.Menu, EVideoPanelMode.NoChange, new MenuPanelInitParams(EMenuMode.ChannelContext_Edit));

				});
				list.Add(edit);
			}

			// The playback items are built into a scratch list first.
			// CreateChannelContextPlaybackFunctions always adds Stop, so the count is at least 1.
			// With only Stop, that item is placed inline; with two or more, one Options_Playback
			// entry leads to a submenu instead.
			var playbackList = new List<MenuPanelItem>();
			CreateChannelContextPlaybackFunctions(playbackList);
			if (playbackList.Count > 1)
			{
				var playbackOptions = new MenuPanelItem(Loc.GetString("Options_Playback"), delegate
				{
					mainapi.IUIMainApi_SwitchMode(ELeftPanelMode.Menu, EVideoPanelMode.NoChange, new MenuPanelInitParams(EMenuMode.ChannelContext_Playback));

				});
				playbackOptions.IsDiv = true;
				list.Add(playbackOptions);
			}
			else
			{
				list.AddRange(playbackList.ToArray());
			}

			var search = new MenuPanelItem(Loc.GetString("EPG_Search"), delegate
			{
				mainapi.IUIMainApi_DoSearch();
			});
			// The search item would get a divider only when no earlier divider was considered and
			// at least two items are already present.
			if (div_index < 1 && list.Count >= 2)
				search.IsDiv = true;
			div_index = 1;
			list.Add(search);

			if(ch != null && !isGuideToDown)
				AddGuideIfNeed(UIC.UIManager.MainUIManager._m,ch, list);

			if (!Manager.Current.IsHide(BaseCustom.EHideFlags.ResizeMenu))
			{
				list.Add(new MenuPanelItem(Loc.GetString("Main menu"), delegate
				{
					mainapi.IUIMainApi_SwitchMode(ELeftPanelMode.Menu, EVideoPanelMode.NoChange, new MenuPanelInitParams(EMenuMode.MainMenu));
				}));
			}

			// Clears IsDiv on every item, so no divider flag set earlier in this method or by its
			// helpers remains in the list.
			foreach (var item in list)
				item.IsDiv = false;

		}

		/// <summary>
		/// Builds the audio items with CreateAudioFunctions. If none are found, nothing is added. A
		/// single item is placed inline. Two or more are replaced by one Options_Audio entry that
		/// opens the audio submenu; for example, stream switch, AGC and equalizer make 3 and give a
		/// submenu.
		/// </summary>
		public static void AddAudioIfNeed(List<MenuPanelItem> list, IUIMainApi mainapi, Channel ch, ref int div_index)
		{
			{
				var l = new List<MenuPanelItem>();
				CreateAudioFunctions(l);
				if (l.Count > 0)
				{
					if (l.Count == 1)
					{
						list.AddRange(l);
					}
					else
					{
						var mi5 = new MenuPanelItem(Loc.GetString("Options_Audio"), new Action(() =>
						{
							mainapi.IUIMainApi_SwitchMode(ELeftPanelMode.Menu, EVideoPanelMode.NoChange, new MenuPanelInitParams(EMenuMode.Audio));
						}));

						list.Add(mi5);
					}
				}
			}
		}

		/// <summary>
		/// Adds the video functions entry only for a TV channel; radio and other channel types, and
		/// a null channel, get none.
		/// </summary>
		public static void AddVideoIfNeed(List<MenuPanelItem> list, IUIMainApi mainapi, Channel ch, ref int div_index)
		{
			if (ch != null)
			{
				if (ch.GetChannelType() == EChannelType.Tv)
				{
					list.Add(new MenuPanelItem(Loc.GetString("Video functions"), delegate
					{
						mainapi.IUIMainApi_SwitchMode(ELeftPanelMode.Menu, EVideoPanelMode.NoChange, new MenuPanelInitParams(EMenuMode.Video2));
					}));
				}
			}
		}

		/// <summary>
		/// Offers timeshift only while the video panel is in Video2 mode, hybrid timeshift is
		/// enabled and the customization does not hide it. Null arguments add nothing.
		/// </summary>
		public static void AddTimeShiftIfNeed(List<MenuPanelItem> list, IUIMainApi mainapi, ref int div_index, bool force)
		{
			if (mainapi == null || list == null)
				return;

			if (mainapi.IUIMainApi_VideoPanel_GetMode() == EVideoPanelMode.Video2 && HybridTimeShift._m.Enabled)
			{
				if (Manager.Current.IsHide(BaseCustom.EHideFlags.Menu_Timeshift))
					return;
				var ts = new MenuPanelItem(Loc.GetString("Timeshift"), delegate
				{
					// Fires the OSD timeshift event first, then closes the left panel without
					// animation so the timeshift controls are visible over the video.
					CPC.OSD.BaseOSDManager._mBase.OnTimeshiftEvent(true, EAction.None);
					 mainapi.IUIMainApi_SwitchMode(ELeftPanelMode.None, EVideoPanelMode.NoChange, new MenuPanelInitParams(AnimationManager.EEffect.NoAnimation));
				});
				// Same divider rule as for search: a divider only if none was considered yet and
				// the list already holds two items.
				if (div_index < 1 && list.Count >= 2)
					ts.IsDiv = true;
				div_index = 1;
				list.Add(ts);

			}
		}

		/// <summary>
		/// Needs a playing channel. Audio streams are offered only when there is more than one
		/// stream and the engine allows switching. The equalizer entries depend on an equalizer
		/// being returned; AGC is added only when that equalizer supports it.
		/// </summary>
		public static void CreateAudioFunctions(List<MenuPanelItem> list)
		{
			var currentChannel = Main.GetCurrentChannel();

			var mainapi = UIC.UIManager.MainUIManager._m;

			if (currentChannel != null)
			{
				int audioCount;
				List<ProgDvbCommon.AudioTypes.Item> lnglist = Main.CurrentGraph_GetAudioStreams(out audioCount);
				if (lnglist.Count > 1 && Main.Engine_IsAudioSwitchPossible())
				{
					list.Add(new MenuPanelItem(Loc.GetString("Audio streams"), delegate
					{
						mainapi.IUIMainApi_SwitchMode(ELeftPanelMode.Menu, EVideoPanelMode.NoChange, new MenuPanelInitParams(EMenuMode.AudioStreams));
					}));
				}
				bool possible;
				var eqConstrol = Main.GetEqualizer(true, out possible);

				if (eqConstrol != null)
				{
					if (eqConstrol.IsAgcPossible())
					{
						AddAgc(mainapi, eqConstrol, list);
					}
					AddEqPanel2(mainapi, eqConstrol, list);
				}
			}
		}

		/// <summary>
		/// Prefers the channel of the selected list node, so favorites act on what the user points
		/// at. It falls back to the playing channel and can return null.
		/// </summary>
		public static Channel GetChannelForFavorites()
		{
			Node node = UIChList.State.CurrentNode;
			var ch = node != null && node.Type == Node.EType.Channel ? node.Channel : Main.GetCurrentChannel();

			return ch;
		}

		
		/// <summary>
		/// Adds two items: a checkable toggle for the current favorites group, whose caption comes
		/// from the current favorite bit index, and a "Favorite+" entry that opens the list of all
		/// favorite groups.
		/// </summary>
		public static void AddFavoritesMenu(List<MenuPanelItem> list)
		{
			var ch = GetChannelForFavorites();

			if (ch==null)
				return;
		

				var fav = new MenuPanelItem(
					PredefindedTreeCaptions._m.GetFavoritesCaption(ChListOptions._m.m_CurrentFavoriteBitIndex)
					, OnFavoritesClick
					, null);
				fav.Checked = ch.QuickIsFavorites;
				fav.IsCheckable = true;

				list.Add(fav);
				
				{
					fav = new MenuPanelItem(Loc.GetString("Favorite") + "+",
					(int a, object b) =>
					{
						UIC.UIManager.MainUIManager._m.IUIMainApi_SwitchMode(ELeftPanelMode.Menu, EVideoPanelMode.NoChange, new MenuPanelInitParams(EMenuMode.MultiFavoritesList));
					}, null);
					


					list.Add(fav);
				}
			
		}

		/// <summary>
		/// Toggles the current favorites bit. It then goes back in a way that does not close a
		/// message box when the channel list is already in the menu history, and otherwise in a way
		/// that does not exit.
		/// </summary>
		public static void OnFavoritesClick(int index, object param)
		{
			FavoriteStateSwitch.SwitchFavoriteState(
				false,
				ChListOptions._m.m_CurrentFavoriteBitIndex
				);
			
			UIC.UIManager.MainUIManager._m.IUIMainApi_Back(MenuHistory.IsChannelListInStack() ? EBackType.NormalAndNoCloseMessageBox : EBackType.NotExit); 
		}

		/// <summary>
		/// Acts only when the selected node is a channel. With parental control requested, the
		/// change is made in the dialog's OK callback, which flips the state read from
		/// IsAdultChannel by channel ID. Without it, the IsAdult flag is flipped directly. In both
		/// cases the channel list is shown right away, without waiting for the dialog.
		/// </summary>
		public static void OnAdultChannelClick(int index, object param)
		{
			var node = UIChList.State.CurrentNode;

			if (node == null || node.Type != ChList.Node.EType.Channel)
				return;

			var mainapi = UIC.UIManager.MainUIManager._m;

			if (ChListOptions.g_ParentControl.IsParentControlRequested())
			{
				DialogParams prms = new DialogParams();
				prms.OKEvent = delegate()
				{
					ChListOptions.g_ParentControl.SetChannelAdultChannelState(node.Channel,
			!ChListOptions.g_ParentControl.IsAdultChannel(node.Channel.m_ID), true);
				
				};
				UicApi.Owner.PopupBaseUIElemetsDlg(EUIElementsDialogID.ParentControl, prms);
				MenuPanelFunctions.ShowEpgOrTvChannelList();
			}
			else
			{
				bool isAdult = node.Channel.IsFlag(EChFlags.IsAdult);
				ChListOptions.g_ParentControl.SetChannelAdultChannelState(node.Channel,
				!isAdult, true);
				
				MenuPanelFunctions.ShowEpgOrTvChannelList();
			}
		}

		/// <summary>
		/// Channel-only items (favorites, adult, properties) need a playing channel that is not a
		/// file. List, delete, undelete and list-property items follow in every case, based on the
		/// selected node.
		/// </summary>
		public static void CreateChannelContextEditFunctions(List<MenuPanelItem> list)
		{
			var ch = Main.GetCurrentChannel();
			var status = Main.GetCurrentState();
			bool isChannel = status != null && !status.IsFile && ch != null;
			if (isChannel)
			{
				AddFavoritesMenu(list);
				var adult = new MenuPanelItem(Loc.GetString("Adult channel"), OnAdultChannelClick, null);
				adult.IsCheckable = true;
				adult.Checked = ch.IsFlag(EChFlags.IsAdult); 
				list.Add(adult);
				if(!Manager.Current.IsHide(BaseCustom.EHideFlags.Menu_DeleteOrProperites) && !Manager.Current.IsHide(BaseCustom.EHideFlags.UrlsInReport))
				list.Add(new MenuPanelItem(Loc.GetString("Properties"), delegate
				{

					var node = UIChList.State.CurrentNode;
					// The node is looked up when Properties is clicked. It is passed to the dialog
					// only if it is a channel with the same ID as the playing channel; otherwise
					// the dialog gets the channel alone.
					if (node == null || node.Type != ChList.Node.EType.Channel || node.Channel.m_ID.CompareIDes(ch.m_ID) != 0)
						node = null;


					DialogParams prms = new DialogParams();
					prms.Channel = ch;
					prms.Node = node;
					prms.isNew = false;
					UicApi.Owner.PopupBaseUIElemetsDlg(EUIElementsDialogID.ChannelProperties, prms);
					MenuPanelFunctions.ShowEpgOrTvChannelList();

				}));
			}		

			
			GenListContextMenu.AddEditListItem(list);

			// Read once when the menu is built; the Delete and Folder properties delegates use
			// this node even if the selection changes later.
			var node2 = UIChList.State.CurrentNode;
			if (node2 != null && (node2.Type == ChList.Node.EType.Channel || node2.Type == ChList.Node.EType.File))
				AddDeleteItem(list, node2);

			AddUndeleteItemIfNeed(list);
			list.Add(new MenuPanelItem(Loc.GetString("List properties"), delegate
			{
				UIC.UIManager.MainUIManager._m.IUIMainApi_SwitchMode(ELeftPanelMode.Menu, EVideoPanelMode.NoChange, new MenuPanelInitParams(EMenuMode.ChannelListContext));
			}));

			// Folder properties is offered only when the selected node sits directly inside a List
			// node.
			if (node2 != null && node2.Parent != null && node2.Parent.Type == ChList.Node.EType.List)
			{
				list.Add(new MenuPanelItem(Loc.GetString("Folder properties"), delegate
				{
					 UIC.UIManager.MainUIManager._m.IUIMainApi_SwitchMode(ELeftPanelMode.Menu, EVideoPanelMode.NoChange,
						 new MenuPanelInitParams(EMenuMode.ChannelFolderContext,node2));
				}));
			}

			GenMenuItems.CreateResizeMenuItem(list, false);
		}

		/// <summary>
		/// Always adds Stop first. The other entries depend on a playing channel, Chromecast
		/// support, the Windows platform and a configured sleep timer.
		/// </summary>
		public static void CreateChannelContextPlaybackFunctions(List<MenuPanelItem> list)
		{
			var status = Main.GetCurrentState();
			var ch = Main.GetCurrentChannel();
			bool isChannel = status != null && !status.IsFile && ch != null;
			bool isFile = status != null && status.IsFile;

			list.Add(new MenuPanelItem(Loc.GetString("Stop"), delegate
			{
				// Stops playback, then tells the menu history that the stop was manual, before
				// returning to the EPG or TV list.
				Main.SetCurrentChannel(SetChannelParams.ParamsForStop());
				MenuHistory.OnManualChannelStop();
				MenuPanelFunctions.ShowEpgOrTvChannelList();
			}));
			// AddinGraphCodecsIfPossible needs WinCodecs mode and AddPlayBackMode returns when
			// that mode is on, so at most one of the two entries is added.
			if (ch != null)
			{
				AddinGraphCodecsIfPossible(UIC.UIManager.MainUIManager._m,list);



				var prms = Main.GetCurrentPlaybackParams();
				if (prms != null)
				{
					AddPlayBackMode(UIC.UIManager.MainUIManager._m,prms, list);
				}

			}

			if (UicApi.Owner.GetChromecastApi().Chromecast_IsPossible())
			{
				var castEnabled = new MenuPanelItem("Chromecast", delegate
				{
					// Toggles Chromecast, then sets the current channel again with its current
					// playback params, if any, so that playback restarts under the new setting.
					UicApi.Owner.GetChromecastApi().Chromecast_SetEnabled(!UicApi.Owner.GetChromecastApi().Chromecast_IsEnabled());
					var prms3 = Main.GetCurrentPlaybackParams();
					if (prms3 != null)
					{
						Main.SetCurrentChannel(prms3);
					}
					MenuPanelFunctions.ShowEpgOrTvChannelList();
				});
				castEnabled.Checked = UicApi.Owner.GetChromecastApi().Chromecast_IsEnabled();
				castEnabled.IsCheckable = true;

				list.Add(castEnabled);

			}

			if (GlobalUI.CpcPlatform == ECpcPlatform.Window)
			{
				PluginsMenu.AddRootPluginMenuIfNeed(list);
			}

			// The sleep timer entry appears only when a delay is configured. It toggles the flag
			// for this app instance and closes the left panel.
			if (UIOptions.SleepTimerDelay > 0)
			{
				var sleepTimer = new MenuPanelItem(Loc.GetString("Sleeptimer"), delegate
				{
					UIC.UIManager.SleepTimerManager.bEnabledForInctanseOfApp = !UIC.UIManager.SleepTimerManager.bEnabledForInctanseOfApp;
					UIC.UIManager.MainUIManager._m.IUIMainApi_SwitchMode(ELeftPanelMode.None, EVideoPanelMode.NoChange,
						new MenuPanelInitParams());
				});


				sleepTimer.Checked = UIC.UIManager.SleepTimerManager.bEnabledForInctanseOfApp;
				sleepTimer.IsCheckable = true;

				list.Add(sleepTimer);
			}

		}

		/// <summary>
		/// Adds a checkable AGC toggle whose check state mirrors the equalizer's AGC flag at build
		/// time. The click flips that flag and shows the channel list.
		/// </summary>
		static MenuPanelItem AddAgc(IUIMainApi mainapi, IEqualizerImplementation eqAPI,List<MenuPanelItem> list)
		{
			var mi = new MenuPanelItem(Loc.GetString("Automatic gain control"), delegate(int a, object b)
			{
				eqAPI.AgcEnable(!eqAPI.AgcIsEnabled());
				MenuPanelFunctions.ShowEpgOrTvChannelList();
			}
			, null);

			mi.IsCheckable = true;
			mi.Checked = eqAPI.AgcIsEnabled();

			list.Add(mi);
			return mi;
		}

		/// <summary>
		/// In Video2 mode the equalizer entry can be hidden by customization. The click sends the
		/// Equalizer command to the video panel, then closes the menu in Video2 mode or shows the
		/// list in MinFavList or EpgNow mode; in any other mode nothing further happens.
		/// </summary>
		static void AddEqPanel2(IUIMainApi mainapi, IEqualizerImplementation eqAPI, List<MenuPanelItem> list)
		{
			
			if (mainapi.IUIMainApi_VideoPanel_GetMode() == EVideoPanelMode.Video2)
			{
				if (Manager.Current.IsHide(BaseCustom.EHideFlags.Menu_EqualizarInTVMode))
					return;
			}
			var mi1 = new MenuPanelItem(Loc.GetString("Eq_Caption"), delegate
			{
				mainapi.IUIMainApi_SendVideoPanelCommand(EVideoPanelsCommands.Equalizer);
				var videoMode = mainapi.IUIMainApi_VideoPanel_GetMode();
				switch (videoMode)
				{
					case EVideoPanelMode.Video2:
						mainapi.IUIMainApi_SwitchMode(ELeftPanelMode.None, EVideoPanelMode.NoChange, new MenuPanelInitParams(AnimationManager.EEffect.NoAnimation));
						break;
					case EVideoPanelMode.MinFavList:
					case EVideoPanelMode.EpgNow:
						MenuPanelFunctions.ShowEpgOrTvChannelList();
						break;
				}
			});

			list.Add(mi1);
		}

		/// <summary>
		/// Only a non-file graph with a record-possibility object gets an entry. While recording,
		/// the entry is Stop recording. Otherwise it is Start recording if recording is possible,
		/// else Download if only downloading is possible; both run the StartRecord action. If
		/// neither is possible, no entry is added.
		/// </summary>
		public static void AddStartStopRecord(IUIMainApi mainapi, List<MenuPanelItem> list)
		{
			var graph = Main.GetCurrentGraph();

			var status = graph == null ? null : graph.Status;

			if (status != null && !status.IsFile)
			{
				var rec = graph.GetRecordPossibility();

				if (rec != null)
				{
					MenuPanelItem mi = null;

					if (rec.m_bIsRecodingNow)
					{
						mi = new MenuPanelItem(Loc.GetString("Stop recording"), delegate
						{
							ActionsManager._m.Execute(EAction.StopRecord);
							MenuPanelFunctions.TvRadioBack();
						});
					}
					else
					{
						if (rec.m_bPossibleRecord || rec.m_bPossibleDownload)
						{
							mi = new MenuPanelItem(Loc.GetString(rec.m_bPossibleRecord ? "Start recording" : "Download"), delegate
							{
								ActionsManager._m.Execute(EAction.StartRecord);
								MenuPanelFunctions.TvRadioBack();
							});
						}
					}

					if (mi != null)
						list.Add(mi);
				}
			}
		}

		/// <summary>
		/// Returns true only when the codec list entry was added, which requires Video2 mode and
		/// WinCodecs mode.
		/// </summary>
		public static bool AddinGraphCodecsIfPossible(IUIMainApi mainapi, List<MenuPanelItem> list)
		{
			if (mainapi.IUIMainApi_VideoPanel_GetMode() != EVideoPanelMode.Video2)
				return false;

			if (!GlobalUI.IsWinCodecsMode)
				return false;

			list.Add(new MenuPanelItem(Loc.GetString("Media Codec list"), delegate
			{
				mainapi.IUIMainApi_SwitchMode(ELeftPanelMode.Menu, EVideoPanelMode.NoChange, new MenuPanelInitParams(EMenuMode.WinGraphCodecList));
			}));

			return true;
		}

		/// <summary>
		/// Adds one item per graph codec: the dictionary value is the caption and the key is the
		/// item parameter. Each delegate captures its own loop key, as C# foreach variables are per
		/// iteration. When the native dialog call returns false, an error sound is played.
		/// </summary>
		public static void CreateChannelContextWinGraphCodecs(List<MenuPanelItem> list)
		{
			var codecList = UicApi.Owner.GetAdcEngines().WinCodecs_GetGraphCodecs();

			if (codecList == null || codecList.Count == 0)
				return;

			foreach (string s in codecList.Keys)
			{
				var menuItem = new MenuPanelItem(codecList[s], delegate(int index, object p)
				{
					string codecFullName = (string)p;
					if (

						!UicApi.Owner.GetAdcEngines().WinCodecs_ShowNativeCondecDialog(
						codecList[s],
						s
					)
					  )
						UicApi.Owner.GetUiSoundApi().PlayError();
				}, s);
				list.Add(menuItem);
			}
		}

		/// <summary>
		/// Pairs a playback-mode tag with the caption shown in the playback way chooser. The codec
		/// constructor uses the MEDIA_CODEC tag and takes the codec name as its caption.
		/// </summary>
		private class ChannelTagItem
		{
			internal BaseTypes.EChannelPlaybackModeTag Tag;

			internal string Caption;

			private EChannelCodecClass _WayID;
			internal ChannelTagItem(BaseTypes.EChannelPlaybackModeTag tag)
			{
				this.Tag = tag;
				this.Caption = CPC.Engines.PlaybackModesConsts.GetPlaybackModeCaption(tag, EChannelCodecClass.None);
			}

			internal ChannelTagItem(EChannelCodecClass wayID, string mediacodec)
			{
				this.Tag = PlaybackModes.MEDIA_CODEC;
				this._WayID = wayID;
				this.Caption = mediacodec;
			}

			/// <summary>
			/// Compares this item's tag with the channel's playback tag. All codec items share
			/// MEDIA_CODEC, so each of them matches when the channel uses that tag.
			/// </summary>
			internal bool IsCurrent(BaseTypes.Channel ch)
			{
				if (Tag == PlaybackModes.MEDIA_CODEC)
				{
					return this.Tag == CPC.Engines.PlaybackEnginesManager.GetChannelPlaybackTag(ch				);
				}
				else
				{
					return this.Tag ==CPC.Engines.PlaybackEnginesManager.GetChannelPlaybackTag(ch);
				}
			}
		}

		/// <summary>
		/// Adds the playback way chooser only in Video2 mode, when the prog engine is possible,
		/// outside WinCodecs mode and for live non-file playback.
		/// </summary>
		public static void AddPlayBackMode(IUIMainApi mainapi, SetChannelParams prms, List<MenuPanelItem> list)
		{
			if (mainapi.IUIMainApi_VideoPanel_GetMode() != EVideoPanelMode.Video2)
				return;
			if (!UicApi.Owner.GetAdcEngines().IsProgEnginePossible())
				return;
			if(GlobalUI.IsWinCodecsMode)
				return;

			var curstatus = Main.GetCurrentState();
			if (curstatus == null)
				return;

			if (curstatus.IsFile)
				return;

			var currentTag = CPC.Engines.PlaybackEnginesManager.GetCurrentPlaybackMode() ;

			// The engine state is taken only while the prog engine runs; from it the codec class
			// is derived. With no state the class is None, and no per-codec entries can appear.
			GraphPlaybackInfo enState = Main.IsProgEngineWorking ? GraphPlaybackInfo.LastVaule : null;
			var codecType = enState == null ? EChannelCodecClass.None :
				PlaybackWays.GetCodecTypeByVideoType(enState.VideoType);

			// Shows "API: " plus the caption of the current mode, or the generic "Playback way"
			// text when no tag is set.
			string caption = currentTag == CPC.Engines.PlaybackModes.NOTTAG ? 
				Loc.GetString("Playback way") : "API: " + CPC.Engines.PlaybackModesConsts.GetPlaybackModeCaption(currentTag, codecType);

			// The candidate list is assembled when the entry is clicked, while enState, codecType
			// and prms were fixed when the menu was built.
			var channelMode = new MenuPanelItem(caption, delegate
			{

				var tagList = new List<ChannelTagItem>();
				tagList.Add(new ChannelTagItem(EChannelPlaybackModeTag.ProgEngine));
				// A transport stream or an unknown state gets the full set of engines; a known
				// non-TS stream takes the shorter list in the else branch.
				if (enState == null || enState.bIsTS)
				{
					// Network-only engines are offered for a null channel or a network device.
					if ( prms.Channel == null  ||  prms.Channel.m_ID.m_DevID.IsNetDevice )
					{

						// network stream
						tagList.Add(new ChannelTagItem(EChannelPlaybackModeTag.NetworkProgEngine));
						if(GlobalUI.IsExoplayerPossible)
							tagList.Add(new ChannelTagItem(EChannelPlaybackModeTag.ExoplayerEngine));
					}

					if (GlobalUI.IsOpenMAXPossible)
					{
						if (enState == null || enState.bIsTS)
						{
							tagList.Add(new ChannelTagItem(EChannelPlaybackModeTag.OpenMAXEngine));
						}
					}

					if (GlobalUI.IsFFMpegPossible)
					{
						tagList.Add(new ChannelTagItem(EChannelPlaybackModeTag.FFMpegEngine));
					}

					if (enState == null || enState.bIsTS)
					{
						{
							tagList.Add(new ChannelTagItem(EChannelPlaybackModeTag.AutoMediaCodecEngine));
						}
					}

					// Concrete codec entries need a known engine state, media codec support and a
					// codec class other than None. Each codec name returned becomes its own entry.
					if (enState != null)
					if (UicApi.Owner.GetAdcEngines().IsMediaCodecsPossible())
					{
						if (codecType != EChannelCodecClass.None)
						{
							List<string> codecList = UicApi.Owner.GetAdcEngines().GetCodecList(codecType, true);
							if (codecList != null)
							{
								foreach (string codec in codecList)
								{
									tagList.Add(new ChannelTagItem(codecType, codec));
								}
							}
						}
					}

					
					// Any exception from the Amcodec check leaves the DirectShow entry out, and
					// the menu is built anyway.
					try
					{
						if (UicApi.Owner.GetAdcEngines().IsAmcodecPossible())
						{
							tagList.Add(new ChannelTagItem(EChannelPlaybackModeTag.DirectShow));
						}
					}
					catch
					{ 
					}
					if (GlobalUI.IsExternalPossible)
					{
						tagList.Add(new ChannelTagItem(EChannelPlaybackModeTag.ExternalLauncher));
					}
				}
				else
				{

					// For non-TS streams only one generic MEDIA_CODEC entry is offered instead of
					// the per-codec entries.
					if (GlobalUI.IsFFMpegPossible)
					{
						tagList.Add(new ChannelTagItem(EChannelPlaybackModeTag.FFMpegEngine));
					}

					if (
						UicApi.Owner.GetAdcEngines().IsMediaCodecsPossible())
						tagList.Add(new ChannelTagItem(PlaybackModes.MEDIA_CODEC));

					tagList.Add(new ChannelTagItem(EChannelPlaybackModeTag.NetworkProgEngine));

					if (GlobalUI.IsExoplayerPossible)
						tagList.Add(new ChannelTagItem(EChannelPlaybackModeTag.ExoplayerEngine));
					if (GlobalUI.IsExternalPossible)
					{
						tagList.Add(new ChannelTagItem(EChannelPlaybackModeTag.ExternalLauncher));
					}					
				}

				// Ends as the index of the last item matching the channel's tag, or 0 when none
				// matches. For example, with ProgEngine at 0 and three codec items at 4, 5 and 6
				// while the channel uses MEDIA_CODEC, current becomes 6.
				int current = 0;

				var capations = new List<string>();

				for (int i = 0; i < tagList.Count; ++i)
				{
					var item = tagList[i];
					capations.Add(item.Caption);
					if (item.IsCurrent(prms.Channel))
						current = i;
				}

				
				UicApi.Owner.ShowCustomListDlg(capations, current, "",
					delegate(int n)
					{
						var r = tagList[n];

						// For a codec choice, the stored codec name for the class is changed and
						// saved, and the engine re-applies its settings, only when the chosen
						// caption differs from the stored name.
						if (r.Tag == PlaybackModes.MEDIA_CODEC)
						{
							var way = PlaybackWays._m.Find(codecType);
							if (way != null)
							{
								if (way.CodecName != capations[n])
								{
									way.CodecName = capations[n];
									way.Save(EnginesSettings._Ini);
									var engine = Main.Engine;
									if (engine != null)
										engine.Engine_ApplySettings();
								}
							}
						}

						// Stores the chosen tag for the channel and starts playback with it; the
						// return to the panel is queued asynchronously on the UI thread
						// afterwards.
						CPC.Engines.PlaybackEnginesManager.SetPlaybackTagOfChannelAndSetChannel(prms, r.Tag,true);
						

						CPC.CpcApi.Owner.Threads_AlwaysAsyncUIRun(delegate
						{
							MenuPanelFunctions.TvRadioBack();
						});						
					}


				, false);
			});
			list.Add(channelMode);
		}

		/// <summary>
		/// The guide is offered when the EPG storage holds events or an archive timeline for the
		/// channel. Failing that, it is offered when the provider reports an archive whose start is
		/// before its end. Both bounds start at DateTime.MinValue, so if the provider leaves them
		/// unchanged, from equals to and no guide is added. The ch argument must be non-null, as it
		/// is dereferenced.
		/// </summary>
		public static void AddGuideIfNeed(IUIMainApi mainapi, Channel ch, List<MenuPanelItem> list)
		{
			bool isGuide = false;
			EpgChannel epgCh = EPG.EpgInstance.MainStorage.FindGlobal(ch.m_ID);
			if (epgCh != null && epgCh.GetEventsOrArchiveTimeline().Count > 0)
			{ 
				isGuide = true;
			}
			else
			{
				var provider = ProvidersManager._m.FindProviderForDeviceID(ch.m_ID.m_DevID);

				if (provider != null)
				{
					DateTime fromArchive = DateTime.MinValue;
					DateTime toArchive = DateTime.MinValue;
					provider.GetArchiveBounds(ch, null, ref fromArchive, ref toArchive);
					if (fromArchive < toArchive)
					{
						isGuide = true;
					}
				}
			}

			if (isGuide)
			{
				var guide = new MenuPanelItem(Manager.Current.GetGuideMenuCaption(), delegate
				{
					mainapi.IUIMainApi_SwitchMode(ELeftPanelMode.ChannelList_EPG, EpgGridSettings.EpgMode, null);
				});

				list.Add(guide);
			}
		}

		/// <summary>
		/// Builds the long-press menu for the given node, or for the selected node when none is
		/// given. Channel and File nodes get entries; any other node type leaves the list
		/// unchanged.
		/// </summary>
		internal static void CreateChannelLongPressMenu(List<MenuPanelItem> list, Node node)
		{
			var mainapi = UIC.UIManager.MainUIManager._m;

			if (node == null)
				node = UIChList.State.CurrentNode;
			if (node == null)
				return;

			switch (node.Type)
			{
				case Node.EType.Channel:
				{
					var channel = node.Channel;

					list.Add(new MenuPanelItem(Loc.GetString("OpenChannel"), delegate
					{
						Main.SetCurrentChannel(new SetChannelParams(node, false));
						mainapi.IUIMainApi_SwitchMode(channel.GetChannelType() == EChannelType.Radio ? ELeftPanelMode.ChannelList_TvRadio : ELeftPanelMode.ChannelList_TvRadio,
							EVideoPanelMode.NoChange, null);
					}));

					var videoMode = mainapi.IUIMainApi_VideoPanel_GetMode();
					// Open guide is skipped inside an EPG panel and needs EPG events; unlike
					// AddGuideIfNeed, provider archive bounds are not checked here.
					if (!VideoPanelMode.IsEpgPanel(videoMode))
					{
						EpgChannel epgCh = EPG.EpgInstance.MainStorage.FindGlobal(channel.m_ID);
						bool hasEvents = epgCh != null && epgCh.GetEventsOrArchiveTimeline() != null && epgCh.GetEventsOrArchiveTimeline().Count > 0;
						if (hasEvents)
						{
							list.Add(new MenuPanelItem(Loc.GetString("OpenGuide"), delegate
							{
								mainapi.IUIMainApi_SwitchMode(ELeftPanelMode.ChannelList_EPG, EpgGridSettings.EpgMode, null);
							}));
						}
					}

					AddFavoritesMenu(list);

					var adult = new MenuPanelItem(Loc.GetString("Adult channel"), OnAdultChannelClick, null);
					adult.IsCheckable = true;
					adult.Checked = channel.IsFlag(EChFlags.IsAdult);
					list.Add(adult);

					GenListContextMenu.AddEditListItem(list);

					// Here Properties depends on the Edit hide flag, while in the edit submenu it
					// depends on Menu_DeleteOrProperites.
					if (!Manager.Current.IsHide(BaseCustom.EHideFlags.Edit) && !Manager.Current.IsHide(BaseCustom.EHideFlags.UrlsInReport))
					{
						list.Add(new MenuPanelItem(Loc.GetString("Properties"), delegate
						{
							DialogParams prms = new DialogParams();
							prms.Channel = channel;
							prms.Node = node;
							prms.isNew = false;
							UicApi.Owner.PopupBaseUIElemetsDlg(EUIElementsDialogID.ChannelProperties, prms);
							MenuPanelFunctions.ShowEpgOrTvChannelList();
						}));
					}

					AddDeleteItem(list, node);
					AddUndeleteItemIfNeed(list);
					break;
				}
				case Node.EType.File:
					list.Add(new MenuPanelItem(Loc.GetString("PlayFile"), delegate
					{
						Main.SetCurrentChannel(new SetChannelParams(node, false));
						mainapi.IUIMainApi_SwitchMode(ELeftPanelMode.None, EVideoPanelMode.NoChange, null);
					}));
					AddDeleteItem(list, node);
					break;
			}
		}

		/// <summary>
		/// Channels lose the Delete entry when Menu_DeleteOrProperites is hidden, while files can
		/// still be deleted.
		/// </summary>
		static void AddDeleteItem(List<MenuPanelItem> list, Node node)
		{

			if (node == null)
				return;

			if (Manager.Current.IsHide(BaseCustom.EHideFlags.Menu_DeleteOrProperites) && node.Type == ChList.Node.EType.Channel)
				return;






			list.Add(new MenuPanelItem(Loc.GetString("Delete"), delegate
			{
				string message = string.Format("{0}\n({1})", Loc.GetString("Confirmation_Delete"), node.Text);
				MessageBox.ShowMessageBox(Loc.GetString("Caption_Confirmation"), message, delegate
				{
					// For a file, the playback file is deleted first and the node is then removed.
					// For a channel, the node is looked up again in its tree by channel. Nothing
					// is removed from the list when the tree is null or the lookup returns null.
					ChannelTree tree = node.ParentChannelTree;

					if (node.Type == Node.EType.File)
					{
						MyFunctions.SafeDeletePlaybackFile(NoPCL.API.Owner.File_FromUri(node.Url));
					}
				   else
					if (node.Type == Node.EType.Channel && tree!=null)
						{
							node = tree.FindChannel(node.Channel);
						}

					if (tree != null && node != null)
					{
						List<Node> list2 = new List<Node>();
						list2.Add(node);

						tree.DeleteSelectedOrList(list2);
						tree.Save(null);
					}
					
				});

				// Runs right after the confirmation box is shown, using the back type that leaves
				// that box open.
				UIC.UIManager.MainUIManager._m.IUIMainApi_Back(EBackType.NormalAndNoCloseMessageBox,
					EMenuPanelDialogButton.OK);
			}));
		}

		/// <summary>
		/// Undelete appears only when the list of deleted items is not empty.
		/// </summary>
		static void AddUndeleteItemIfNeed(List<MenuPanelItem> list)
		{
			var li = MyFunctions.GetListForUndelete();
			if (li != null && li.Count > 0)
			{
				list.Add(new MenuPanelItem(Loc.GetString("Undelete"), delegate
				{
					UIC.UIManager.MainUIManager._m.IUIMainApi_SwitchMode(ELeftPanelMode.ChannelList_Undelete,  EVideoPanelMode.NoChange, new MenuPanelInitParams());
				}));
			}
		}

		/// <summary>
		/// Adds one checkable item per favorites bit, checked when that bit is set in the channel's
		/// mask, then a Rename entry with a divider. For example, Favorites = 5 (binary 101) checks
		/// groups 0 and 2.
		/// </summary>
		public static void CreateMultiFavoritesList(List<MenuPanelItem> list)
		{
			var ch = GetChannelForFavorites();

			if (ch == null)
				return;
			if (ch != null)
			{
				for (int i = 0; i < FavoritesTreeView.BIT_COUNT; ++i)
				{
					MenuPanelItem item = new MenuPanelItem(PredefindedTreeCaptions._m.GetFavoritesCaption(i), OnMultiFavoriteClick, null);
					item.IsCheckable = true;
					// Casting 1 to long before shifting keeps bits above 31 correct.
					item.Checked = (ch.Favorites & ((long)1 << i)) != 0;
					list.Add(item);
				}

				var fav = new MenuPanelItem(Loc.GetString("Rename"),
					(int a, object b) =>
					{
						UIC.UIManager.MainUIManager._m.IUIMainApi_SwitchMode(ELeftPanelMode.Menu, EVideoPanelMode.NoChange, new MenuPanelInitParams(EMenuMode.MultiFavoritesRenameList));
					}, null);
				fav.IsDiv = true;


				list.Add(fav);
			}
		}
		/// <summary>
		/// Treats index as the favorites bit: it toggles that bit, makes it the current group,
		/// saves the options and shows the TV list.
		/// </summary>
		static void OnMultiFavoriteClick(int index, object param)
		{
			FavoriteStateSwitch.SwitchFavoriteState(
				false,
				index
				);

			ChListOptions._m.m_CurrentFavoriteBitIndex = index;
			ChListOptions._m.Save();

			MenuPanelFunctions.ShowTvChannelList();
		}

		/// <summary>
		/// Adds rename entries for favorites groups 0 to 8.
		/// </summary>
		public static void CreateMultiFavoritesRenameList(List<MenuPanelItem> list)
		{
			for (int i = 0; i < 9; ++i)
			{
				MenuPanelItem item = new MenuPanelItem(PredefindedTreeCaptions._m.GetFavoritesCaption(i), OnMultiFavoriteRenameClick, null);

				list.Add(item);
			}
		}

		/// <summary>
		/// Opens the rename dialog asynchronously on the UI thread. The group index travels as the
		/// dialog tag, and the rename callback stores the new caption and goes back one menu level.
		/// </summary>
		static void OnMultiFavoriteRenameClick(int index, object param)
		{
			
			UicApi.Owner.Threads_AlwaysAsyncUIRun(delegate
			{
				DialogParams prms = new DialogParams();


				prms.Text = PredefindedTreeCaptions._m.GetFavoritesCaption(index);
				prms.Tag = index;
				prms.RenameEvent = delegate(string newName, object tag)
				{
					PredefindedTreeCaptions._m.SetFavoritesCaption((int)tag,
						newName);
					UIC.UIManager.MainUIManager._m.IUIMainApi_Back(EBackType.UpToNextMenuLevel);
				};
				UicApi.Owner.PopupBaseUIElemetsDlg(EUIElementsDialogID.Rename, prms);
			});
		}

		/// <summary>
		/// Sets current to the position the channel's letterbox takes in the list, measured before
		/// the item is added. With no channel, Def is used; if no value matches, current is left
		/// unchanged.
		/// </summary>
		public static void CreateLetterBox(List<MenuPanelItem> list, ref int current)
		{
			ELetterBox[] vals = LetterBoxFunctions.GetList();

			ELetterBox channelLb = ELetterBox.Def;
			var ch = Main.GetCurrentChannel();
			if (ch != null)
			{
				channelLb = ch.m_LetterBox;
			}

			foreach (ELetterBox lb in vals)
			{
				string item = LetterBoxFunctions.GetLetterBoxCaption(lb);

				if (lb == channelLb)
					current = list.Count;
				list.Add(new MenuPanelItem(item, OnLetterBoxClick, lb));
			}
		}

		static void OnLetterBoxClick(int index, object param)
		{
			ELetterBox lb = (ELetterBox)param;

			SwitchLetterBox.SetLetterBox(lb);
			UIC.UIManager.MainUIManager._m.IUIMainApi_SwitchMode(ELeftPanelMode.None, EVideoPanelMode.NoChange);
		}


		/// <summary>
		/// Maps the two special ratio strings to localized captions; div prefixes " - ". For
		/// example, "free" with div true gives " - " plus the localized Ratio_Free text.
		/// </summary>
		public static string GetRationCaption(Ratio r, bool div)
		{
			var item = ProgDvbCommon.RatioFunctions.Ratio2Sting(r);

			if (item == "free")
				item = Loc.GetString("Ratio_Free");

			if (item == "unknow")
				item = Loc.GetString("Ratio_Auto");

			return div ? " - " + item : item;
		}

		static void OnRatioClick(int index, object param)
		{
			Ratio r = (Ratio)param;

			SwitchRatio.SetRatio(r);
			UIC.UIManager.MainUIManager._m.IUIMainApi_SwitchMode(ELeftPanelMode.None, EVideoPanelMode.NoChange);
		}

		/// <summary>
		/// The Unknow entry also shows the graph's auto-detected ratio in brackets when that ratio
		/// differs from Unknow. current marks the channel's ratio, or the Unknow entry when there
		/// is no channel.
		/// </summary>
		public static void CreateRatioListOne(List<MenuPanelItem> list, ref int current)
		{
			Ratio curItem = Ratio.Unknow();

			Ratio cur = curItem;

			var ch = Main.GetCurrentChannel();

			if (ch != null)
			{
				cur = ch.m_Ratio;
			}

			foreach (Ratio val in ProgDvbCommon.RatioFunctions._ShortList)
			{

				var item = GetRationCaption(val, false);

				if (val.Value == curItem.Value)
				{
					var r2 = Main.CurrentGraph_GetAutoRatio();

					if(r2.Value != curItem.Value)
					{
						item += string.Format(" [{0}]", GetRationCaption(r2, false));
					}
				}

				list.Add(new MenuPanelItem(item, OnRatioClick, val));

				if (cur.Value == val.Value)
					current = list.Count - 1;
			}
		}
		/// <summary>
		/// Walks lists recursively and changes only the channels whose ratio differs from r. It
		/// records each affected device ID once, so devList holds no duplicates.
		/// </summary>
		private static void SetRatioForNodes2(List<Node> nodes, Ratio r,List<uint> devList)
		{
			if (nodes == null)
				return;
	
			foreach (var n in nodes)
			{
				if (n.Type == Node.EType.List)
				{
					SetRatioForNodes2(n.Nodes, r, devList);
				}
				else
					if (n.Type == Node.EType.Channel)
					{
						var ch = n.Channel;
						if (ch.m_Ratio.Value != r.Value)
						{
							ch.m_Ratio = r;
							var n2 = ch.m_ID.m_DevID.All;
							if (devList.IndexOf(n2) < 0)
								devList.Add(n2);
						}
					}
			}
		}

		/// <summary>
		/// Saves only the devices whose channels changed, excluding ext data and trees; if no
		/// channel changed, nothing is saved.
		/// </summary>
		private static void SetRatioForNodes(List<Node> nodes, Ratio r)
		{
			if (nodes == null)
				return;
			var devList = new List<uint> { };
			SetRatioForNodes2(nodes, r, devList);
			if (devList.Count > 0)
			{
				var prms = new SaveParameters();
				prms.bIncludeExt = false;
				prms.bIncludeTrees = false;
				prms.DevIDList = devList;
				ChannelList._m.Save(prms);
			}
		}
		/// <summary>
		/// The first channel found seeds currentRatio, and any later channel with another value
		/// sets notSame. The break leaves only the current level's loop, so outer levels keep
		/// going. For example, ratios A, A, B give notSame true and currentRatio A.
		/// </summary>
		private static bool CollectRatioFromNodeList(List<Node> nodes, ref Ratio currentRatio, ref bool notSame, ref bool inited)
		{
			if (nodes == null)
				return false;
			foreach (var n in nodes)
			{
				if (n.Type == Node.EType.List)
				{
					CollectRatioFromNodeList(n.Nodes, ref currentRatio, ref notSame, ref inited);
				}
				else
				 if (n.Type == Node.EType.Channel)
				{
					if (inited)
					{
						if (n.Channel.m_Ratio.Value != currentRatio.Value)
						{
							notSame = true;
							break;
						}
					}
					else
					{
						inited = true;

						currentRatio = n.Channel.m_Ratio;
					}
				}
			}
			return notSame;
		}

		/// <summary>
		/// Applies the ratio to every channel under the current node's parent nodes. When the
		/// current node is an Event or a List with the playing channel among its direct children,
		/// the live video ratio is switched as well.
		/// </summary>
		static void OnRatioClick_All(int index, object param)
		{
			Ratio r = (Ratio)param;

			if (UIChList.State.CurrentNode != null)
			{
				SetRatioForNodes(UIChList.State.CurrentNode.ParentNodes, r);

				if (UIChList.State.CurrentNode.Type == Node.EType.Event || UIChList.State.CurrentNode.Type == Node.EType.List)
				{
					var tvch = Main.GetCurrentChannel();

					// what plays is a copy of the list's channel: it is found by its ID
					foreach (var n in UIChList.State.CurrentNode.Nodes)
					{
						if (n.Type == Node.EType.Channel && tvch != null && n.Channel.m_ID.CompareIDes(tvch.m_ID) == 0)
						{
							SwitchRatio.SetRatio(r);
							break;
						}
					}
				}
			}


			MenuPanelFunctions.ShowTvChannelList();
		}

		/// <summary>
		/// current marks a ratio only when all channels found share one ratio. With mixed ratios it
		/// is left unchanged. With no channels at all, curItem stays Unknow, so the Unknow entry is
		/// marked.
		/// </summary>
		public static void CreateRatioListAll(List<MenuPanelItem> list, ref int current)
		{
			Ratio curItem = Ratio.Unknow();

			bool most = false;
			bool inited = false;

			if (UIChList.State.CurrentNode != null)
			{
				CollectRatioFromNodeList(UIChList.State.CurrentNode.ParentNodes, ref curItem,ref most,ref inited);
			}


			foreach (Ratio val in ProgDvbCommon.RatioFunctions._ShortList)
			{

				var item = GetRationCaption(val, false);

				list.Add(new MenuPanelItem(item, OnRatioClick_All, val));
				if (!most)
				{
				if (curItem.Value == val.Value)
					current = list.Count - 1;
				}
			}
		}

		/// <summary>
		/// Only the selected stream is checkable and checked. The click looks up the track by the
		/// handler's index in lnglist. The "..." placeholder is added only when the whole list is
		/// still empty.
		/// </summary>
		public static void CreateAudioStreamsList(List<MenuPanelItem> list, ref int current)
		{
			int selected;
			List<ProgDvbCommon.AudioTypes.Item> lnglist = Main.CurrentGraph_GetAudioStreams(out selected);

			int n = 0;
			foreach (var lng in lnglist)
			{

				var mi = new MenuPanelItem(lng.Text,
					delegate(int index, object p)
					{
						CPC.Actions.SwitchAudioTrack.SetAudioTrack(lnglist[index]);
						TvRadioBack();
					}, lng);

				mi.IsCheckable = n == selected;
				mi.Checked = n == selected;

				list.Add(mi);
				++n;
			}

			if (list.Count == 0)
			{
				list.Add(new MenuPanelItem("...", delegate
				{
					UIC.UIManager.MainUIManager._m.IUIMainApi_Back(EBackType.NotExit);
				}));
			}
		}

		/// <summary>
		/// Each caption shows the current value unless it is the default: ratio is omitted for
		/// Unknow or 4:3, letterbox for Def, and zoom for 100 or 0. For example, a zoom of 150
		/// gives "Zoom 150%".
		/// </summary>
		public static void CreateVideoFunctions(List<MenuPanelItem> list)
		{
			var ch = Main.GetCurrentChannel();

			if (ch != null)
			{
				if (ch.GetChannelType() == EChannelType.Tv)
				{
					{
						var ratio = new MenuPanelItem(
						(ch.m_Ratio.Value == Ratio.Unknow().Value || ch.m_Ratio.Value == new BaseTypes.Ratio(4, 3).Value) ? Loc.GetString("Ratio") : Loc.GetString("Ratio") + " " + GetRationCaption(ch.m_Ratio, true)
						, delegate
						{
							UIC.UIManager.MainUIManager._m.IUIMainApi_SwitchMode(ELeftPanelMode.Menu, EVideoPanelMode.NoChange,
								new MenuPanelInitParams(EMenuMode.Ratio));

							
						});


						list.Add(ratio);

						var lb = new MenuPanelItem(
						ch.m_LetterBox == ELetterBox.Def ? Loc.GetString("LetterBox") : Loc.GetString("LetterBox") + " " + LetterBoxFunctions.GetLetterBoxCaption(ch.m_LetterBox), delegate
						{
							UIC.UIManager.MainUIManager._m.IUIMainApi_SwitchMode(ELeftPanelMode.Menu, EVideoPanelMode.NoChange, new MenuPanelInitParams(EMenuMode.LetterBox));
						});

						list.Add(lb);

						var zoom = new MenuPanelItem(
						ch.m_Zoom == 100 || ch.m_Zoom == 0 ? Loc.GetString("Zoom") : Loc.GetString("Zoom") + string.Format(" {0}%", ch.m_Zoom)
						, delegate
						{
							CPC.OSD.BaseOSDManager._mBase.ShowZoomInfoPanel(true);
						});

						list.Add(zoom);
					}
				}
			}
		}

		/// <summary>
		/// In Video2 mode it goes back without exiting; every other mode shows the EPG or TV
		/// channel list.
		/// </summary>
		public static void TvRadioBack()
		{
			var videomode = UIC.UIManager.MainUIManager._m.IUIMainApi_VideoPanel_GetMode();

			switch (videomode)
			{
				case EVideoPanelMode.Video2:
					UIC.UIManager.MainUIManager._m.IUIMainApi_Back(EBackType.NotExit);
					break;
				case EVideoPanelMode.EpgNow:
				case EVideoPanelMode.MinFavList:
					MenuPanelFunctions.ShowEpgOrTvChannelList();
					break;
					default:
					MenuPanelFunctions.ShowEpgOrTvChannelList();
					break;
			}
		}

		static void OnStreamClick(int index, object param)
		{
			ushort stream = (ushort)param;

			Main.SwitchSubChannel(stream, true);
			TvRadioBack();
		}

		/// <summary>
		/// When selected is 0, the entry at list position 0 becomes current; otherwise current is
		/// the entry whose stream key equals selected.
		/// </summary>
		public static void CreateChannelStreams(List<MenuPanelItem> list, ref int current)
		{
			ushort selected;
			var dic = MultiLink.GetListForMenu(out selected);

			if (dic != null)
			{
				foreach (var kvp in dic)
				{


					list.Add(new MenuPanelItem(kvp.Value, OnStreamClick, kvp.Key));

					int i = list.Count - 1;

					bool b = (selected == 0) ? (i == 0) : (selected == kvp.Key);

					if (b)
						current = i;

				}
			}
		}

		static void OnSubtitlesClick(int index, object param)
		{
			ProgDvbCommon.AudioTypes.Item subt = (ProgDvbCommon.AudioTypes.Item)param;
			CPC.Actions.SwitchAudioTrack.SetSubtitlesTrack(subt);
			TvRadioBack();
		}

		public static void CreateChannelSubtitles(List<MenuPanelItem> list, ref int current)
		{
			// The "disabled" entry always comes first and carries a null track, which
			// OnSubtitlesClick passes to SetSubtitlesTrack.
			list.Add(new MenuPanelItem(Loc.GetString("Subtitles_Disabled"), OnSubtitlesClick, null));

			int curText;
			var subs =  Main.CurrentGraph_GetSubtitles(out curText);

			
			foreach (var subt in subs)
			{
				list.Add(new MenuPanelItem(subt.Text, OnSubtitlesClick, subt));
			}

			// With subtitles disabled in settings, current is 0. Otherwise it is curText + 1, to
			// skip the "disabled" entry, and at least 1: curText -1 gives 1, and curText 2 gives
			// 3.
			if (!EnginesSettings.bEnableSubtitles)
				current = 0;
			else
			current= Math.Max(1,curText + 1);
		}

	}
}
