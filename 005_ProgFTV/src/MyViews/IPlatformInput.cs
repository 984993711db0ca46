using CPC.Actions;

namespace ProgFTV.MyViews
{
    /// <summary>
    /// The input that the platform hands to a view of the shell and that Xamarin.Forms has no event
    /// for: a key while the view or one of its children has the focus, and a long press. Each
    /// returns false when the view does not take it (the platform then does what it does by
    /// default: moves the focus, or taps on Enter).
    /// </summary>
    public interface IPlatformInput
    {
        bool OnKey(MyKeycode key, bool isDown, int repeatCount, bool longPress);
        bool OnLongPress();
    }
}
