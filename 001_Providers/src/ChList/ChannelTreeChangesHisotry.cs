using System.Collections.Generic;

namespace ChList
{
    /// <summary>
    /// Undo/redo history of one tree. BeforeChanges keeps a copy of the tree as it is; AfterChanges
    /// turns that copy into an undo step when something changed, and drops it otherwise. At most
    /// MAX_STEPS steps are kept.
    /// </summary>
    public class ChannelTreeChangesHisotry
    {
        public const int MAX_STEPS = 20;

        private ChannelTree m_Tree;
        private ChannelTree m_Pending = null;
        private List<ChannelTree> m_Undo = new List<ChannelTree>();
        private List<ChannelTree> m_Redo = new List<ChannelTree>();

        public ChannelTreeChangesHisotry(ChannelTree tree)
        {
            m_Tree = tree;
        }

        private ChannelTree MakeCopy()
        {
            // A tree without parameters has nothing to restore (CopyFrom needs them).
            if (m_Tree.m_Parameters == null)
                return null;
            ChannelTree copy = new ChannelTree();
            copy.CopyFrom(m_Tree);
            return copy;
        }

        public void BeforeChanges()
        {
            m_Pending = MakeCopy();
        }

        public void AfterChanges(bool changed)
        {
            if (changed && m_Pending != null)
            {
                m_Undo.Add(m_Pending);
                if (m_Undo.Count > MAX_STEPS)
                    m_Undo.RemoveAt(0);
                m_Redo.Clear();
            }
            m_Pending = null;
        }

        public bool IsUndoPossible => m_Undo.Count > 0;
        public bool IsRedoPossible => m_Redo.Count > 0;

        /// <summary>
        /// Puts the tree back to the state before the last change and saves it.
        /// </summary>
        public bool Undo()
        {
            return Step(m_Undo, m_Redo);
        }

        public bool Redo()
        {
            return Step(m_Redo, m_Undo);
        }

        private bool Step(List<ChannelTree> from, List<ChannelTree> to)
        {
            if (from.Count == 0)
                return false;
            ChannelTree state = from[from.Count - 1];
            from.RemoveAt(from.Count - 1);
            ChannelTree current = MakeCopy();
            if (current != null)
                to.Add(current);
            m_Tree.CopyFrom(state);
            m_Tree.Save(null);
            IUIChannelTree ui = ChannelList._m == null ? null : ChannelList._m.GetUiChannelTreeIfCurrent(m_Tree);
            if (ui != null)
                ui.TotalRecreate();
            return true;
        }
    }
}
