/*
 * Edits a planned recording and writes the channel, local start date and time, duration and
 * after-task command back into the SchedulerItem. OK checks the channel, converts the chosen local
 * start to UTC, then either adds the item or saves the edit. Delete is shown only for existing
 * items; it closes the popup and asks for confirmation before removing the item.
 */
using ChList;
using CPC;
using CPC.Actions;
using ProvidersEngine.Scheduler;
using System.Text;
using UIC.LeftMenuPages;
using UIC.UIElemetModels;
using UIC.UIElemetModels.ComboBox;
using UIC.UIElemetModels.CheckBox;
using UIC.UIElemetModels.DateTimePicker;

namespace UIC.PopupDialogs
{
	class PopupSchedulerRecordTaskPropertiesDlg : PopupUIElemetsBaseContext
	{
		bool _bIsNew;

		SchedulerItem _Item;

		ChannelSelectorComboxModel _CaptionTextBox;

		DatePickerModel _DatePicker;

		TimePickerModel _StartTimePicker;

		TimePickerModel _DurationPicker;

        CommandAfterSchedulerTask _AfterThat;

        public PopupSchedulerRecordTaskPropertiesDlg(DialogParams p)
		{
            _Item = p.SchedulerItem;
            _bIsNew = p.isNew;

		}

		public override string GetCaption()
		{
			return Loc.GetString("Planned record");
		}


        public override string GetCustomButtomCaptionOrNull()
        {
            return _bIsNew ? null : Loc.GetString("Delete");
        }

		public override void InitElemets(MyBundle state, UIElemetModelsViewCreator cr, IPopupPopupUIElemetsContextOwner owner)
		{
			base.InitElemets(state, cr, owner);

            _CaptionTextBox = new ChannelSelectorComboxModel(this,_Item.m_ChannelID, Loc.GetString("Channel"));
			
			Creater.CreateDivLiveView(Creater.RootGroup);

            // The start time is stored in UTC and shown in local time, split across a date picker
            // and a time-of-day picker.
            _DatePicker = new DatePickerModel(this, Creater.RootGroup, Loc.GetString("Date"), _Item.m_UtcStartTime.ToLocalTime(), "StartDate");
            _StartTimePicker = new TimePickerModel(this, Creater.RootGroup, Loc.GetString("Time"), _Item.m_UtcStartTime.ToLocalTime().TimeOfDay, "StartTime");

			Creater.CreateDivLiveView(Creater.RootGroup);

            _DurationPicker = new TimePickerModel(this, Creater.RootGroup, Loc.GetString("Duration"), _Item.m_Duration, "Duration");
            _DurationPicker.bForceWithoutPM_AM = true;
			Creater.CreateDivLiveView(Creater.RootGroup);


            _AfterThat = new CommandAfterSchedulerTask(this, _Item);

		}

		public override bool OnCancel()
		{
			return base.OnCancel();
		}

        public override bool DoCustomButton()
        {
            _PopupOwner.IPopupPopupUIElemetsContextOwner_Close();
            // The confirmation box opens asynchronously after the close, and the delete runs only
            // if the user confirms.
            CpcApi.Owner.Threads_AlwaysAsyncUIRun(() =>
            {

                MessageBox.ShowMessageBox(Loc.GetString("Caption_Confirmation"), Loc.GetString("Do you wish to delete task"), () =>
                {
                    CPCScheduler._m.DeleteSchedulerItem(_Item);
                });

            });

            return false;
        }

        public override LeftMenuPageModelContext.EResult DoSelfOK(bool isHardwareKey)
		{
            _AfterThat.OnOK();
			// The pickers are left before their values are read below.
			_DatePicker.Leave();
			_DurationPicker.Leave();
			_StartTimePicker.Leave();

            
            // With no channel, the error is shown and NoClose keeps the dialog open for another
            // try.
            if (_CaptionTextBox.Channel == null)
            {
                MessageBox.ShowErrorMessageBox(Loc.GetString("Channel not found"));

                return LeftMenuPageModelContext.EResult.NoClose;
            }

            _Item.m_ChannelID = _CaptionTextBox.Channel.m_ID;
			
			// The date part plus the time-of-day span gives a local time, which is then converted
			// to UTC; a date picked with a 20:30 time becomes that day at 20:30 local before the
			// conversion.
			_Item.m_UtcStartTime = (_DatePicker.Value.Date  + _StartTimePicker.Value).ToUniversalTime();
			_Item.m_Duration = _DurationPicker.Value;

            if (_bIsNew)
                CPCScheduler._m.AddSchedulerItem(_Item);
            else
                CPCScheduler._m.SetItemAfterEdit(_Item);


			return LeftMenuPageModelContext.EResult.Normal;
		}

	}

}
