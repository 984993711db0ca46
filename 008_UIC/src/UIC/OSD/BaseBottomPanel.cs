/*
 * Abstract bases for the top and bottom OSD panels. Each keeps the IOSDPanelOwner it was built
 * with in _OSD and offers virtual hooks with empty or fixed defaults, so a subclass overrides only
 * the lifecycle, timer, key or visibility callbacks it needs.
 */
using CPC.Actions;

namespace UIC.OSD
{
    public abstract class BaseTopPanel
    {
        protected IOSDPanelOwner _OSD = null;

        public BaseTopPanel(IOSDPanelOwner owner)
        {
            _OSD = owner;
        }

        public virtual void AfterCreate()
        {

        }

        public virtual void OnDestroy()
        {

        }


        public virtual void AfterSetChannel()
        {

        }

        public virtual void OnTimer()
        {

        }
    }

    public abstract class BaseBottomPanel
    {
        protected IOSDPanelOwner _OSD = null;


        public BaseBottomPanel(IOSDPanelOwner osd)
        {
            _OSD = osd;

        }

        public virtual void OnDestroy()
        {

        }

        

        public virtual void OnUpdate()
        {

        }



        public virtual void OnTimer()
        {

        }

        public virtual void OnInitParamEvent(EAction action)
        {

        }

        public virtual bool IsPossibleForAutoHide()
        {
            return true;
        }


        public virtual bool IsTimeShiftVisible()
        {
            return false;

        }

        /// <summary>
        /// By default no key is handled: this returns false and leaves ProcessByGui as the caller
        /// set it.
        /// </summary>
        public virtual bool OsdOnKeypress(MyKeycode key, bool isDown, ref bool ProcessByGui)
        {
            return false;
        }

    }
}
