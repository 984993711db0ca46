/*
 * Holds the shared list of player actions in ActionsManager._m and sends input to them. Key codes,
 * remote-control key names and slash-separated command lines are each matched against the list,
 * and the first matching action runs. Init must run first: every lookup searches the list that
 * InitList fills, and Load then applies saved key bindings to it. Bindings are written to and read
 * from a binary file by Save and Load, and can be snapshotted and restored in memory by SaveBackup
 * and LoadBackup. Load and LoadBackup finish by publishing the bound keys to MyKeycodes through
 * UpdateKeysCodes.
 */
using System;
using System.Collections.Generic;
using CPC.UI;
using UIC.UIManager;
using System.IO;
using NoPCL;

namespace CPC.Actions 
{
	public class ActionsManager 
	{ 
		public delegate bool GlobalKeyHookEventHandler(MyKeycode code, bool isDown);
		public delegate bool GlobalRcKeyHookEventHandler(string rckey);
		/// <summary>
		/// This is a delegate field, so several handlers can be attached; Invoke then returns only
		/// the last handler's result.
		/// </summary>
		public static GlobalKeyHookEventHandler GlobalKeyHookEvent = null;
		public static GlobalRcKeyHookEventHandler GlobalRcKeyHookEvent = null;

		/// <summary>
		/// Returns false when no handler is attached, so a caller treats the key as not consumed.
		/// </summary>
		public static bool DoGlobalKeyHookEvent(MyKeycode code, bool isDown) {
			if (GlobalKeyHookEvent != null) {
				return GlobalKeyHookEvent.Invoke(code, isDown);
			}
			return false;
		}

		public List<BaseAction> ActionsList { get { return _ActionsList; } }

		List<BaseAction> _ActionsList = new List<BaseAction>();

		public ActionsManager() {
		}

		/// <summary>
		/// The order of the Add calls is the search order for every lookup, so if two actions
		/// accept the same key or name, the earlier one wins. The early return keeps repeated calls
		/// from adding duplicates.
		/// </summary>
		void InitList() {
			if (_ActionsList.Count > 0) return;

			_ActionsList.Add(new Pause());
			_ActionsList.Add(new TimeshiftStart());
			_ActionsList.Add(new TimeshiftLeft());
			_ActionsList.Add(new TimeshiftRight());
			_ActionsList.Add(new TimeshiftEnd());
			_ActionsList.Add(new Stop());
			_ActionsList.Add(new Mute());
			_ActionsList.Add(new VolumeDown());
			_ActionsList.Add(new VolumeUp());
			_ActionsList.Add(new SwitchAudioTrack());
			_ActionsList.Add(new SubtitlesAction());
			_ActionsList.Add(new FavoriteStateSwitch());
			_ActionsList.Add(new ChannelPlus());
			_ActionsList.Add(new ChannelMinus());
			_ActionsList.Add(new LastChannel());
			_ActionsList.Add(new PageUp());
			_ActionsList.Add(new PageDown());
			_ActionsList.Add(new ZoomIn());
			_ActionsList.Add(new ZoomOut());
			_ActionsList.Add(new SwitchRatio());
			_ActionsList.Add(new SwitchLetterBox());

			// Recording actions exist only when the ProgDVB engine is possible, so FindAction
			// returns null for their IDs otherwise.
			if (CPC.Customization.GlobalUI.IsProgDVBEnginePossible) {
				_ActionsList.Add(new SwitchRecord());
				_ActionsList.Add(new StartRecord());
				_ActionsList.Add(new StopRecord());
			}

			_ActionsList.Add(new ChannelInfo());
			_ActionsList.Add(new SwitchToGuide());
			_ActionsList.Add(new ChannelListAction());
			_ActionsList.Add(new ContextMenu());
			_ActionsList.Add(new SwitchToHistory());

			if (CPC.Customization.GlobalUI.IsProgDVBEnginePossible) {
				_ActionsList.Add(new Tetelext());
			}

			_ActionsList.Add(new UpdateCurrentChannelList());
			_ActionsList.Add(new Exit());

			// Sleep and PowerOff are added only on the Window platform.
			if (CPC.Customization.GlobalUI.CpcPlatform == Customization.ECpcPlatform.Window) {
				_ActionsList.Add(new Sleep());
				_ActionsList.Add(new PowerOff());
			}

			// The fullscreen and navigation actions (OK, Cancel, arrows) are added only when a
			// main app window is present.
			if (UIC.UIManager.MainUIManager.AppMainWindow.IAppMainWindow_IsPressent()) {
				_ActionsList.Add(new MainAppWindowFullscreen());
				_ActionsList.Add(new OkAction());
				_ActionsList.Add(new CancelAction());
				_ActionsList.Add(new UpAction());
				_ActionsList.Add(new DownAction());
				_ActionsList.Add(new LeftAction());
				_ActionsList.Add(new RightAction());
			}
		}

