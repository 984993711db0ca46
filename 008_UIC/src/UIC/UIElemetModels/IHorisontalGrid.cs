/*
 * Lets a horizontal grid hand out its left and right parent groups.
 */
using VOD;

namespace UIC.UIElemetModels
{
    public interface IHorisontalGrid
    {
        IGroup IGroup_GetLeftParent();
        IGroup IGroup_GeRightParent();
    }

}
