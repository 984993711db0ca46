/*
 * Holds a name and an ID as public strings, with no validation or defaults.
 */
using System;

namespace BaseEngine
{
    public class RemoteControlModuleItem
    {
        public String Name;
        public String ID;
    }
}
