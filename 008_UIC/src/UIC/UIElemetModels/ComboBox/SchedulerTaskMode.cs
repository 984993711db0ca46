/*
 * Combobox that sets a scheduler item's set-channel mode to Normal or Background. It shows the
 * item's current mode and writes the chosen mode back to the item in place on OK, matching by
 * caption.
 */
using System.Collections.Generic;
using System.Text;

using UIC.LeftMenuPages;

using CPC;
using ProvidersEngine;
using ProvidersEngine.Scheduler;

namespace UIC.UIElemetModels.ComboBox
{
    class SchedulerTaskMode : BaseModel
    {
        private SchedulerItem _SchedulerItem;

        /// <summary>
        /// Only these two modes appear in the menu, in this order.
        /// </summary>
        private ESchedulerSetChannelMode[] commands = new ESchedulerSetChannelMode[] { ESchedulerSetChannelMode.Normal, ESchedulerSetChannelMode.Background  };

        public SchedulerTaskMode(LeftMenuPageModelContext context, SchedulerItem item) : base(context)
        {
            _SchedulerItem = item;
            CreateView(context, null);
        }

        protected override string GetValue()
        {
            return GetSchedulerModeCaption(_SchedulerItem.m_SetChannelType);
        }

        protected override string GetValueName()
        {
            return "Scheduler_Mode";
        }

        protected override string GetCaption()
        {
            return Loc.GetString("SchedulerMode");
        }

        public override void OnOK()
        {
            string caption = GetValueFromUI();
            foreach (ESchedulerSetChannelMode s in commands)
            {
                if (caption == GetSchedulerModeCaption(s))
                {
                    // With no caption match the item keeps its mode.
                    _SchedulerItem.m_SetChannelType = s;
                    break;
                }
            }
        }

        public override void OpenPopupMenuHelper(string currentValue, List<string> list, ref int current)
        {
            foreach(ESchedulerSetChannelMode s in commands)
            {
                string caption = GetSchedulerModeCaption(s);
                // list.Count before the Add is the index of the entry being added.
                if (caption == currentValue) current = list.Count;
                list.Add(caption);
            }
        }

        private string GetSchedulerModeCaption(ESchedulerSetChannelMode cmd)
        {
            switch (cmd)
            {
                case ESchedulerSetChannelMode.Normal: return Loc.GetString("StyleNormal");
                case ESchedulerSetChannelMode.Background: return Loc.GetString("Background record");
            }
            // Other modes show "None", which is not in the menu, so OnOK never selects it.
            return Loc.GetString("None");
        }
    }
}
