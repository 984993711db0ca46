/*
 * Edits the key bindings of one action, which are a user key, an OS key and a remote-control key
 * string, in a working copy shown in a three-slot view, and writes them back to the action only in
 * OnOK. OnClick opens the LearnKey dialog with this model, and that dialog drives OnLearnKey,
 * OnLearnRcKey and OnClear.
 */
using CPC;
using CPC.Actions;

namespace UIC.UIElemetModels
{
    public class BindKeyItemModel : UIElemetBaseModel
    {
        internal BaseAction _Action;
        internal MyKeycode _UserKey;
        internal MyKeycode _OsKey;
        internal string _RcKey;

        IBindKeyItemModelOwner _Owner;

        public BindKeyItemModel(LeftMenuPages.LeftMenuPageModelContext context, IGroup group, BaseAction act, IBindKeyItemModelOwner own)
            : base(context)
        {
            // The view is created before UpdateValuesInView runs, since that method writes into
            // it.
            _View = context.Creater.CreateBindKeyView(group, this, act);
            _Action = act;
            _Owner = own;
            _UserKey = act.BindUserKey;
            _OsKey = act.BindKey_OS;
            _RcKey = act.RcKey;
            UpdateValuesInView();

        }

        IBindKeyItemView _View;


        public delegate void TextChangedEventHandler(TextBoxModel sender);
        public TextChangedEventHandler TextChanged;

        /// <summary>
        /// Slot 0 is the user key, 1 the OS key, 2 the remote-control key.
        /// </summary>
        public void UpdateValuesInView()
        {
            _View.SetValue(0, BaseAction.GetKeyCaption(_UserKey));
            _View.SetValue(1, BaseAction.GetKeyCaption(_OsKey));
            _View.SetValue(2, _RcKey);
        }

        public override void OnSaveInstanceState(MyBundle state)
        {
        }

        public void OnClick()
        {
            PopupDialogs.DialogParams p = new PopupDialogs.DialogParams();
            p._BindKeyItemModel = this;
            UicApi.Owner.PopupBaseUIElemetsDlg(PopupDialogs.EUIElementsDialogID.LearnKey, p);
        }

        
        public override void OnOK()
        {
            _Action.SetBindUserKeyAndUpdateCodes( _UserKey, _OsKey, _RcKey);
        }

        public void OnLearnRcKey(string rckey)
        {
            _RcKey = rckey;
            _Owner.ClearForConflicts(_Action, MyKeycode.Unknown, rckey);
            UpdateValuesInView();
        }
        /// <summary>
        /// A key already bound here is ignored. Otherwise an empty user key is filled first and any
        /// later key replaces the OS key; for example, learning A, then B, then C leaves user A and
        /// OS C. The owner then clears the same key from other actions.
        /// </summary>
        public void OnLearnKey(MyKeycode key)
        {
            if (key == _UserKey || key == _OsKey) return;

            if (_UserKey == MyKeycode.Unknown)
            {
                _UserKey = key;
            }
            else
            {
                _OsKey = key;
            }
            _Owner.ClearForConflicts(_Action, key, "");
            UpdateValuesInView();
        }
        /// <summary>
        /// The remote-control key is kept.
        /// </summary>
        public void OnClear()
        {
            _UserKey = MyKeycode.Unknown;
            _OsKey = MyKeycode.Unknown;
            UpdateValuesInView();
        }
    }
}
