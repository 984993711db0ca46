/*
 * Checkbox model for EPG.Data.EpgDataStorage.bStoreArchiveMode. OnOK persists the EPG
 * configuration only when the flag actually changes.
 */
namespace UIC.UIElemetModels.CheckBox
{
    class TwoWeeksArchive: BaseModel
    {
        public TwoWeeksArchive(LeftMenuPages.LeftMenuPageModelContext context) : base(context)
        {
        }
        public override void OnOK()
        {
            bool v = GetValueFromUI();
            // The early return skips SaveConfig when the box matches the stored flag, so pressing
            // OK without toggling causes no config write.
            if(EPG.Data.EpgDataStorage.bStoreArchiveMode == v)return;
            EPG.Data.EpgDataStorage.bStoreArchiveMode = v;
            EPG.EpgInstance.SaveConfig();
        }
        protected override bool GetValue()
        {
            return EPG.Data.EpgDataStorage.bStoreArchiveMode;
        }

        protected override string GetValueName()
        {
            return "Options_2weeksArchive";
        }
        protected override string GetCaption()
        {
            return CPC.Loc.GetString("2 Weeks archive");
        }
        protected override string GetToolTip()
        {
            return CPC.Loc.GetString("Request some additional resources");
        }

    }
}
