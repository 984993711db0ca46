/*
 * Model for a text box row: its text starts from the value saved in context.State under stateName,
 * or from defValue when there is no state, and it is saved back under the same name. Text changes
 * reach the public TextChanged delegate through OnTextChanged; the remaining methods forward to
 * the view.
 */
using CPC;
using CPC.Actions;
using CPC.UI;
using System.Text;
using UIC.LeftMenuPages;
using UIC.UIElemetModels.DateTimePicker;
using UIC.UIElemetModels.NumberUpDownPanel;

namespace UIC.UIElemetModels
{
    public class TextBoxModel : TextBoxBaseModel
    {
        private ITextBoxBaseView _View;
        public delegate void TextChangedEventHandler(TextBoxModel sender);
        private string _StateName;
        public TextChangedEventHandler TextChanged = null;

        public TextBoxModel(LeftMenuPageModelContext context, IGroup group, string caption, string defValue, string stateName)
            : base(context)
        {
            _StateName = stateName;
            _View = context.Creater.CreateTextBoxView(group, this);
            // GetString is given defValue as its fallback when the state has no entry for this
            // name.
            string curr = context.State == null ? defValue : context.State.GetString(_StateName, defValue);
            _View.SetValue(curr);
            _View.SetCaption(caption);
        }
        public void SetDoneAndNextEventFromKeybaord(CpcApi.SimpleHandler ev)
        {
            _View.ITextBox_SetDoneAndNextEventFromKeybaord(ev);
        }

        public void SetMinWidthID(ESetMinWidthIDParam param)
        {
            _View.SetMinWidthID(param);
        }
        public void Enable(bool en)
        {
            _View.SetEnabled(en);
        }
        public void EnabledChangedEvent()
        {
            _View.ITextBox_EnableChangedEvent();
        }
        public override void OnTextChanged()
        {
            // TextChanged is a plain field, not an event, so assigning it replaces any earlier
            // handler; while it is null, text changes go unreported.
            if (TextChanged != null)
                TextChanged(this);
        }
        public override void OnSaveInstanceState(MyBundle state)
        {
            state.PutString(_StateName, GetValueFromUI());
        }
        public string GetValueFromUI()
        {
            return _View.GetValue();
        }
        public void SetVisible(bool v)
        {
            _View.SetVisible(v);
        }

        public void SetUIText(string v)
        {
            _View.SetValue(v);
        }
    }
}
