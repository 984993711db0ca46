/*
 * Treats both the hiding and the plain no-panel modes as an empty left panel.
 */
namespace CPC.UI
{
    public class LeftPanelMode
    {
        public static bool IsNone(ELeftPanelMode e)
        {
            return (e == ELeftPanelMode.NoneButHiding || e == ELeftPanelMode.None);
        }
    }
}
