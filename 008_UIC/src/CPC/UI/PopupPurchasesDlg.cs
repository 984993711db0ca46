/*
 * Popup that offers the Pro upgrade, built on the generic popup element context. The OK button
 * starts a purchase. The cancel button is relabelled Restore and starts a restore of earlier
 * purchases. The custom button, labelled Cancel, takes no action of its own.
 */
using System.Text;
using UIC.UIElemetModels;
using UIC.PopupDialogs;

namespace CPC.UI
{
    public class PopupPurchasesDlg : PopupUIElemetsBaseContext
    {
        public PopupPurchasesDlg(DialogParams p)
        {
            _Caption = p.Caption;
        }

        string _Caption;
        public override string GetOKButtomCaptionOrNull()
        {
            return Loc.GetString("Buy");
        }

        public override string GetCustomButtomCaptionOrNull()
        {
            return Loc.GetString("Button_Cancel");
        }

        public override string GetCancelCaption()
        {
            return Loc.GetString("Restore");
        }

        public override void InitElemets(MyBundle state, UIElemetModelsViewCreator cr, IPopupPopupUIElemetsContextOwner owner)
        {
            base.InitElemets(state, cr, owner);

            string text = Loc.GetString("Upgrade to Pro");
            // An optional caption from the dialog parameters is shown as a first line above the
            // upgrade text.
            if (!string.IsNullOrEmpty(_Caption))
                text = _Caption + "\n" + text;

            new LabelModel(this, Creater.RootGroup, text, true, true);
        }


        public override bool OnCancel()
        {
            PurchasesManager._m.DoRestore();
            return true;
        }

        /// <summary>
        /// Does nothing beyond returning true, the same value OnCancel returns after starting a
        /// restore.
        /// </summary>
        public override bool DoCustomButton()
        {
            return true;
        }

        public override UIC.LeftMenuPages.LeftMenuPageModelContext.EResult DoSelfOK(bool isHardwareKey)
        {
            PurchasesManager._m.DoPurchase2();
            return UIC.LeftMenuPages.LeftMenuPageModelContext.EResult.Normal;
        }
    }
}
