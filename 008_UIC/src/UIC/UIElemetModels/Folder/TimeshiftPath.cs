/*
 * Folder row for the timeshift folder, seeded from EnginesSettings.TimeShiftFolder and restored or
 * saved under Options_TimeShiftPath.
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
    class TimeshiftPath : BaseModel
    {
        public TimeshiftPath(LeftMenuPageModelContext context)
            : base(context, context.Creater.RootGroup, "Timeshift folder", "")
        {
        }
        protected override String GetValue()
        {
            string f = EnginesSettings.TimeShiftFolder;
            // Only a single trailing separator is removed, so "/ts/" shows as "/ts"; an empty or
            // null setting is returned unchanged.
            if (!string.IsNullOrEmpty(f) && f[f.Length - 1] == NoPCL.API.DirectorySeparatorChar)
                f = f.Substring(0, f.Length - 1);
            return f;
        }

        protected override String GetValueName()
        {
            return "Options_TimeShiftPath";
        }
        public override void OnOK()
        {
        }
    }
}
