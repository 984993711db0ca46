/*
 * Combo-box model that shows a channel's caption and replaces the list popup with the
 * channel-selection dialog. OnOK stores nothing, so callers read the picked channel through
 * Channel.
 */
using CPC;
using UIC.LeftMenuPages;
using UIC.UIElemetModels.CheckBox;

namespace UIC.UIElemetModels.ComboBox
{
    public class ChannelSelectorComboxModel : BaseModel
    {
        BaseTypes.Channel _Channel;
        string _Caption;
        public BaseTypes.Channel Channel { get { return _Channel; } }

        public ChannelSelectorComboxModel(LeftMenuPageModelContext context, BaseTypes.ChannelID chID , string caption) : base(context)
        {
            // A null result shows as an empty value.
            _Channel = ChList.ChannelList._m.FindChannel(chID);
            _Caption = caption;
            CreateView(context);
            SetMinWidthID(ESetMinWidthIDParam.TextBoxWidth);
        }
        protected override string GetValue()
        {
            return _Channel == null ? "" : _Channel.m_Caption;
        }

        protected override string GetValueName()
        {
            return "Video_Channel";
        }
        protected override string GetCaption()
        {
            return _Caption;
        }
        public override void OnOK()
        {
        }

        public override void OnShowPopupDialog()
        {
            // With no channel, a default ChannelID is passed as the preselection. The callback
            // replaces _Channel and refreshes the view text from it.
            UicApi.Owner.ShowChannelSelectionDlg(_Channel == null ? new BaseTypes.ChannelID() : _Channel.m_ID  , (id =>
            {
                this._Channel = ChList.ChannelList._m.FindChannel(id);
                SetValue(GetValue());
            } 
            ));
        }
    }
}
