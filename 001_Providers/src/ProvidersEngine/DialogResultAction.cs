/*
 * Chains callbacks run with a dialog's result. Each action forwards the result to its predecessor.
 * ApplyActionChain splices a whole chain in right after this node. MyDialogOwner holds no state.
 */
namespace ProvidersEngine
{

    public class MyDialogOwner
    {
        public MyDialogOwner()
        {
        }
    }

    public class DialogResultAction
    {
        protected DialogResultAction _PreviousAction = null;

        public DialogResultAction(DialogResultAction a)
        {
            this._PreviousAction = a;
        }

        public virtual void Action(bool result)
        {
            if (_PreviousAction != null)
                _PreviousAction.Action(result);
        }

        private DialogResultAction GetLast(DialogResultAction a)
        {
            while (a._PreviousAction != null)
            {
                a = a._PreviousAction;
            }

            return a;
        }

        public void ApplyActionChain(DialogResultAction a)
        {
            if (a == null)
                return;

            // Example: with this → P, applying A → B gives this → A → B → P, so P still runs last.
            GetLast(a)._PreviousAction = this._PreviousAction;
            _PreviousAction = a;
        }
    }
}
