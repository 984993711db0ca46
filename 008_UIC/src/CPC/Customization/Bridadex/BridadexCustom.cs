/*
 * Customization adding nothing to BaseCustom, since it overrides no member.
 */
namespace CPC.Customization.Bridadex
{
    class BridadexCustom : BaseCustom
    {
        public BridadexCustom()
        {
        }
    }
}
