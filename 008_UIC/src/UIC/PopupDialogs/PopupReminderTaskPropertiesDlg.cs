/*
 * Edits one reminder scheduler item with a channel selector and date and time pickers. OK checks
 * that a channel is chosen, writes the channel and UTC start time into the item in place, and then
 * adds the item or reports the edit to the scheduler. For existing items a Delete button closes
 * the popup and then asks for confirmation asynchronously; the item is deleted only if the user
 * confirms.
 */
using System;
using System.Text;


using UIC.UIElemetModels;
using UIC.UIElemetModels.ComboBox;
using UIC.UIElemetModels.DateTimePicker;

using Providers;
using CPC;
using CPC.Engines;

using ProvidersEngine.Scheduler;

using Tools;

namespace UIC.PopupDialogs
{
    class PopupReminderTaskPropertiesDlg : PopupUIElemetsBaseContext
    {
        private bool _bIsNew;
        private SchedulerItem _Item;


        private UIC.UIElemetModels.ComboBox.ChannelSelectorComboxModel _CaptionTextBox;
        private DatePickerModel _DatePicker;
        private TimePickerModel _StartTimePicker;

        public PopupReminderTaskPropertiesDlg(DialogParams p)
        {
            _Item = p.SchedulerItem;            
            _bIsNew = p.isNew;
        }
        public override string GetCaption()
        {
            return Loc.GetString("Reminder");
        }

        public override string GetCustomButtomCaptionOrNull()
        {
            // A new item has nothing to delete, so it shows no custom button.
            return _bIsNew ? null : Loc.GetString("Delete");
        }

        public override void InitElemets(MyBundle state, UIElemetModelsViewCreator cr, IPopupPopupUIElemetsContextOwner owner)
        {
            base.InitElemets(state, cr, owner);

            _CaptionTextBox = new ChannelSelectorComboxModel(this, _Item.m_ChannelID,Loc.GetString("Channel"));

            Creater.CreateDivLiveView(Creater.RootGroup);

            // Both pickers are seeded from the same stored UTC start, shown in local time.
            _DatePicker = new DatePickerModel(this, Creater.RootGroup, Loc.GetString("Date"), _Item.m_UtcStartTime.ToLocalTime(), "StartDate");

            _StartTimePicker = new TimePickerModel(this, Creater.RootGroup, Loc.GetString("Time"), _Item.m_UtcStartTime.ToLocalTime().TimeOfDay, "StartTime");
        }

        public override bool OnCancel()
        {
            return base.OnCancel(); 
        }

        public override bool DoCustomButton()
        {
            // The popup is closed before the confirmation box is queued on the UI thread.
            _PopupOwner.IPopupPopupUIElemetsContextOwner_Close();

            CpcApi.Owner.Threads_AlwaysAsyncUIRun(new Action(() =>
            {
                MessageBox.ShowMessageBox(Loc.GetString("Caption_Confirmation"), Loc.GetString("Do you wish to delete task"), new CpcApi.SimpleHandler(()=>{
                    // Runs only from the confirmation handler.
                    CPC.CPCScheduler._m.DeleteSchedulerItem(_Item);
                }));
            }));


            return false;
        }

        public override UIC.LeftMenuPages.LeftMenuPageModelContext.EResult DoSelfOK(bool isHardwareKey)
        {
            _DatePicker.Leave();
            _StartTimePicker.Leave();

            // NoClose keeps the dialog open, so the user can pick a channel.
            if (_CaptionTextBox.Channel == null)
            {
                MessageBox.ShowErrorMessageBox(Loc.GetString("Channel not found"));
                return UIC.LeftMenuPages.LeftMenuPageModelContext.EResult.NoClose;
            }

            _Item.m_ChannelID = _CaptionTextBox.Channel.m_ID;

            // The date's midnight plus the time of day gives a local time, which is then
            // converted: 20:30 local at UTC+2 is stored as 18:30 UTC.
            _Item.m_UtcStartTime = (_DatePicker.Value.Date + _StartTimePicker.Value).ToUniversalTime();

            // The item has already been changed in place, so either path passes the edited object.
            if (_bIsNew)
            {
                CPC.CPCScheduler._m.AddSchedulerItem(_Item); 
            }
            else
            {
                CPC.CPCScheduler._m.SetItemAfterEdit(_Item);
            }

            return UIC.LeftMenuPages.LeftMenuPageModelContext.EResult.Normal; ;
        }
    }
}
