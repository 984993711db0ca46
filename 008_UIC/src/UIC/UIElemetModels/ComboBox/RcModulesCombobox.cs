/*
 * Combo-box model for choosing a remote-control module from the engine platform's list, with a
 * "None" entry from Loc placed first. The constructor builds the list and the index of the active
 * module. OnOK maps the shown name back to a module ID and passes it to RcModule_Set, and
 * ShowDialog opens the chosen module's dialog through the same platform API.
 */
using System.Collections.Generic;
using BaseEngine;
using CPC;
using UIC.LeftMenuPages;
using UIC.UIElemetModels.CheckBox;

namespace UIC.UIElemetModels.ComboBox
{
    class RcModulesCombobox : BaseModel
    {
        List<RemoteControlModuleItem> _RcModules;
        string NONE { get { return Loc.GetString("None"); } }
        int _Current = -1;
        public RcModulesCombobox(LeftMenuPageModelContext context) : base(context)
        {
            var plat = UicApi.Owner.GetAdcEngines().GetEnginePlatformApi();
            if (plat != null)
            {
                _RcModules = plat.RcModule_GetList(out _Current);
            }
            if (_RcModules == null) _RcModules = new List<RemoteControlModuleItem>();
            var nn = new RemoteControlModuleItem();
            nn.Name = NONE;
            nn.ID = "";
            // Inserting None at index 0 shifts every platform index by one. E.g. platform list [A,
            // B] with current 1 becomes [None, A, B] with current 2, while a current of -1, or no
            // platform, selects None.
            _RcModules.Insert(0, nn);
            if (_Current < 0) _Current = 0;
            else _Current++;

            CreateView(context);
        }

        protected override string GetValue()
        {
            return _RcModules[_Current].Name;
        }

        protected override string GetValueName()
        {
            return "RC Module";
        }

        protected override string GetCaption()
        {
            return Loc.GetString("RC Module");
        }

        public override void OnOK()
        {
            var ss = GetCurrentModuleID();
            var plat = UicApi.Owner.GetAdcEngines().GetEnginePlatformApi();
            if (plat != null)
            {
                plat.RcModule_Set(ss);
            }
        }

        public override void OpenPopupMenuHelper(string currentValue, List<string> list, ref int current)
        {
            foreach (var ii in _RcModules)
            {
                list.Add(ii.Name);
            }
            current = _Current;
        }
        string GetCurrentModuleID()
        {
            var ss = GetValueFromUI();
            // None, or a name not found in the list, maps to the empty ID, which OnOK passes to
            // RcModule_Set unchanged.
            if (ss != NONE)
            {
                foreach (var ii in _RcModules)
                {
                    if (ii.Name == ss)
                    {
                        return ii.ID;
                    }
                }
            }
            return "";
        }
        public void ShowDialog()
        {
            var id = GetCurrentModuleID();
            if(id != "")
            {
                var plat = UicApi.Owner.GetAdcEngines().GetEnginePlatformApi();
                if (plat != null)
                {
                    plat.RcModule_ShowDialog(id);
                    return;
                }
            }
            // The error sound plays when None is selected or no platform API is available.
            UicApi.Owner.GetUiSoundApi().PlayError();
        }
    }
}
