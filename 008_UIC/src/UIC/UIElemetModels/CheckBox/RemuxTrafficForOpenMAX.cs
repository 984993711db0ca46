/*
 * Checkbox model for EnginesSettings.bRemuxForOpenMAX, disabled when the engine set reports that a
 * prog engine is not possible.
 */
namespace UIC.UIElemetModels.CheckBox
{
    class RemuxTrafficForOpenMAX : BaseModel
    {
        public RemuxTrafficForOpenMAX(LeftMenuPages.LeftMenuPageModelContext context) : base(context)
        {
            // Disabling only greys the box out; OnOK still writes whatever state the box shows.
            if (!UicApi.Owner.GetAdcEngines().IsProgEnginePossible())
                Enable(false);
        }
        public override void OnOK()
        {
            CPC.Engines.EnginesSettings.bRemuxForOpenMAX = GetValueFromUI();
        }
        /// <summary>
        /// Returns the box state as currently shown, which may differ from the stored setting until
        /// OnOK runs.
        /// </summary>
        public bool GetUIValue()
        {
            return GetValueFromUI();
        }
        protected override bool GetValue()
        {
            return CPC.Engines.EnginesSettings.bRemuxForOpenMAX;
        }

        protected override string GetValueName()
        {
            return "Options_RemuxOpenMAX";
        }

        protected override string GetCaption()
        {
            return CPC.Loc.GetString("Remux TS for OpenMAX and MP+");
        }

        protected override string GetToolTip()
        {
            return CPC.Loc.GetString("Reqeust some addition CPU time but help open some channels."); ;
        }
    }
}
