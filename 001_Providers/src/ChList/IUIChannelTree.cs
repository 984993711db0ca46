using System.Collections.Generic;

namespace ChList
{
    /// <summary>
    /// View of the current channel tree, implemented by the UI (CPC.UI.UIChList.UiChannelTreeApi).
    /// ChannelList.GetUiChannelTreeIfCurrent hands it out only for the tree on screen.
    /// </summary>
    public interface IUIChannelTree
    {
        void BeginUpdate();
        void EndUpdate();
        void TotalRecreate();
        void RefreshDataInNodes(Node node);
        void SelectNode(Node node);
        Node GetSelectedNode();
        void SelectNodes(List<Node> selected_list);
        List<Node> GetSelectedNodes();
        ChannelTree GetSourceTree();
    }
}
