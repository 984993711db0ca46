/*
 * Normalizes incoming keys and holds the recording actions. Update folds gamepad, TV-remote and
 * alternative keys into Menu, Enter, Back, PageUp and PageDown, but keys listed in _BindedKeys
 * pass through unchanged. IsMenuKey, IsBackKey and IsOKKey apply the same rule as tests. That
 * exception needs UpdateBindedList to have been called, since until then the list is empty and
 * every alternative key is mapped. StartRecord, StopRecord and SwitchRecord start or stop
 * recording on the current graph, with SwitchRecord choosing between the other two through
 * ActionsManager.
 */
using System;
using System.Collections.Generic;
using System.Text;

using CPC;
using CPC.Actions;
using CPC.UI;
using CPC.Customization;
using ProgDvbCommon.Actions;
using CPC.Engines;

namespace CPC.Actions
{
    public class MyKeycodes
    {
        /// <summary>
        /// Returns true when the owner hid the on-screen keyboard; Update then turns the back key
        /// into Unknown.
        /// </summary>
        public static bool OnBackGlobalFunction()
        {

            if (CpcApi.Owner.HideKeyboardIfNeed())
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Menu always counts. The alternative menu keys count only while they are not bound to an
        /// action, which BinarySearch on the sorted list decides.
        /// </summary>
        public static bool IsMenuKey(MyKeycode key)
        {
            if (key == MyKeycode.Menu) return true;
            if (key == MyKeycode.TvContentsMenu || key == MyKeycode.TvMediaContextMenu || key == MyKeycode.ButtonY)
            {
                if (_BindedKeys.BinarySearch(key) < 0) return true;
            }
            return false;
        }
        public static bool IsBackKey(MyKeycode key)
        {
            if (key == MyKeycode.Back || key == MyKeycode.Escape) return true;
            if (key == MyKeycode.ButtonSelect || key == MyKeycode.ButtonB || key == MyKeycode.XButton2)
            {
                if (_BindedKeys.BinarySearch(key) < 0) return true;
            }


            return false;
        }

        public static bool IsOKKey(MyKeycode key)
        {
            if (key == MyKeycode.Enter || key == MyKeycode.DpadCenter) return true;
            if (key == MyKeycode.ButtonThumbr || key == MyKeycode.ButtonA)
            {
                if (_BindedKeys.BinarySearch(key) < 0) return true;
            }
            return false;
        }

        public static bool IsArrowKey2(MyKeycode key)
        {
            return key == MyKeycode.DpadLeft || key == MyKeycode.DpadUp || key == MyKeycode.DpadRight || key == MyKeycode.DpadDown;
        }
        public static bool IsArrowKeyAndPage(MyKeycode key)
        {
            return key == MyKeycode.DpadLeft || key == MyKeycode.DpadUp || key == MyKeycode.DpadRight || key == MyKeycode.DpadDown ||
                key == MyKeycode.PageDown || key ==  MyKeycode.PageUp;
        }

        /// <summary>
        /// This has a side effect: a back key may hide the on-screen keyboard through
        /// OnBackGlobalFunction and come back as Unknown. A second call for the same event would
        /// then return Back.
        /// </summary>
        public static MyKeycode Update(MyKeycode key)
        {
            // Unknown is excluded because the page actions' user bindings start as Unknown;
            // without the check, Unknown would map to PageDown. The page bindings are tested
            // before the switch, so a key bound to PageUp or PageDown wins over its Back or Enter
            // meaning.
            if (key != MyKeycode.Unknown)
            {
                if (key == PageDown.StaticKeyOS) return MyKeycode.PageDown;
                if (key == PageDown.StaticKeyUser) return MyKeycode.PageDown;
                if (key == PageUp.StaticKeyOS) return MyKeycode.PageUp;
                if (key == PageUp.StaticKeyUser) return MyKeycode.PageUp;
            }

            switch (key) 
            {
                case MyKeycode.Menu:
                case MyKeycode.ButtonY:
                case MyKeycode.TvContentsMenu:
                case MyKeycode.TvMediaContextMenu:
                    if (_BindedKeys.BinarySearch(key) < 0) return MyKeycode.Menu;
                    break;

                // The D-pad centre becomes Enter in every case, with no binding check.
                case MyKeycode.DpadCenter:
                    return MyKeycode.Enter;

                case MyKeycode.ButtonA:
                case MyKeycode.ButtonThumbr:
                    // Example: with _BindedKeys holding only ButtonA, ButtonA is returned
                    // unchanged while ButtonThumbr becomes Enter.
                    if (_BindedKeys.BinarySearch(key) < 0) return MyKeycode.Enter;
                    break;

                case MyKeycode.XButton2:
                    // XButton2 means Back only on the Window platform and only when it is unbound.
                    // On other platforms it passes through unchanged.
                    if (Customization.GlobalUI.CpcPlatform == Customization.ECpcPlatform.Window)
                    {
                        if (_BindedKeys.BinarySearch(key) >= 0) return key;
                        return MyKeycode.Back;
                    }
                    break;

                case MyKeycode.Back:
                case MyKeycode.Escape:
                    // Back and Escape are never filtered by bindings: they become Unknown if the
                    // keyboard was hidden, otherwise Back.
                    if (!OnBackGlobalFunction())  return MyKeycode.Back;
                    return MyKeycode.Unknown;

                case MyKeycode.ButtonB:
                case MyKeycode.ButtonSelect:
                    // Unbound ButtonB and ButtonSelect act like Back, including the keyboard
                    // check; bound ones fall through unchanged.
                    if (_BindedKeys.BinarySearch(key) < 0)
                    {
                        if (OnBackGlobalFunction())  return MyKeycode.Unknown;
                        return MyKeycode.Back;
                    }
                    break;
                    
                default:
                    return key;
            }
            return key;
        }
        static List<MyKeycode> _BindedKeys = new List<MyKeycode>();
        /// <summary>
        /// Replaces the list and sorts it, which the BinarySearch calls above require. Duplicate
        /// keys still give a non-negative search result.
        /// </summary>
        public static void UpdateBindedList(List<MyKeycode> codes)
        {
            _BindedKeys.Clear();
            _BindedKeys.AddRange(codes);
            _BindedKeys.Sort();
        }

        /// <summary>
        /// Assumes D0 to D9 and A to Z form contiguous ascending runs in MyKeycode. Example: D7
        /// gives "7", and C, two past A, gives 65 + 2 = 67, which is "C"; letters are always
        /// uppercase. Any other key gives an empty string.
        /// </summary>
        public static string KeyCode2Char(MyKeycode key)
        {
            if (key >= MyKeycode.D0 && key <= MyKeycode.D9)
            {
                return (((int)key - (int)MyKeycode.D0)).ToString();
            }
            if (key >= MyKeycode.A && key <= MyKeycode.Z)
            {
                return char.ConvertFromUtf32((65 + (int)key - (int)MyKeycode.A));
            }
            return "";
        }
    }
    public class StartRecord : BaseAction
    {
        public StartRecord()
        {
            // R is the default only on Android; on other platforms no user key is bound.
            _BindKey_User = (Customization.GlobalUI.CpcPlatform == Customization.ECpcPlatform.Android) ?
                MyKeycode.R : MyKeycode.Unknown;
   
        }

