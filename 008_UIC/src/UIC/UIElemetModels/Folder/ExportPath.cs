/*
 * String-valued folder setting bound to UIOptions.ExportPath. The Folder BaseModel receives the
 * root group, "ExportImport_Path" and an empty string. GetValue supplies the current path, and
 * OnOK stores what the UI holds.
 */
using CPC;
using UIC.LeftMenuPages;

namespace UIC.UIElemetModels.Folder
{
    class ExportPath : BaseModel
    {
        public ExportPath(LeftMenuPageModelContext context)
            :base(context, context.Creater.RootGroup, "ExportImport_Path", "") 
        {
        }

        protected override string GetValue()
        {
            return UIOptions.ExportPath;
        }

        protected override string GetValueName()
        {
            return "Options_ExportPath";
        }

        public  override void OnOK()
        {
            UIOptions.ExportPath = this.GetValueFromUI();
        }
    }
}
