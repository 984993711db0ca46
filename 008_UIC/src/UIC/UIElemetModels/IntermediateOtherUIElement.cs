/*
 * Thin models each get a view from the page context's creator at construction and forward
 * visibility, text and value calls to it. PasswordModel picks a localised caption from its type,
 * reads its value from saved page state, and writes it back under the same key. StatusLineModel
 * starts hidden and queues provider scans or guide-link updates as tasks. It attaches to the task
 * report's error and finish events once, to show error text or "Completed", and OnDestroy detaches
 * them. TextBoxBaseModel only offers empty hooks for subclasses.
 */
using System;
using System.Collections.Generic;
using System.Text;
using CPC;
using CPC.UI;
using CPC.UI.MenuPanels;
using UIC.LeftMenuPages;
using UIC.UIManager;
using Providers;
using ExchangeHub;

namespace UIC.UIElemetModels
{
    public class DivLiveModel : UIElemetBaseModel
    {
        private IDivLineView _View;
        public DivLiveModel(LeftMenuPageModelContext context, IGroup group)
            : base(context)
        {
            _View = context.Creater.CreateDivLiveView(group);
        }

        public void SetVisible(Boolean v)
        {
            _View.IDivLineView_SetVisible(v);
        }
    }


    public class LabelModel : UIElemetBaseModel
    {
        private ILabelView _View;
        /// <summary>
        /// All optional flags are passed unchanged to the creator, which builds the label inside
        /// the given group.
        /// </summary>
        public LabelModel(LeftMenuPageModelContext context, IGroup group, string caption, bool captionStyle = false, bool isWrapContent = false, bool isFocusable = false)
            : base(context)
        {
            _View = context.Creater.CreateLabelTextView(group, this, caption, captionStyle, isWrapContent, isFocusable);
        }

        public Boolean IsVisible
        {
            get
            {
                return _View.IsVisible();
            }
        }
        public void SetVisible(Boolean v)
        {
            _View.SetVisible(v);
        }
        public void SetText(String s)
        {
            _View.SetText(s);
        }

        public Object GetView()
        {
            return _View.GetView();
        }

        public void SetErrorColor(bool er = true)
        {
            _View.SetErrorColor(er);
        }
        /// <summary>
        /// Click handlers are registered on the view; the model keeps no copy of them.
        /// </summary>
        public void AddtOnClick(Action ev)
        {
            _View.AddtOnClick(ev);
        }
    }


    public class MenuItemModel : UIElemetBaseModel
    {
        internal IMenuItemPanelView _View;
        /// <summary>
        /// The radio index defaults to -1 and is passed to the view together with the item's
        /// position.
        /// </summary>
        public MenuItemModel(LeftMenuPageModelContext context, int index, MenuPanelItem item, int radioIndexIndex = -1)
            : base(context)
        {
            _View = context.Creater.CreateMenuItemPanelView(this, item, index, radioIndexIndex);
        }

        public void SetVisible(Boolean en)
        {
            _View.SetVisible(en);
        }
        public Boolean IsVisible()
        {
            return _View.IsVisible();

        }
    }




    public class MyGroupModel : UIElemetBaseModel
    {
        IMyGroupView _View;
        public MyGroupModel(LeftMenuPageModelContext context)
            : base(context)
        {
            _View = context.Creater.CreateMyGroupView(this);
        }

        /// <summary>
        /// The group comes from the view, and other element models can be created inside it.
        /// </summary>
        public IGroup GetGroup()
        {
            return _View.IMyGroupView_GetGroup();
        }

        public void RemoveAll()
        {
            _View.IMyGroupView_RemoveAll();
        }
    }






    public class PasswordModel : TextBoxBaseModel
    {
        ITextBoxBaseView _View;
        /// <summary>
        /// The type picks both the caption and the saved-state key.
        /// </summary>
        public enum EType
        {
            Old,
            New,
            Confirm,
            Single,
            ParentSingle

        }
        EType _Type;
        public PasswordModel(LeftMenuPageModelContext context, IGroup group, EType type, string def = "", string tooltip = "")
            : base(context)
        {
            _View = context.Creater.CreatePasswordView(group, this);
            _Type = type;
            // Without page state, def is used. A null from the state becomes an empty string
            // before it reaches the view.
            string v = context.State == null ? def : context.State.GetString(GetValueName(), def);
            _View.SetValue(v==null ? "" : v);
            string setCaption = "";

            // Every enum value has its own caption. The initial empty string stays only for values
            // not listed here.
            switch (type)
            {
                case EType.New:
                    setCaption = Loc.GetString("PC_NewPassword");
                    break;
                case EType.Old:
                    setCaption = Loc.GetString("PC_OldPassword");
                    break;
                case EType.Confirm:
                    setCaption = Loc.GetString("PC_ConfirmPassword");
                    break;

                case EType.Single:
                    setCaption = Loc.GetString("Password");
                    break;
                case EType.ParentSingle:
                    setCaption = Loc.GetString("Parent Password");
                    break;
            }
            _View.SetCaption(setCaption);
            _View.SetTooltip(tooltip);
        }

