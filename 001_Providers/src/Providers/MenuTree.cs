using System.Collections.Generic;

namespace Providers
{
    /// <summary>
    /// Menu of the signal-source tree (TvSourceItem.GetMenuTree): items hold a provider, a tree
    /// object or a group of providers as their tag.
    /// </summary>
    public class MenuTree
    {
        public enum EImages
        {
            None,
            Empty_Slot,
            Tuner2,
            Tuner4,
            Lnb,
            Switch,
            Positioner,
            Satellite
        }

        public enum EMode
        {
            /// <summary>
            /// The full tree with empty slots, for editing the sources.
            /// </summary>
            Tree,
            /// <summary>
            /// Only the providers, for choosing what to scan or update.
            /// </summary>
            Scan
        }

        /// <summary>
        /// Anything a menu item can stand for.
        /// </summary>
        public interface IItemTag
        {
        }

        /// <summary>
        /// Several providers behind one menu item (the "all" entry).
        /// </summary>
        public class GroupProvidersItemTag : List<Provider>, IItemTag
        {
        }

        public class Item
        {
            public string Text = "";
            public EImages ImageIndex = EImages.None;
            public IItemTag Tag = null;
            public List<Item> Nodes = new List<Item>();
        }
    }
}
