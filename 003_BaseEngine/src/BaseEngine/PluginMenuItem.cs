/*
 * Describes one plugin menu entry, with m_SubItems nesting entries into a tree.
 * m_ShowWindowCounter is static, so every item shares it.
 */
using System.Collections.Generic;

namespace BaseEngine
{
    public class PluginMenuItem
    {
        public string m_Caption;

        public int m_ID;

        public bool m_bChecked;
        public bool m_bDefault;
        public bool m_bSeparator;
        public bool m_bDisabled;
        public List<PluginMenuItem> m_SubItems;

        public static int m_ShowWindowCounter;

    }
}
