/*
 * Moves the selection of a list in answer to navigation keys, for an owner that holds the list and
 * supplies its item count, current index, enabled flags and page size. OnKeyPress turns a key into
 * a signed step count through GetStepsForUpdatedKeyCode, where negative means up, and hands it to
 * DoUp or DoDown. Those methods look for an enabled item to land on. If there is none, they fall
 * back to the owner's back button, then to wrapping around when UIOptions.bCyclicMoving is set.
 * Each outcome plays an up, down or impossible-move sound through UicApi.
 */
using CPC;
using CPC.Actions;
namespace UIC.UIElemetModels
{
    public class BaseListKeyImp
    {
        /// <summary>
        /// Receives every query and every selection change, so this class never stores the list or
        /// its current index itself.
        /// </summary>
        protected IBaseListKeyImpOwner _Owner;

        /// <summary>
        /// When false, neither direction can move the focus to the back button.
        /// </summary>
        bool _IsBackButtonPresent = false;
        bool _bLeftRightAsPages;

        public BaseListKeyImp(IBaseListKeyImpOwner o, bool isBackPresent, bool isLeftRightAsPage)
        {
            _Owner = o;
            _IsBackButtonPresent = isBackPresent;
            _bLeftRightAsPages = isLeftRightAsPage;
        }

        /// <summary>
        /// Callbacks the list control implements; indexes run from 0 to GetItemCount()-1.
        /// </summary>
        public interface IBaseListKeyImpOwner
        {
            void IBaseListKeyImpOwner_SelectItem(int index);
            bool IBaseListKeyImpOwner_IsEnabled(int index);
            bool IBaseListKeyImpOwner_IsBackButtonEnabled();
            void IBaseListKeyImpOwner_ToBackButton();
            int IBaseListKeyImpOwner_GetItemCount();
            int IBaseListKeyImpOwner_GetCurrentItemIndex();
            int IBaseListKeyImpOwner_GetPageUpDownCount();

        }

        public bool IsLeftRightAsPages()
        {
            return _bLeftRightAsPages;
        }

        public const int PageUpDownSteps = 10;
        /// <summary>
        /// Returns true for any key that maps to a non-zero step, on key-up too, so the key counts
        /// as handled although only key-down moves the selection.
        /// </summary>
        public bool OnKeyPress(MyKeycode keycode, bool isKeyDown, int current, int count)
        {
            int stems = GetStepsForUpdatedKeyCode(MyKeycodes.Update(keycode), _bLeftRightAsPages);
            if (stems == 0)
                return false;
            
                if (isKeyDown)
                {
                    if (stems < 0)
                    {
                        DoUp(-stems, current,count);
                    }
                    else
                    {
                        DoDown(stems,current,count);
                    }
                }
                return true;
           
        }
        /// <summary>
        /// Same as OnKeyPress but takes a signed step count directly and reads the current index
        /// and count from the owner.
        /// </summary>
        public void DoSteps(int step)
        {
            if (step < 0)
            {
                DoUp( -step, _Owner.IBaseListKeyImpOwner_GetCurrentItemIndex(), _Owner.IBaseListKeyImpOwner_GetItemCount());
            }
            else
            {
                DoDown(step, _Owner.IBaseListKeyImpOwner_GetCurrentItemIndex(), _Owner.IBaseListKeyImpOwner_GetItemCount()); 
            }
        }
        /// <summary>
        /// Example: step 3, current 5, items 3 and 2 enabled, item 4 disabled: the first loop
        /// checks 4, 3 and 2 and ends on 2; a disabled item still uses up a step here.
        /// </summary>
        public void DoUp(int step, int current, int count)
        {
            int dest = current;
            for (int i = current - 1; step > 0 && i >= 0; i--, step--)
            {

                if (_Owner.IBaseListKeyImpOwner_IsEnabled( i))
                {
                    dest = i;
                }
            }

            // Nothing enabled was within reach, so take the nearest enabled item above, however
            // far it is.
            for (int i = current -1; dest == current && i >= 0; i--)
            {
                if (_Owner.IBaseListKeyImpOwner_IsEnabled(i))
                {
                    dest = i;
                }
            }

            if (dest != current)
             {
                 UicApi.Owner.GetUiSoundApi().PlayUp();
                 _Owner.IBaseListKeyImpOwner_SelectItem(dest);

            }
            else if (_IsBackButtonPresent && _Owner.IBaseListKeyImpOwner_IsBackButtonEnabled())
            {
                UicApi.Owner.GetUiSoundApi().PlayUp();
                _Owner.IBaseListKeyImpOwner_ToBackButton();
            }
            else if (CPC.UIOptions.bCyclicMoving && count > 1)
            {
                UicApi.Owner.GetUiSoundApi().PlayUp();
                _Owner.IBaseListKeyImpOwner_SelectItem(count - 1);
            }
            else UicApi.Owner.GetUiSoundApi().ImpossibleMove();
        }

