/*
 * Base for all option-row models: the constructor adds each model to context.List, and the
 * localization, state-saving, OK and Cancel hooks do nothing unless overridden.
 */
using CPC;
using System.Collections.Generic;
using UIC.LeftMenuPages;
using UIC.UIElemetModels;

namespace UIC.UIElemetModels
{
    public class UIElemetBaseModel
    {
        public UIElemetBaseModel(LeftMenuPageModelContext context)
        {
            context.List.Add(this);
        }

        public virtual void OnChangeLocalization()
        {
        }
        public virtual void OnSaveInstanceState(MyBundle state)
        {
        }
        public virtual void OnOK()
        {
        }
        public virtual void OnCancel()
        {
        }
    }
}
