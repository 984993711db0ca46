using System.Collections.Generic;

namespace ChList
{
    /// <summary>
    /// What ChannelList.Save writes. An empty DevIDList means every device group.
    /// </summary>
    public class SaveParameters
    {
        /// <summary>
        /// Also write the extended channel data (descriptions, links, user fields).
        /// </summary>
        public bool bIncludeExt = true;
        /// <summary>
        /// Also write the channel trees and the list of trees.
        /// </summary>
        public bool bIncludeTrees = true;
        /// <summary>
        /// DeviceID.All values of the device groups to write.
        /// </summary>
        public List<uint> DevIDList = new List<uint>();
    }
}
