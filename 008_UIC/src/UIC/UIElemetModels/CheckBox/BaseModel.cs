using UIC.LeftMenuPages;



namespace UIC.UIElemetModels.CheckBox
{
    /// <summary>
    /// Base class for the checkbox models. It creates a check panel view in the given group, or in
    /// the root group when none is given, and fills it from virtual hooks for the value, caption
    /// and tooltip. Enable, visibility and focus calls are forwarded to that view. Values come in
    /// through GetValue and go back out through GetValueFromUI, which subclasses read in OnOK. A
    /// saved state bundle, when the context has one, takes priority over GetValue for the shown
    /// value.
    /// </summary>
    public class BaseModel : UIElemetBaseModel
    {
        private ICheckPanelView _View;
        private MyBundle _State;

        public BaseModel(LeftMenuPageModelContext context, IGroup group = null)
            :base(context)
        {
            _State = context.State;
            if (group == null) group = context.Creater.RootGroup;

            _View = context.Creater.CreateCheckPanelView(group, this);
            // The overridden hooks run here inside the base constructor, before any subclass
            // constructor body. Overrides must not depend on fields that the subclass sets itself.
            // A bundle entry under GetValueName wins, and GetValue is only its default.
            _View.ICheckPanelView_SetValue(_State == null ? GetValue() : _State.GetBoolean(GetValueName(), GetValue()));
            _View.ICheckPanelView_SetText(GetCaption());

            UpdateTooltip();
        }

        /// <summary>
        /// Uses the same source as the constructor, so a bundle entry still takes priority over a
        /// newer GetValue result.
        /// </summary>
        protected void UpdateValue()
        {
            _View.ICheckPanelView_SetValue(_State == null ? GetValue() : _State.GetBoolean(GetValueName(), GetValue()));
        }

        public override void OnChangeLocalization()
        {
            _View.ICheckPanelView_SetText(GetCaption());
            _View.ICheckPanelView_SetToolTip(GetToolTip());
        }

        public void UpdateCaption()
        {
            _View.ICheckPanelView_SetText(GetCaption());
        }

        public void UpdateTooltip()
        {
            _View.ICheckPanelView_SetToolTip(GetToolTip());
        }

        public void SetVisible(bool v)
        {
            _View.ICheckPanelView_SetVisible(v);
        }

        public void RequestForcus()
        {
            _View.ICheckPanelView_RequestFocus();
        }

        public void Enable(bool en)
        {
            _View.ICheckPanelView_Enable(en);
        }

        public override void OnSaveInstanceState(MyBundle state)
        {
            // Saves what the box shows now, not the stored option, so an unconfirmed change
            // survives being recreated. Models that return the same GetValueName overwrite each
            // other's entry.
            state.PutBoolean(GetValueName(), _View.ICheckPanelView_GetValue());
        }

        public bool GetValueFromUI()
        {
            return _View.ICheckPanelView_GetValue();
        }

        protected virtual string GetToolTip()
        {
            return null;
        }

        protected virtual bool GetValue()
        {
            return false;
        }

        protected virtual string GetValueName()
        {
            return "";
        }

        protected virtual string GetCaption()
        {
            return "";
        }

        /// <summary>
        /// Does nothing here. The overrides in HiContrastFocusOptions, UseChromecast and
        /// UseProgEngine apply or forward the new state.
        /// </summary>
        public virtual void OnChanged(bool v)
        {
        }
    }
}
