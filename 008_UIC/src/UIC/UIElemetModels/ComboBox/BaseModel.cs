/*
 * Abstract base for combo-box option models. A subclass constructor calls CreateView, which builds
 * the view in a group, seeds it from saved page state when present or from GetValue otherwise, and
 * sets the caption and tooltip. OnShowPopupDialog asks OpenPopupMenuHelper for the choices and the
 * index to highlight, shows a list dialog, and puts the picked text into the view. OnOK in each
 * subclass later maps that text back to a setting. Every member that touches _View needs
 * CreateView to have run first.
 */
using System.Collections.Generic;
using System.Text;
using CPC;
using static CPC.CpcApi;
using UIC.LeftMenuPages;
using UIC.UIElemetModels.CheckBox;

namespace UIC.UIElemetModels.ComboBox
{
    public abstract class BaseModel : TextBoxBaseModel
    {
        private ITextBoxBaseView _View;
        protected abstract string GetValue();
        protected abstract string GetCaption();

        public BaseModel(LeftMenuPageModelContext context) : base(context)
        {
        }

        protected void CreateView(LeftMenuPageModelContext context , IGroup group = null)
        {
            if (group == null) group = context.Creater.RootGroup;
            _View = context.Creater.CreateComboBoxView(group, this);
            // Saved state wins over the live setting: when a bundle is present, its entry under
            // GetValueName is shown, and GetValue is used only as the default when that key is
            // absent.
            _View.SetValue(context.State == null ? GetValue() : context.State.GetString(GetValueName() , GetValue()));
            _View.SetCaption(GetCaption());
            _View.SetTooltip(GetToolTip());
        }
        protected void UpdateTooltip()
        {
            _View.SetTooltip(GetToolTip());
        }
        protected void SetValue(string s)
        {
            _View.SetValue(s);
        }

        bool _bVisible = true;
        public bool IsVisible()
        {
            return _bVisible;
        }
        public void SetVisible(bool v)
        {
            _bVisible = v;
            _View.SetVisible(v);
        }
        public void SetMinWidthID(ESetMinWidthIDParam param)
        {
            _View.SetMinWidthID(param);
        }
        public void UpdateCaption()
        {
            _View.SetCaption(GetCaption());
        }
        public override void OnChangeLocalization()
        {
            _View.SetCaption(GetCaption());
            _View.SetTooltip(GetToolTip());
        }
        public void Enable( bool en)
        {
            _View.SetEnabled(en);
        }
        protected void CreatePropertiesButton(SimpleHandler ev)
        {
            _View.ComboBox_CreatePropertiesButton(ev);
        }
        public override void OnSaveInstanceState(MyBundle state)
        {
            state.PutString(GetValueName(), _View.GetValue());
        }
        protected string GetValueFromUI()
        {
            return _View.GetValue();
        }
        protected virtual string GetToolTip()
        {
            return null;
        }
        protected virtual string GetValueName()
        {
            return "";
        }
        protected virtual void OnChanged(string v)
        {
        }
        protected virtual bool IsPossibleForSelection(string v)
        {
            return true;
        }
        public override void OnShowPopupDialog()
        {
            var ll = new List<string>();
            // This stays -1 and is passed to the dialog as -1 when the helper finds no matching
            // entry.
            int current = -1;
            OpenPopupMenuHelper(_View.GetValue(), ll , ref current);
            UicApi.Owner.ShowCustomListDlg(ll, current, GetCaption(), (index) =>
            {
                if(IsPossibleForSelection(ll[index]))
                    _View.SetValue( ll[index]);
                // OnChanged runs even when IsPossibleForSelection rejects the text and the view
                // keeps its old value.
                OnChanged(ll[index]);
            });
        }
        public virtual void OpenPopupMenuHelper(string currentValue , List<string> list , ref int current)
        {
        }
    }
}
