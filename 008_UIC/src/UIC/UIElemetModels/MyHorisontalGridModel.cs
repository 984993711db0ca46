/*
 * Backs a two-column grid whose view comes from the context's creator. Its left and right groups
 * serve as parents for the elements placed in each column.
 */
using UIC.LeftMenuPages;

namespace UIC.UIElemetModels
{
    public class MyHorisontalGridModel : UIElemetBaseModel
    {
        IHorisontalGrid _View;

        public MyHorisontalGridModel(LeftMenuPageModelContext context) : base(context)
        {
            _View = context.Creater.CreateMyHorisontalGrid();
        }

        public IGroup IGroup_GetLeftParent()
        {
            return _View.IGroup_GetLeftParent();
        }

        public IGroup IGroup_GeRightParent()
        {
            return _View.IGroup_GeRightParent();
        }
    }
}