		/// <summary>
		/// Linear search by ID that returns the first match, or null when that action was not added
		/// for this platform.
		/// </summary>
		BaseAction FindAction(EAction id) {
			foreach(BaseAction a in _ActionsList) {
				if (a.GetID() == id)
					return a;
			}
			return null;
		}
		/// <summary>
		/// Unlike TryExecuteByKeycode, this ignores the playback state and the arrow, back and OK
		/// filtering.
		/// </summary>
		public BaseAction FindActionByKeycode(MyKeycode code) {
			foreach (BaseAction a in _ActionsList) {
				if (a.IsGoodKeyCode(code))
					return a;
			}
			return null;
		}
		/// <summary>
		/// Returns false only when the ID is not in the list. The action runs with a null
		/// parameter.
		/// </summary>
		public bool Execute(EAction id) {
			BaseAction a = FindAction(id);
			if (a == null)
				return false;
			ProgDvbCommon.UILog.Log("Action: " + a.GetCaption());
			a.Execute(null);
			return true;
		}
		/// <summary>
		/// Splits the line into slash-led commands, each with an optional colon parameter. For
		/// example, "/Pause/VolumeUp:5" runs "Pause" with "" and then "VolumeUp" with "5". Text
		/// before the first slash is skipped. The method returns true whether or not any command
		/// matched.
		/// </summary>
		public bool ExecuteCommandLine(string s, bool is_external) {
			ProgDvbCommon.UILog.Log("Exec cmd line: " + s);

			int k = s.IndexOf('/');
			while(k >= 0) {
				s = s.Substring(k+1);
				k = s.IndexOf('/');
				string act = (k >= 0) ? s.Substring(0, k) : s;

				// Only the first colon splits, so "a:b:c" gives the action "a" and the parameter
				// "b:c".
				int j = act.IndexOf(':');
				string param = "";
				if (j >= 0) {
					param = act.Substring(j+1);
					act = act.Substring(0, j);
				}

				ExecuteActionByCommandLineOrRc(act, param, false);
			}
			return true;
		}
		/// <summary>
		/// Returns true when a hook consumed the command, when an action ran, or while a total exit
		/// is forced. In that last case nothing runs.
		/// </summary>
		public bool ExecuteActionByCommandLineOrRc(string act, string param, bool rcMode) {
			if (UIOptions.LogEnabled == UIOptions.ELog.Verbose)
				ProgDvbCommon.UILog.Log("keys: RC " + act);
			if (UIC.MainLifeCycle._m.bForceTotalExit) {
				if (UIOptions.LogEnabled == UIOptions.ELog.Verbose)
					ProgDvbCommon.UILog.Log("keys: res=bForceTotalExit");
				return true;
			}

			// Names are trimmed and lowercased, and each candidate name is lowercased too, so
			// matching ignores case.
			act = act.Trim().ToLower();
			
			// The hook sees the already normalized name and can consume it before any action is
			// matched.
			if (GlobalRcKeyHookEvent != null)
				if (GlobalRcKeyHookEvent.Invoke(act))
					return true;

			if (param != null)
				param = param.Trim();

			// The wake-up notice is sent for every command that gets this far, even one that
			// matches no action.
			UIC.UIManager.MainUIManager._m.IUIMainApi_AnyEventForNotSleep();

			// rcMode matches on each action's RcKey; otherwise it matches on its command string.
			if (rcMode) {
				foreach (BaseAction a in _ActionsList) {
					if (a.RcKey.ToLower() == act) {
						a.Execute(param);
						return true;
					}
				}
			}
			else {
				foreach (BaseAction a in _ActionsList) {
					if (a.GetECommandString().ToLower() == act) {
						a.Execute(param);
						return true;
					}
				}
			}
			return false;
		}
		/// <summary>
		/// Arrow, page, back and OK keys are never handled here, so they stay with the UI's own
		/// navigation.
		/// </summary>
		public bool TryExecuteByKeycode(MyKeycode key, bool isDown, bool playback) {
			if (key == MyKeycode.Unknown)
				return false;
			if (MyKeycodes.IsArrowKeyAndPage(key))
				return false;
			if (MyKeycodes.IsBackKey(key))
				return false;
			if (MyKeycodes.IsOKKey(key))
				return false;
			foreach (BaseAction a in _ActionsList) {
				// Outside playback, only actions flagged bGoodForNotPlayback are eligible.
				if ((playback || a.bGoodForNotPlayback) && a.IsGoodKeyCode(key)) {
					// A key release on a bound key still returns true, so the release is consumed
					// but nothing runs.
					if (isDown) {
						ProgDvbCommon.UILog.Log(" >Actions " + a.GetCaption());
						a.Execute(null);
					}
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Returns "" when the action is not in the list.
		/// </summary>
		public string GetActionCaption(EAction ac) {
			foreach (BaseAction a in _ActionsList) {
				if (a.GetID() == ac)
					return a.GetCaption();
			}
			return "";
		}

		/// <summary>
		/// Maps D-pad left and right to an action chosen by UIOptions.LeftRightActions; for
		/// example, with Volume, left means VolumeDown. Any other key, or an unlisted option value,
		/// leaves None and returns false. The result tells whether a mapping exists, not whether
		/// Execute found that action.
		/// </summary>
		public bool DoFirstLeftRight(MyKeycode code) {
			EAction act = EAction.None;
			switch (code) {
			case MyKeycode.DpadLeft:
				switch (UIOptions.LeftRightActions) {
				case UIOptions.ELeftRightActions.Zoom:
					act = EAction.ZoomOut;
					break;
				case UIOptions.ELeftRightActions.Volume:
					act = EAction.VolumeDown;
					break;
				case UIOptions.ELeftRightActions.List_Properties:
					act = EAction.ChannelList;
					break;
				case UIOptions.ELeftRightActions.Timeshift:
					act = EAction.TimeShiftLeft;
					break;
				}
				break;

			case MyKeycode.DpadRight:
				switch (UIOptions.LeftRightActions) {
				case UIOptions.ELeftRightActions.Zoom:
					act = EAction.ZoomIn;
					break;
				case UIOptions.ELeftRightActions.Volume:
					act = EAction.VolumeUp;
					break;
				case UIOptions.ELeftRightActions.List_Properties:
					act = EAction.ContextMenu;
					break;
				case UIOptions.ELeftRightActions.Timeshift:
					act = EAction.TimeShiftRight;
					break;
				}
				break;
			}

			if (act != EAction.None) {
				Execute(act);
				return true;
			}

			return false;
		}

		/// <summary>
		/// InitList must come before Load, because Load matches saved entries to the actions
		/// already in the list.
		/// </summary>
		public void Init() {
			if (_ActionsList.Count == 0) InitList();
			Load();
		}

		/// <summary>
		/// Restores the keys captured by the last SaveBackup, then republishes the bound key list.
		/// With no snapshot, only the republish happens.
		/// </summary>
		public void LoadBackup() {
			foreach (BaseAction a in _BackupTable.Keys) {
				BackupKeys k = _BackupTable[a];
				a.SimpleSetBindUserKey(k.UserKey, k.OsKey, k.RcKey);
			}
			UpdateKeysCodes();
		}
		/// <summary>
		/// Snapshots each action's user, OS and RC keys, keyed by the action instance itself.
		/// </summary>
		public void SaveBackup() {
			_BackupTable.Clear();
			foreach (BaseAction a in _ActionsList) {
				_BackupTable[a] = new BackupKeys(a);
			}
		}

		class BackupKeys {
			public MyKeycode UserKey;
			public MyKeycode OsKey;
			public string RcKey;
			public BackupKeys(BaseAction a) {
				UserKey = a.BindUserKey;
				OsKey = a.BindKey_OS;
				RcKey = a.RcKey;
			}
		}
		/// <summary>
		/// Holds one snapshot per action object, and each SaveBackup replaces it completely.
		/// </summary>
		Dictionary<BaseAction, BackupKeys> _BackupTable = new Dictionary<BaseAction, BackupKeys>();

		//File
		static string FILE_NAME = "ActionsKeys.bin";
		/// <summary>
		/// Both signatures are five ASCII characters, so Load reads FILE_SIGN.Length bytes and can
		/// recognize either one.
		/// </summary>
		static string FILE_SIGN_A = "keysA";
		static string FILE_SIGN = "keysB";

		/// <summary>
		/// File layout: signature bytes, an int count, then per action a packed ulong followed by
		/// the RC key as a short character count and UTF-16 bytes.
		/// </summary>
		public void Save() {
			PclFile f = CPC.Helpers.MyFolders.GetDataPath().OpenFileInfo(FILE_NAME);

			int cnt = _ActionsList.Count;
			Stream s = null;
			BinaryWriter bw = null;
			try {
				System.Text.UnicodeEncoding ue = new System.Text.UnicodeEncoding();
				s = f.OpenOrCreateStreamForWrite();
				bw = new BinaryWriter(s);
				// The signature goes out as raw bytes with no length prefix; Load reads back
				// exactly that many bytes.
				bw.Write(System.Text.Encoding.UTF8.GetBytes(FILE_SIGN));
				bw.Write(cnt);
				for (int i = 0; i < cnt; i++) {
					BaseAction a = _ActionsList[i];
					// ID in bits 48 to 63, OS key in bits 16 to 31, user key in bits 0 to 15. For
					// example, ID 3, OS key 0x41 and user key 0x20 give 0x0003000000410020.
					ulong v = ((ulong)a.GetID())<<48;
					v |= ((ulong)a.BindUserKey) | (((ulong)a.BindKey_OS)<<16);
					bw.Write(v);
					string s2 = a.RcKey;
					// The length is in characters, and UTF-16 writes two bytes per character,
					// which is why Load doubles it.
					bw.Write((short)s2.Length);
					if (s2.Length > 0)
						bw.Write(ue.GetBytes(s2));
				}
			}
			catch(Exception ex) {
				// Errors are only logged, so a failed save can leave a partly written file.
				ChList.ChannelList.g_Log.WriteLine("ActionsSave Exeption " + ex.ToString());
			}
			finally {
				// The writer is disposed before the stream is closed, then the file is told its
				// last stream is closed. Errors during this cleanup are swallowed.
				try {
					if (bw != null) bw.Dispose();
					if (s != null) {
						s.Close();
						f.AfterCloseLastStream();
					}
				}catch {}
			}
		}
		public void Reload() {
			Load();
		}
		/// <summary>
		/// A missing file or an unknown signature leaves all bindings unchanged. Any read error
		/// stops the loop quietly, and entries applied before it are kept.
		/// </summary>
		void Load() {
			PclFile f = CPC.Helpers.MyFolders.GetDataPath().OpenFileInfo(FILE_NAME);
			Stream s = null;
			BinaryReader br = null;
			try {
				System.Text.UnicodeEncoding ue = new System.Text.UnicodeEncoding();
				if (f.IsExists()) {
					s = f.OpenExistsStreamForRead();
					br = new BinaryReader(s);
					string sign = System.Text.Encoding.UTF8.GetString(br.ReadBytes(FILE_SIGN.Length));
					// "keysA" files carry no RC key and no usable OS key per entry; only the user
					// key is read from them.
					bool old_format = (sign == FILE_SIGN_A);
					if (sign == FILE_SIGN || old_format) {
						int cnt = br.ReadInt32();
						for (int i = 0; i < cnt; i++) {
							ulong v = br.ReadUInt64();
							EAction act_id = (EAction)(v>>48);

							string rckey;
							MyKeycode k2;
							BaseAction a = FindAction(act_id);
							// For old files, the action's current OS and RC keys are passed back
							// unchanged.
							if (old_format) {
								if (a != null) {
									rckey = a.RcKey;
									k2 = a.BindKey_OS;
								} else {
									rckey = "";
									k2 = MyKeycode.Unknown;
								}
							} else {
								k2 = (MyKeycode)((v>>16) & 0xFFFF);
								// For example, a stored count of 2 reads 4 bytes, such as the
								// UTF-16 bytes of "ok".
								int len = br.ReadInt16() * 2;
								rckey = (len == 0) ? string.Empty : ue.GetString(br.ReadBytes(len));
							}
							// Entries for unknown IDs are skipped, but their RC key bytes were
							// already read, so the stream stays aligned for the next entry.
							if (a != null) {
								MyKeycode k1 = (MyKeycode)(v & 0xFFFF);
								a.SetBindUserKey(k1, k2, rckey);
							}
						}
					}
				}
			}
			catch {
			}
			finally {
				if (br != null) br.Dispose();
				if (s != null) {
					s.Dispose();
					f.AfterCloseLastStream();
				}
			}
			// Runs even when the file is missing or reading failed, so MyKeycodes always gets the
			// bindings currently held.
			UpdateKeysCodes();
		}
		/// <summary>
		/// The shared instance is built when the type initializes, but its list stays empty until
		/// Init is called.
		/// </summary>
		static public ActionsManager _m = new ActionsManager();

		/// <summary>
		/// Collects every OS and user key that is not Unknown. The list can hold duplicates when
		/// actions share a key.
		/// </summary>
		public void UpdateKeysCodes() {
			List<MyKeycode> l = new List<MyKeycode>();
			foreach(BaseAction a in _ActionsList) {
				if (a.BindKey_OS != MyKeycode.Unknown) {
					l.Add(a.BindKey_OS);
				}
				if (a.BindUserKey != MyKeycode.Unknown) {
					l.Add(a.BindUserKey);
				}
			}
			MyKeycodes.UpdateBindedList(l);
		}
	}

} 