        public override string GetCaption() { return Loc.GetString("Action_StartRecord"); }

        public override EAction GetID() { return EAction.StartRecord; }

        public override EActionType GetActionType()
        {
            return EActionType.RecordOptions;
        }
		public override string GetECommandString()
        {
            return "StartRecord";
        }
        public override void Execute(string prm)
        {
            // The recording runs on the UI thread through Threads_UIRun. prm is the requested file
            // name, and Record may rewrite it through ref, so the error text shows the final name.
            CpcApi.Owner.Threads_UIRun(
            () =>
            {
                // Starts as GraphNotStarted so that the error message below still appears when
                // there is no current graph.
                BaseEngine.ERecordResult rr = BaseEngine.ERecordResult.GraphNotStarted;
                string fname = prm;
                BaseXtvGraph g = Engines.Main.GetCurrentGraph();
                if (g != null)
                {
                    BaseEngine.RecordProcessID m = ProgDvbCommon.ActionsFunctions.Record( false, g, ref fname, DateTime.MinValue, BaseEngineCP.ESchedulerCommand.None, UIOptions.RecordFormat, out rr);
  					// The process id is stored on the graph as the manual recording; StopRecord
  					// clears it.
  					g.m_ManualRecordProcessID = m;
                }

                // ErrorReadOnlyDevice, like Ok, gets no message here.
                if (rr != BaseEngine.ERecordResult.Ok && rr != BaseEngine.ERecordResult.ErrorReadOnlyDevice)
                {
                    OnRecordErrorMessag(rr, fname);
                }
            });
        }
        public static void OnRecordErrorMessag(BaseEngine.ERecordResult rr, string fname)
        {
            if (rr == BaseEngine.ERecordResult.Ok) return;
            if (rr == BaseEngine.ERecordResult.ErrorePath)
            {
                CpcApi.UICOwner.MessageBox_Error(Loc.GetString("Caption_Error"), GetRecordErrorText(rr, fname));
            }
            else
            {
                CpcApi.UICOwner.MessageBox_Error(Loc.GetString("Caption_Error"), GetRecordErrorText(rr, fname));
            }
        }
        /// <summary>
        /// Example: ErrorePath with fname "a.ts" gives the Record_Error text, then the
        /// Record_AccessError text appended directly, then a newline and a.ts. An empty or null
        /// name adds nothing.
        /// </summary>
        public static string GetRecordErrorText(BaseEngine.ERecordResult rr, string fname)
        {
            string s = Loc.GetString("Record_Error");
            if (rr == BaseEngine.ERecordResult.ErrorePath)
            {
                s += Loc.GetString("Record_AccessError");
            }
            if (!String.IsNullOrEmpty(fname)) s = s + "\n" + fname;
            return s;
        }
    }
    class StopRecord : BaseAction
    {
        public StopRecord()
        {
            _BindKey_User = MyKeycode.Unknown;
        }

