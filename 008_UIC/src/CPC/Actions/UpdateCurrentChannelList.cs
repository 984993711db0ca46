/*
 * Defines the action that refreshes the channel list from the provider behind the current list. It
 * takes the first channel node of the current tree and finds the provider for that channel's
 * device. It then builds provider update tasks that request the channel list and queues them on
 * the task manager. Each missing piece ends in an error beep.
 */
namespace CPC.Actions
{
    class UpdateCurrentChannelList : BaseAction
    {
        public UpdateCurrentChannelList()
        {
            _BindKey_User = MyKeycode.Unknown;
        }
        public override string GetCaption()
        {
            return Loc.GetString("Action_UpdateCurrentChannelList");
        }
        public override EAction GetID()
        {
            return EAction.UpdateCurrentChannelList;
        }
        public override ProgDvbCommon.Actions.EActionType GetActionType()
        {
            return ProgDvbCommon.Actions.EActionType.System;
        }
        public override string GetECommandString()
        {
            return "UpdateCurrentChannelList";
        }
        public override void Execute(string prm)
        {
            var al = UI.UIChList.UiChannelList._AL;
            var tree = al.GetCurrentTree();
            if (tree == null)
            {
                CpcApi.Owner.Beep_Error();
                return;
            }

            BaseTypes.Channel cch = null;
            // Only the first channel node is used. The provider is chosen from that channel's
            // device ID, so a tree mixing devices is updated only for the first channel's device.
            foreach (ChList.Node n in tree)
            {
                if (n.Type == ChList.Node.EType.Channel)
                {
                    cch = n.Channel;
                    break;
                }
            }
            if (cch == null)
            {
                CpcApi.Owner.Beep_Error();
                return;
            }

            Providers.ProvidersManager pm = Providers.ProvidersManager._m;

            var provider = pm.FindProviderForDeviceID(cch.m_ID.m_DevID);
            if (provider == null)
            {
                CpcApi.Owner.Beep_Error();
                return;
            }

            // The request uses EForceMode.None with bNeedChannelList set.
            // GetTaskListForProviderUpdate fills tp.Result, and those tasks are then added to the
            // task manager.
            var tp = new ExchangeHub.UpdateProviderRequestParams(ExchangeHub.Task.EForceMode.None);
            tp.bNeedChannelList = true;

            provider.GetTaskListForProviderUpdate(tp);
            ExchangeHub.TaskManager._m.AddTasks(tp.Result);
        }
    }
}
