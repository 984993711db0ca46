/*
 * Edits a channel's name and, for URL and M3U playlist channels with a readable URL, its address,
 * and shows the caption of the channel list that holds it. The constructor copies the channel, the
 * new-channel flag and the node out of DialogParams. InitElemets builds the fields from the
 * channel's current values. DoSelfOK writes the field values back, then either imports a new
 * channel or saves an existing one that changed.
 */
using BaseTypes;
using CPC;
using Providers;
using ProvidersEngine;
using UIC.LeftMenuPages;
using UIC.UIElemetModels;
using UIC.UIManager;

namespace UIC.PopupDialogs
{
    class PopupChannelProperties : PopupUIElemetsBaseContext
    {
        private Channel _Channel;
        private bool _bIsNew;
        private ChList.Node _Node;

        private TextBoxModel _ChannelCaption;
        private UrlPanelModel _UrlPanetl = null;

        public PopupChannelProperties(DialogParams p)
        {
            _Channel = p.Channel;
            _bIsNew = p.isNew;
            _Node = p.Node;
        }

        public override string GetCaption()
        {
            return Loc.GetString("Properties");
        }

        public override void InitElemets(MyBundle state, UIElemetModelsViewCreator cr, IPopupPopupUIElemetsContextOwner owner)
        {
            base.InitElemets(state, cr, owner);

            _ChannelCaption = new TextBoxModel(this, Creater.RootGroup, Loc.GetString("ChName"), _Channel.m_Caption, "CH_Caption");

            // The URL panel exists only for these tuner types with a readable URL. When it stays
            // null, DoSelfOK leaves m_Url untouched.
            if (Channel.IsReadableUrl(_Channel.m_Url) &&
                (_Channel.m_TunerType == ETunerTypes.M3U_Playlist || _Channel.m_TunerType == ETunerTypes.URL))
            {
                _UrlPanetl = new UrlPanelModel(this, Creater.RootGroup, Loc.GetString("ChUrl"),
                    _Channel.m_Url, "", "ChUrl", ProgDvbCommon.InputHistory._m.GetHistory(ProgDvbCommon.InputHistory.Aliases.QuickLine));
                _UrlPanetl.SetMinWidthID(ESetMinWidthIDParam.Screen08);
            }

            // List name
            if (_Channel != null)
            {
                // The list caption line, with a divider above it, appears only when a provider is
                // found for the channel id and tuner type.
                Provider p = Providers.TvSourcesManager._m.FlexyFindProviderForChannelID(_Channel.m_ID, _Channel.m_TunerType, Providers.TvSourceItem.EObjectFindMode.Full2);

                if (p != null)
                {
                    Creater.CreateDivLiveView(Creater.RootGroup);
                    new LabelModel(this, Creater.RootGroup, Loc.GetString("ListName") + ": " + p.GetCaption(), true, false, false);
                }
            }
        }

        public override EResult DoSelfOK(bool isHardwareKey)
        {
            // c collects whether anything changed. For example, an unchanged caption with an
            // edited URL still makes it true, and also marks the URL as changed by the user.
            bool c = _Channel.m_Caption != _ChannelCaption.GetValueFromUI();

            // True when the URL in the field differs from the stored one: the user changed it.
            bool bUserChangedChanged = _UrlPanetl != null && _Channel.m_Url != _UrlPanetl.GetValueFromUI();
            c |= bUserChangedChanged;

            _Channel.m_Caption = _ChannelCaption.GetValueFromUI();
            if (bUserChangedChanged)
                _Channel.SetUserChangedFlag(EUserChangedFlags.Url, true);

            // While the panel exists, the URL is written back and added to the quick-line input
            // history on every OK, even when it did not change.
            if (_UrlPanetl != null)
            {
                _Channel.m_Url = _UrlPanetl.GetValueFromUI();
                ProgDvbCommon.InputHistory._m.AddHistory(ProgDvbCommon.InputHistory.Aliases.QuickLine, _Channel.m_Url);
            }

            // A new channel is imported in Add mode whatever c is. An existing one is saved only
            // when its caption or URL changed.
            if (_bIsNew)
            {
                var lst = new System.Collections.Generic.List<BaseTypes.Channel>();
                lst.Add(_Channel);
                var p = new ChList.ImportChannelsParams(lst, ChList.EUpdateChannelsMode.Add);

                ChList.ChannelList._m.ImportChannels(p, true);
            }
            else
            {
                if (c)
                    ChList.ChannelList._m.TryQuickChannelSave(_Channel, _Channel.m_ID, false);
            }

            return UIC.LeftMenuPages.LeftMenuPageModelContext.EResult.Normal;
        }
    }
}