        public override string GetCaption() { return Loc.GetString("Action_StopRecord"); }

        public override EAction GetID() { return EAction.StopRecord; }

        public override EActionType GetActionType()
        {
            return EActionType.RecordOptions;
        }
		public override string GetECommandString()
        {
            return "StopRecord";
        }
        public override void Execute(string prm)
        {
            BaseXtvGraph g = Engines.Main.GetCurrentGraph();
            if (g != null)
            {
                // Stops the recording the graph reports and clears the manual process id. With no
                // graph, or no recording, nothing happens.
                BaseEngine.RecordProcessID m = g.IsAnyRecordingInGraph();
                if (m != null)
                {
                    m.Stop();
                    g.m_ManualRecordProcessID = null;
                }
            }
        }
    }
    class SwitchRecord : BaseAction
    {
        public SwitchRecord()
        {
			// On Android only the media record key is bound, as the user key. On other platforms R
			// is the user key and the media record key is the OS key.
			if(Customization.GlobalUI.CpcPlatform == Customization.ECpcPlatform.Android)
			{
			_BindKey_User = MyKeycode.MediaRecord;
			}else
			{			
            _BindKey_User = MyKeycode.R;
			_BindKey_OS = MyKeycode.MediaRecord;
			}
			_RcKey = "Record";			
        }

        public override string GetCaption() { return Loc.GetString("Action_Record"); }

        public override EAction GetID() { return EAction.SwitchRecord; }

        public override EActionType GetActionType()
        {
            return EActionType.RecordOptions;
        }
		public override string GetECommandString()
        {
            return "Record";
        }		
        public override void Execute(string prm)
        {
            BaseXtvGraph g = Engines.Main.GetCurrentGraph();
            // A missing graph counts as not recording, so the switch then starts a recording. Both
            // branches dispatch through ActionsManager by action id, so the StartRecord and
            // StopRecord code above does the work.
            BaseEngine.RecordProcessID m = g == null ? null : g.IsAnyRecordingInGraph();
            if (m != null)
            {
                ActionsManager._m.Execute(EAction.StopRecord);
            }
            else
            {
                ActionsManager._m.Execute(EAction.StartRecord);
            }
        }
    }
}