        public void SetVisible(Boolean v)
        {
            _View.SetVisible(v);
        }

        public void Enable(Boolean en)
        {
            _View.SetEnabled(en);
        }

        /// <summary>
        /// The value is saved under the same key the constructor reads, so typed text survives the
        /// page being rebuilt.
        /// </summary>
        public override void OnSaveInstanceState(MyBundle state)
        {
            state.PutString(GetValueName(), GetValueFromUI());
        }

        public string GetValueFromUI()
        {
            return _View.GetValue();
        }

        public void SetDoneAndNextEventFromKeybaord(CPC.CpcApi.SimpleHandler ev)
        {
            _View.ITextBox_SetDoneAndNextEventFromKeybaord(ev);
        }


        public void SetMinWidthID(ESetMinWidthIDParam param)
        {
            _View.SetMinWidthID(param);
        }


        public void RequestFocusOnEditor()
        {
            _View.ITextBox_RequestFocusOnEditor();
        }
        /// <summary>
        /// For example, EType.New gives "Password_New". Subclasses can override this to keep two
        /// fields of the same type apart.
        /// </summary>
        protected virtual string GetValueName()
        {
            return "Password_" + _Type.ToString();
        }
    }




    public class ProgressBarModel : UIElemetBaseModel
    {
        private IOptionsProgressBarView _View;
        public ProgressBarModel(LeftMenuPageModelContext context, IGroup group)
            : base(context)
        {
            _View = context.Creater.CreateProgressBarView(group, this);
        }

        public void SetVisible(Boolean v)
        {
            _View.SetVisible(v);
        }
        public void SetValue(Int32 v)
        {
            _View.SetValue(v);
        }
        public void SetMax(Int32 v)
        {
            _View.SetMax(v);
        }
    }

    public class StatusLineModel : UIElemetBaseModel
    {
        ILabelView _View;

        /// <summary>
        /// This becomes true once the handlers are attached. It stops duplicate subscriptions and
        /// tells OnDestroy to detach them.
        /// </summary>
        bool _onErrorUsed;
        public StatusLineModel(LeftMenuPageModelContext context, IGroup group)
            : base(context)
        {
            _View = context.Creater.CreateStatusLineView(group, this);
            // The line starts hidden; showing it again is left to the view or other callers.
            _View.SetVisible(false);


        }

        public void OnDestroy()
        {
            if (_onErrorUsed)
            {
                TaskReportManager._m.OnErrorEvent -= SetErrorText;
                TaskReportManager._m.OnFinishEvent -= _m_OnFinishEvent;
            }
        }

        /// <summary>
        /// ScanOrUpdate fills the task list. The handlers are attached before AddTasks, so reports
        /// from the queued tasks reach this line.
        /// </summary>
        public void UpdateProvider(Provider prov)
        {
            List<Task> tasks = new List<Task>();
            prov.ScanOrUpdate(null,tasks,false);
            if (!_onErrorUsed)
            {
                TaskReportManager._m.OnErrorEvent += SetErrorText;
                TaskReportManager._m.OnFinishEvent += _m_OnFinishEvent;
            }
            _onErrorUsed = true;
            TaskManager._m.AddTasks(tasks);
        }

        public void UpdateGuideLinks()
        {
            // Guide links are always forced, with the interval decided by force mode. The
            // resulting tasks are queued from p.Result.
            var p = new UpdateProviderRequestParams(new List<Task>(), Task.EForceMode.ForceAlways);
            p.IntervalMode = UpdateProviderRequestParams.EIntervalMode.ByForceMode;
            TaskManager._m.GetGlobalGuideLinks(p);
            if (!_onErrorUsed)
            {
                TaskReportManager._m.OnErrorEvent += SetErrorText;
                TaskReportManager._m.OnFinishEvent += _m_OnFinishEvent;
            }
            _onErrorUsed = true;
            TaskManager._m.AddTasks(p.Result);
        }

        /// <summary>
        /// The finish event replaces any text with "Completed" in normal color, including an
        /// earlier error.
        /// </summary>
        void _m_OnFinishEvent()
        {
            SetNormalText(Loc.GetString("Completed"));
        }

        public void Hide()
        {
            _View.SetVisible(false);
        }

        public void SetNormalText(string t)
        {
            _View.SetText(t);
            _View.SetErrorColor(false);
        }

        public void SetErrorText(string t)
        {
            // Error text shares the label with normal text and differs only by the error color.
            _View.SetText(t);
            _View.SetErrorColor(true);
        }
    }


    /// <summary>
    /// The hooks are empty by default. Subclasses override them to react to text edits or popup
    /// requests.
    /// </summary>
    public class TextBoxBaseModel : UIElemetBaseModel
    {
        public TextBoxBaseModel(LeftMenuPageModelContext context)
            : base(context)
        {
        }
        public virtual void OnTextChanged()
        { 
        }
        public virtual void OnShowPopupDialog()
        { 
        }

    }
}
