/*
 * Model for a URL or path row with a caption and description. Clicking it opens a list of ways to
 * fill the value: edit in place, pick a file, take the clipboard's line, take a line from a text
 * file, an optional extra item, then any preset cases given at creation. Each choice ends by
 * writing into the view, except Edit, which asks the view to start text entry, and the extra item,
 * which calls its handler. Text changes reach TextChanged through OnTextChange, and state is saved
 * under stateName.
 */
#region using
using System;
using System.Collections.Generic;
using System.Text;
using CPC;
using NoPCL;
using Tools;
using UIC.LeftMenuPages;
using CPC.Actions;
using CPC.UI;
using CPC.Engines;
using BaseEngine;


#endregion
namespace UIC.UIElemetModels
{
    public class UrlPanelModel : UIElemetBaseModel
	{
		#region public types
		public delegate void TextChangedEventHandler(UrlPanelModel sender, string text);
		#endregion public types
		#region private fields
		private string m_StateSaveName = null;
        private System.Collections.Generic.List<string> _Cases;
        private IOptionsUrlPanelView _View;
        private EventHandler _AdditionItemClick;
        private string _AdditionItemCaption = null;

        #endregion private fields
        #region public fields
        public TextChangedEventHandler TextChanged = null;
		#endregion public fields
		#region Constructor
		public UrlPanelModel(LeftMenuPageModelContext context, IGroup group, string caption, string value, string description, string stateName, System.Collections.Generic.List<string> casesOrNull)
            : base(context)
		{
            _View = context.Creater.CreateUrlPanelView(group, this);
			_Cases = casesOrNull;
            m_StateSaveName = stateName;
            // Without state the given value is shown; with state, the saved string is read with an
            // empty default, so the given value is used only when there is no state.
            _View.IOptionsUrlPanelView_SetValue(context.State == null ? value : context.State.GetString(m_StateSaveName, ""));
            _View.IOptionsUrlPanelView_SetCaption(caption);
            _View.IOptionsUrlPanelView_SetDescription(description);
		}
        /// <summary>
        /// Only one extra item is kept, and a later call replaces both caption and handler; it is
        /// listed after the fixed items and before the cases.
        /// </summary>
        public void AddAdditionItem(string cap, EventHandler ev)
        {
            _AdditionItemCaption = cap;
            _AdditionItemClick = ev;
        }
        public void OptionsUrlPanel_Click(bool needEdit)
        {
            List<string> items = new List<string>();
            // Item order matters: the switch below maps positions to actions, and Edit is present
            // only when needEdit is true.
            if (needEdit) items.Add(Loc.GetString("Edit"));
            items.Add(Loc.GetString("Select file"));
            items.Add(Loc.GetString("From clipboard"));
            items.Add(Loc.GetString("From text file"));
            if (_AdditionItemCaption != null)
                items.Add(_AdditionItemCaption);
            // Index of the first preset case, or -1 when there are none; with needEdit true and no
            // extra item it is 4.
            int firstUrl = -1;
            if (_Cases != null && _Cases.Count > 0)
            {
                firstUrl = items.Count;
                items.AddRange(_Cases);
            }
            UicApi.Owner.ShowCustomListDlg(items, -1, null, delegate (int selected)
            {
                string curr = _View.IOptionsUrlPanelView_GetValue();
                // A URL is no starting point for the file dialog, so the dialog then opens with an
                // empty path.
                if (MyUrl.IsUrlStrict(curr))
                    curr = "";
                // Any choice from the cases replaces the value directly and skips the switch.
                if (firstUrl >= 0 && selected >= firstUrl)
                {
                    _View.IOptionsUrlPanelView_SetValue(items[selected]);
                    return;
                }
                // Without Edit every position is one lower, so adding 1 makes act match the case
                // labels: with needEdit false, position 0 (Select file) becomes 1, and the extra
                // item at position 3 becomes 4.
                int act = selected;
                if (!needEdit)
                    act += 1;
                switch (act)
                {
                    case 0: // Edit
                        _View.IOptionsUrlPanelView_DoEnterText();
                        break;
                    case 1: // SelectFromFile
                        UicApi.Owner.SelectFileDlg(curr, "*.*", delegate (string newFN)
                        {
                            _View.IOptionsUrlPanelView_SetValue(newFN);
                        }, false);
                        break;
                    case 2: // FromClipboard
                        string f = UicApi.Owner.GetOSDepended().GetClipboardLine();
                        // An empty clipboard line leaves the value unchanged and beeps instead.
                        if (!string.IsNullOrEmpty(f))
                        {
                            _View.IOptionsUrlPanelView_SetValue(f);
                        }
                        else
                            UicApi.Owner.MessageBeep();
                        break;
                    case 3: // FromTextFile
                        UicApi.Owner.SelectFileDlg(UIOptions.LastTextFileForSource, "*.txt", delegate (string newFN)
                        {
                            string[] all = null;
                            // Any exception while opening or reading leaves all null, which shows
                            // the same error as a missing or empty file.
                            try
                            {
                                PclFile f1 = API.Owner.File_FromUri(newFN);
                                if (f1.IsExists())
                                    all = f1.ReadAllLines(null);
                            }
                            catch
                            {
                            }
                            if (all == null || all.Length == 0)
                                PopupDialogs.MessageBox.ShowErrorMessageBox(Loc.GetString("Some file error"));
                            else
                            {
                                // The file is remembered as the next starting point only when it
                                // gave lines.
                                UIOptions.LastTextFileForSource = newFN;
                                // items is reused for the second dialog, so selLine indexes the
                                // file's lines, not the original menu.
                                items.Clear();
                                items.AddRange(all);
                                UicApi.Owner.ShowCustomListDlg(items, -1, null, delegate (int selLine)
                                {
                                    _View.IOptionsUrlPanelView_SetValue(items[selLine]);
                                }, false);
                            }
                        }, true);
                        break;
                    case 4: // Any
                        if (_AdditionItemClick != null)
                            _AdditionItemClick(this, null);
                        break;
                }
            }, true);
        }
        public void OnTextChange(string s)
        {
            // TextChanged is a plain delegate field; assigning it replaces any earlier handler,
            // and while it is null nothing is reported.
            if (TextChanged != null)
                TextChanged(this, s);
        }
        public override void OnChangeLocalization()
        {
        }
        public void Enable(bool en)
        {
            _View.IOptionsUrlPanelView_SetEnabled(en);
        }
        public void SetUIValue(string s)
        {
            _View.IOptionsUrlPanelView_SetValue(s);
        }
        public override void OnSaveInstanceState(MyBundle state)
        {
            // Stores the shown text under the stateName given at construction.
            state.PutString(m_StateSaveName, GetValueFromUI());
        }
        public string GetValueFromUI()
        {
            return _View.IOptionsUrlPanelView_GetValue();
        }
        public void SetMinWidthID(ESetMinWidthIDParam param)
        {
            _View.IOptionsUrlPanelView_SetMinWidthID(param);
        }
        #endregion Constructor
    }
}
