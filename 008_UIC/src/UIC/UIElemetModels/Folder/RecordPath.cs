/*
 * Folder row for the record folder, seeded from EnginesSettings.RecordPath and restored or saved
 * under Options_RecordPath.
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
	public class RecordPath : BaseModel
	{
		public const int ActionOpenDocumentTree_ID = 43;
		public RecordPath(LeftMenuPageModelContext context)
            : base(context, context.Creater.RootGroup, "Record folder", "")
		{
		}
		protected override String GetValue()
		{
			string f = EnginesSettings.RecordPath;
			// Drops one trailing directory separator, so the row shows "/rec" for "/rec/"; an
			// empty or null setting is returned as is.
			if (!string.IsNullOrEmpty(f) && f[f.Length - 1] == NoPCL.API.DirectorySeparatorChar)
				f = f.Substring(0, f.Length - 1);
			return f;
		}
		protected override String GetValueName()
		{
			return "Options_RecordPath";
		}
		public override void OnOK()
		{
		}

		protected override void OnChangePath()
		{
			String can = GetValueFromUI();
		}
	}
}
