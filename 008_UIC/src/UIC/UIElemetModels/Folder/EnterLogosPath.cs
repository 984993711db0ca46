/*
 * Folder row for the user logos path, placed in the root group and seeded from
 * UIOptions.UserLogosPath.
 */
using System;

using CPC;

using CPC.Engines;
using Tools;
using UIC.LeftMenuPages;
using UIC.UIElemetModels;
using UIC.UIElemetModels.Folder;

namespace UIC.UIElemetModels.Folder
{
    class EnterLogosPath : BaseModel
    {
        public EnterLogosPath(LeftMenuPageModelContext context)
            : base(context, context.Creater.RootGroup, "User logos path", "User logos path tooltip")
        {
        }
        protected override String GetValue()
        {
            return UIOptions.UserLogosPath;
        }

        protected override String GetValueName()
        {
            return "Options_LogoPath";
        }
        public override void OnOK()
        {
            // Writes back only when the shown path differs, and only then tells the logos manager
            // that the folder changed.
            if (UIOptions.UserLogosPath != GetValueFromUI())
            {
                UIOptions.UserLogosPath = GetValueFromUI();
                Tools.ChannelLogosManager.AfterChangeLogoFolder();
            }
        }
    }
}
