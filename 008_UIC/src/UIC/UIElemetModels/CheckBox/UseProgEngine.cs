/*
 * Checkbox model that shows whether UsedEngine is EEngine.ProgDVBEngine. It is disabled when
 * IsProgEnginePossible is false. OnOK stores nothing: the page reads the choice through GetUIValue
 * or the ValueChanged event.
 */
using CPC;
using System;
using System.Text;
using UIC.LeftMenuPages;

namespace UIC.UIElemetModels.CheckBox
{
    class UseProgEngine : BaseModel
    {
        public UseProgEngine(LeftMenuPageModelContext context)
            : base(context)
        {
            if (!UicApi.Owner.GetAdcEngines().IsProgEnginePossible())
                this.Enable(false);
        }

        public override void OnOK()
        {
        }

        public bool GetUIValue()
        {
            return this.GetValueFromUI();
        }


        protected override bool GetValue()
        {
            return CPC.Engines.EnginesSettings.UsedEngine == CPC.Engines.EnginesSettings.EEngine.ProgDVBEngine;
        }

        protected override string GetValueName()
        {
            return "Options_UseProgEngine";
        }

        protected override string GetCaption()
        {
            string name = Loc.GetString("Use ProgEngine");
            string engine = CPC.Customization.Manager.Current.GetEngineName();
            // When the customization gives a non-empty engine name, it replaces the exact text
            // "ProgDVB Engine" inside the localized caption. If the translation lacks that text,
            // Replace leaves the caption as it is.
            if (!string.IsNullOrEmpty(engine)) name = name.Replace("ProgDVB Engine", engine);
            return name;
        }

        public delegate void OnValueChangedHandler(bool check);
        public event OnValueChangedHandler ValueChanged = null;
        public override void OnChanged(bool v)
        {
            // Raises ValueChanged with the new state when a handler is attached, and otherwise
            // does nothing.
            if (ValueChanged != null)
            {
                ValueChanged(v);
            }
        }

        protected override string GetToolTip()
        {
            // When the engine is not possible, the tooltip is a fixed literal and is not passed
            // through Loc.
            if (!UicApi.Owner.GetAdcEngines().IsProgEnginePossible())
            {
                return "ProgEngine start error";
            }
            else
            {
                return Loc.GetString("ProgEngine tooltipn1");
            }
        }
    }
}
