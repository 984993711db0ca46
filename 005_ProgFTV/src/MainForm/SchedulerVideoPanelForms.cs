using System.Collections.Generic;
using CPC.UI;
using ProvidersEngine.Scheduler;
using UIC.PopupDialogs;
using UIC.UIManager;
using Xamarin.Forms;

namespace ProgFTV.MainForm
{
    /// <summary>
    /// The scheduler page: one row per task of the scheduler; a tap on a recording opens its
    /// properties. It fills when it opens, on resume and after the scheduler was cleared.
    /// </summary>
    public class SchedulerVideoPanelForms : BaseVideoPanel
    {
        public readonly StackLayout Root = new StackLayout() { AutomationId = "scheduler" };

        public SchedulerVideoPanelForms()
        {
            SchedulerProcessor.OnCleared += OnCleared;
        }

        public override void AfterCreatePanel()
        {
            Fill();
        }

        public override void OnResume()
        {
            Fill();
        }

        public override void OnBeforeDestoryView()
        {
            SchedulerProcessor.OnCleared -= OnCleared;
        }

        void OnCleared()
        {
            UIC.UicApi.Owner.Threads_UIRun(Fill);
        }

        void Fill()
        {
            Root.Children.Clear();
            List<SchedulerItem> items = CPC.CPCScheduler._m.GetItems();
            foreach (SchedulerItem item in items)
            {
                Label row = new Label()
                {
                    Text = string.Format("{0} {1} min {2} {3}", item.m_UtcStartTime.ToLocalTime().ToString("yyyy-MM-dd HH:mm"),
                        (int)item.m_Duration.TotalMinutes, item.m_Name, item.m_Stage)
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
