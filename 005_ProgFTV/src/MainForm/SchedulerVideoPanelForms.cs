using System.Collections.Generic;
using CPC.UI;
using ProvidersEngine.Scheduler;
using UIC.PopupDialogs;
using UIC.UIManager;
using Xamarin.Forms;

namespace ProgFTV.MainForm
{
    /// <summary>
    /// The scheduler page: one row per task of the scheduler (its time, length, channel, name and
    /// stage); a tap on a recording opens its properties. It fills when it opens, on resume, after
    /// the scheduler was cleared and, while it is shown, each second when the tasks or their
    /// stages changed.
    /// </summary>
    public class SchedulerVideoPanelForms : BaseVideoPanel
    {
        public readonly StackLayout Root = new StackLayout() { AutomationId = "scheduler" };
        bool _Shown = true;
        string _Rows = null;

        public SchedulerVideoPanelForms()
        {
            SchedulerProcessor.OnCleared += OnCleared;
        }

        public override void AfterCreatePanel()
        {
            Fill();
            Device.StartTimer(System.TimeSpan.FromSeconds(1), () =>
            {
                if (_Shown)
                    Fill();
                return _Shown;
            });
        }

        public override void OnResume()
        {
            Fill();
        }

        public override void OnBeforeDestoryView()
        {
            _Shown = false;
            SchedulerProcessor.OnCleared -= OnCleared;
        }

        void OnCleared()
        {
            UIC.UicApi.Owner.Threads_UIRun(Fill);
        }

        static string RowText(SchedulerItem item)
        {
            BaseTypes.Channel ch = ChList.ChannelList._m == null ? null : ChList.ChannelList._m.FindChannel(item.m_ChannelID);
            return string.Format("{0} {1} min {2} {3} {4}", item.m_UtcStartTime.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss"),
                (int)item.m_Duration.TotalMinutes, ch == null ? "-" : ch.m_Caption, item.m_Name, item.m_Stage).Replace("  ", " ");
        }

        /// <summary>
        /// The rows are made again when the tasks or their stages changed since the last fill.
        /// </summary>
        void Fill()
        {
            List<SchedulerItem> items = CPC.CPCScheduler._m.GetItems();
            string rows = string.Join("\n", items.ConvertAll(RowText));
            if (rows == _Rows)
                return;
            _Rows = rows;
            Root.Children.Clear();
            foreach (SchedulerItem item in items)
            {
                Label row = new Label()
                {
                    Text = RowText(item)
                };
                TapGestureRecognizer tap = new TapGestureRecognizer();
                tap.Tapped += (s, e) => OpenTask(item);
                row.GestureRecognizers.Add(tap);
                Root.Children.Add(row);
            }

            if (MainUIManager._m.IUIMainApi_GetMenuMode() == ELeftPanelMode.SchedulerCommandsMenu)
                MainUIManager._m.IUIMainApi_SendMenuPanelCommand(items.Count == 0 ? EMenuPanelCommands.NoTasks : EMenuPanelCommands.AnyTasks);
        }

        /// <summary>
        /// The program's task dialog is the one of a recording; it edits a copy, which it stores
        /// back on OK.
        /// </summary>
        static void OpenTask(SchedulerItem item)
        {
            if (item.m_Type != EType.Record)
                return;
            DialogParams par = new DialogParams();
            par.SchedulerItem = item.Clone();
            par.isNew = false;
            UIC.UicApi.Owner.PopupBaseUIElemetsDlg(EUIElementsDialogID.ScheduelrTask, par);
        }
    }
}
