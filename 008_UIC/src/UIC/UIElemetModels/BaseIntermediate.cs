/*
 * Three button models for the left-menu pages are defined here, each built on ButtonModel and
 * overriding OnClick. The source-disable button asks for confirmation first. Its confirm callback
 * queues work on the UI thread, which disables the device, reports false to the optional dialog
 * result action, and then queues a normal Back navigation. The URL button opens its stored text as
 * a web address. The port button stands for one numbered port slot of a parent TV source item and
 * opens the LNB properties page for that slot.
 */
using System;
using System.Text;
using ChList;
using CPC;
using CPC.Actions;
using ExchangeHub;
using Providers;
using Providers.Devices;
using UIC;
using UIC.LeftMenuPages;
using UIC.TVSources;
using CPC.UI;
namespace UIC.UIElemetModels
{
    class OptionsDisableTvSourceButton2 : ButtonModel
    {
        DeviceInfoWrapper _DeviceWrapper;
        ProvidersEngine.DialogResultAction _ResultAction;
        /// <summary>
        /// The result action is stored in every case. The button is hidden when no wrapper is
        /// given. It is also hidden when the device is already disabled and
        /// StrictFindProviderForDeviceID returns null for its ID.
        /// </summary>
        public OptionsDisableTvSourceButton2(LeftMenuPageModelContext context, DeviceInfoWrapper devWrapper, ProvidersEngine.DialogResultAction ra)
            :base(context, context.Creater.RootGroup, Loc.GetString("Disable of a source"),null,null)
        {
            _ResultAction = ra;
            if (devWrapper == null)
            {
                _DeviceWrapper = null;
                SetVisible(false);
            }
            else
            {
                _DeviceWrapper = devWrapper;
                if (!_DeviceWrapper.Enabled &&
                    ProvidersManager._m.StrictFindProviderForDeviceID(devWrapper.m_ID.m_ID) == null)
                {
                    SetVisible(false);

                }
            }
        }
        public override void OnClick()
        {
            UIC.PopupDialogs.MessageBox.ShowMessageBox(Loc.GetString("Caption_Confirmation"), Loc.GetString("Do you want to disable of source"),  OnDisableOk);
        }
        void OnDisableOk()
        {
            // The confirm callback does not disable anything itself. It queues OnDisableOkAsync
            // through Threads_AlwaysAsyncUIRun.
            CPC.CpcApi.Owner.Threads_AlwaysAsyncUIRun(() => {
                OnDisableOkAsync();
            });
        }
        void OnDisableOkAsync()
        {
            DisableDevice(_DeviceWrapper);

            // The action receives false only after DisableDevice has run. A null action is
            // skipped.
            if (_ResultAction != null)
                _ResultAction.Action(false);
            // Back is queued as a separate UI run, so it comes after the disable step and the
            // result action.
            CPC.CpcApi.Owner.Threads_AlwaysAsyncUIRun(() =>
            {
                UIC.UIManager.MainUIManager._m.IUIMainApi_Back(EBackType.Normal, EMenuPanelDialogButton.Cancel, false);
            }
                    );
        }
        /// <summary>
        /// For null it changes nothing and returns false. Otherwise it clears Enabled on the
        /// wrapper first. Then it asks TvSourcesDialogState to disable the device by its ID while
        /// the waiting cursor is shown, and returns true.
        /// </summary>
        static public bool DisableDevice(DeviceInfoWrapper devInfo)
        {
            if (devInfo != null)
            {
                devInfo.Enabled = false;
                UicApi.Owner.GetOSDepended().SetWaitingMouseCursor(true);
                TvSourcesDialogState._m.DisableDevice(devInfo.m_ID.m_ID);
                UicApi.Owner.GetOSDepended().SetWaitingMouseCursor(false);
                return true;
            }
            return false;
        }        
    }

    class OptionsUrl : ButtonModel
    {
        string _Url;
        public OptionsUrl(LeftMenuPageModelContext context, string url)
            :base(context, context.Creater.RootGroup, url, "",null)
        {
            _Url = url;
        }
        public override void OnClick()
        {
            UicApi.Owner.GetOSDepended().OpenURL("http://" + _Url);
        }
    }

    class TvSourceItem : ButtonModel
    {
        Providers.TvSourceItem _ParentItem;
        int _Index;
        /// <summary>
        /// The tooltip comes from the slot's port item, or is empty when that slot holds null.
        /// </summary>
        public TvSourceItem(LeftMenuPageModelContext context, IGroup group, Providers.TvSourceItem ParentItem, int index)
            : base(context, group, "", ParentItem.GetPort(index) == null ? "" : ParentItem.GetPort(index).GetToolTip(),null)
        {
            _ParentItem = ParentItem;
            _Index = index;
            // The caption is set after base construction because GetCaption needs _Index, which is
            // assigned just above.
            SetCaption(GetCaption(_ParentItem.GetPort(index)));
        }
        string GetCaption(Providers.TvSourceItem it)
        {
            // The prefix is 1-based. Index 0 gives "#1 ", and index 2 gives "#3 ".
            string ToTakeAway = string.Format("#{0} ", _Index + 1);
            if (it != null)
            {
                // The caption looks one level deeper, at port 0 of the slot's item. It names that
                // port only when it is a SatellitePosition, and every other case falls back to "#n
                // None".
                Providers.TvSourceItem port = it.GetPort(0);
                if (port != null)
                {
                    if (port is Providers.Satellite.Objects.SatellitePosition)
                        return ToTakeAway + ((Providers.Satellite.Objects.SatellitePosition)port).GetCaption();
                }
            }
            return ToTakeAway + Loc.GetString("None");
        }
        public override void OnClick()
        {
            MenuPanelInitParams p = new MenuPanelInitParams();
            // An empty slot gets a new Lnb owned by the parent before switching, so the LNB
            // properties page always receives a non-null item.
            if (_ParentItem.GetPort(_Index) == null)
            {
                _ParentItem.SetPort(_Index, new Providers.Satellite.Objects.Lnb(_ParentItem));
            }
            p.TvSourceItem = _ParentItem.GetPort(_Index);
            UIC.UIManager.MainUIManager._m.IUIMainApi_SwitchMode(ELeftPanelMode.LnbProperties, EVideoPanelMode.NoneExt, p);
        }

    }
}
