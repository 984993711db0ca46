/*
 * Lists deleted channels for restoring. A click asks for confirmation, then restores that channel
 * in the current tree, saves the tree and rebuilds the list; long clicks do nothing.
 */
using CPC;
using CPC.Helpers;
using ChList;
using BaseTypes;
using System.Collections.Generic;
using UIC.PopupDialogs;
using UIC.UIManager;

namespace UIC.LeftMenuPages
{
    class ChannelListUndeletePageModel : ChannelListPageModel
    {
        public ChannelListUndeletePageModel(Params p) : base(p)
        {
        }
        public override string GetCaption()
        {
            return Loc.GetString("Undelete");
        }
        protected override List<Node> GetCurrentItems(out Node current, out ChannelTree curentTree)
        {
            current = null;
            curentTree = null;
            return  MyFunctions.GetListForUndelete();
        }

        /// <summary>
        /// The node is read before the dialog opens, so the confirmation acts on the row that was
        /// clicked.
        /// </summary>
        public override void OnClick(int pos)
        {
            Node node = _ChannelListModel.GetNode(pos);
            string sMessage = string.Format("{0}\n({1})", Loc.GetString("Do you wish to undelete"), node.Text);
            MessageBox.ShowMessageBox(Loc.GetString("Caption_Confirmation"), sMessage, () =>
            {
                UndeleteNode(node);
            });
        }

        public override void OnLongClick(int pos)
        {
        }
        /// <summary>
        /// Does nothing without a current tree; the channel is restored as a one-element list.
        /// </summary>
        private void UndeleteNode(Node node)
        {
            ChannelTree tree = ChList.ChannelList._m.GetCurrentTree();
            if (tree == null)
                return;

            List<Channel> list = new List<Channel>();
            list.Add(node.Channel);
            tree.UndeleteChannels(list);

            tree.Save(null);

            if (!RefreshList())
            {
                MainUIManager._m.IUIMainApi_Back(CPC.UI.EBackType.Normal, CPC.UI.EMenuPanelDialogButton.Unknow, false);
            }
        }
    }
}