        /// <summary>
        /// Example: step 2, current 0, count 5, item 1 disabled: i=1 gives back its step, i=2 and
        /// i=3 are enabled, so dest is 3; disabled items are skipped without using a step.
        /// </summary>
        public void DoDown(int step, int current, int count)
        {            
            int dest = current;

            for (int i = current + 1; step > 0 && i < count; i++, step--)
            {                
                if (_Owner.IBaseListKeyImpOwner_IsEnabled( i))
                {
                    dest = i;
                }
                else step++;
            }

            // Nothing was picked in the first pass, so take the next enabled item below at any
            // distance.
            for (int i = current + 1; dest == current && i < count ; i++)
            {
                if (_Owner.IBaseListKeyImpOwner_IsEnabled(i))
                {
                    dest = i;
                }
                else step++;
            }


            if (dest != current)
            {
                UicApi.Owner.GetUiSoundApi().PlayDown();
                _Owner.IBaseListKeyImpOwner_SelectItem(dest);

            }
            else if (CPC.UIOptions.bCyclicMoving && _IsBackButtonPresent && _Owner.IBaseListKeyImpOwner_IsBackButtonEnabled())
            {
                UicApi.Owner.GetUiSoundApi().PlayDown();
                _Owner.IBaseListKeyImpOwner_ToBackButton();
            }
            else if (CPC.UIOptions.bCyclicMoving && count > 1)
            {
                UicApi.Owner.GetUiSoundApi().PlayDown();
                _Owner.IBaseListKeyImpOwner_SelectItem(0);
            }
            else UicApi.Owner.GetUiSoundApi().ImpossibleMove();
        }
        /// <summary>
        /// Returns the signed number of rows to move, or 0 for a key this class does not handle;
        /// left and right page only in page mode and while UIOptions.bLeftKeyForBack is off.
        /// </summary>
        public int GetStepsForUpdatedKeyCode(MyKeycode updatedKey, bool isLeftAsPages)
        {
            switch (updatedKey)
            {
                case MyKeycode.PageDown:
                    return _Owner.IBaseListKeyImpOwner_GetPageUpDownCount();
                case MyKeycode.DpadDown:
                    return 1;
                case MyKeycode.DpadRight:
                    if (isLeftAsPages && ! CPC.UIOptions.bLeftKeyForBack)  return _Owner.IBaseListKeyImpOwner_GetPageUpDownCount();
                    break;
                case MyKeycode.PageUp:
                    return -_Owner.IBaseListKeyImpOwner_GetPageUpDownCount();
                case MyKeycode.DpadUp:
                    return -1;
                case MyKeycode.DpadLeft:
                    if (isLeftAsPages && ! CPC.UIOptions.bLeftKeyForBack) return -_Owner.IBaseListKeyImpOwner_GetPageUpDownCount();
                    break;
            }
            return 0;
        }
        
    }
}
