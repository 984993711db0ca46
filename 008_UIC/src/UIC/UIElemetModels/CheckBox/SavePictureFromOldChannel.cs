/*
 * Checkbox model for EnginesSettings.bSavePictureFromPreviousChannel, greyed out when the engine
 * set reports that a prog engine is not possible.
 */
namespace UIC.UIElemetModels.CheckBox
{
    class SavePictureFromOldChannel : BaseModel
    {
        public SavePictureFromOldChannel(LeftMenuPages.LeftMenuPageModelContext context) : base(context)
        {
            // Disabling only greys the box out; OnOK still writes whatever state the box shows.
            if(!UicApi.Owner.GetAdcEngines().IsProgEnginePossible())
                Enable(false);
        }
        public override void OnOK()
        {
            CPC.Engines.EnginesSettings.bSavePictureFromPreviousChannel = GetValueFromUI();
        }
        /// <summary>
        /// Exposes the box state as shown, which can differ from the stored setting until OnOK
        /// runs.
        /// </summary>
        public bool GetUIValue()
        {
            return GetValueFromUI();
        }
        protected override bool GetValue()
        {
            return CPC.Engines.EnginesSettings.bSavePictureFromPreviousChannel;
        }

        protected override string GetValueName()
        {
            return "Options_SavePicture";
        }

        protected override string GetCaption()
        {
            return CPC.Loc.GetString("Save picture from previous channel");
        }

        protected override string GetToolTip()
        {
            return CPC.Loc.GetString("Switching of channels look better"); ;
        }
    }
}
