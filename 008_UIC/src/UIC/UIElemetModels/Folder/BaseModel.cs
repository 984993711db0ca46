/*
 * Binds a folder-path row to a view from context.Creater. The constructor sets the localized
 * caption and tooltip, then shows one of two values: the value saved in context.State under
 * GetValueName, or GetValue when there is no state. The browse button opens a folder picker; its
 * result replaces the shown path and calls OnChangePath. OnSaveInstanceState stores the shown path
 * under the same name.
 */
using CPC.Actions;
using System;
using System.Text;

using CPC;

using CPC.Engines;
using Tools;
using UIC.LeftMenuPages;
using UIC.UIElemetModels.Folder;

namespace UIC.UIElemetModels.Folder
{
	public class BaseModel : UIElemetBaseModel
	{
		IFolderView _View;
		String _Caption;
		String _Description;
		public BaseModel(LeftMenuPageModelContext context, IGroup group, String caption, String description)
            : base(context)
		{
			_View = context.Creater.CreateFolderView(group, this);
			_Caption = caption;
			_Description = description;
			OnChangeLocalization();
			String curr = context.State == null ? GetValue() : context.State.GetString(GetValueName(), GetValue());
			_View.SetValue(curr);
		}
		public override void OnChangeLocalization()
		{
			_View.SetCaption(Loc.GetString(_Caption));
			// An empty or null description gives an empty tooltip without a localization lookup.
			_View.SetTooltip(String.IsNullOrEmpty(_Description) ? "" : Loc.GetString(_Description));
		}
		public void Enable(bool en)
		{
			_View.SetEnabled(en);
		}
		public void SetUIValue(String s)
		{
			_View.SetValue(s);
		}
		protected virtual String GetValue()
		{
			return "";
		}
		protected virtual String GetValueName()
		{
			return "";
		}

        public void BrowserButton_Click()
		{
			String curr = _View.GetValue();
			// A value that passes the strict URL check is not a usable start folder, so the picker
			// opens with an empty path.
			if (MyUrl.IsUrlStrict(curr))
				curr = "";
			UicApi.Owner.SelectFolder(curr, delegate (String f)
			{
				_View.SetValue(f);
				OnChangePath();
			});
		}

        protected virtual void OnChangePath()
        {
        }

        public override void OnSaveInstanceState(MyBundle state)
		{
			state.PutString(GetValueName(), GetValueFromUI());
		}
		public String GetValueFromUI()
		{
			return _View.GetValue();
		}
		protected virtual String GetCaption(int v)
		{
			return "";
		}
	}
}
