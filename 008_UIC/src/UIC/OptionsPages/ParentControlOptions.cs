/*
 * Parental control page for setting the admin password. When protection is active it asks for the
 * old password as well as the new one. ApplyOptions passes both to the parental control object and
 * shows an error if the change is refused.
 */
using System.Text;


using UIC.UIElemetModels.Folder;
using UIC.UIElemetModels;
using ChList;
using CPC.UI;
using UIC.LeftMenuPages;
using CPC;

namespace UIC.OptionsPages
{
    public class ParentControlOptions : LeftMenuPageModelContext
    {
        #region Vars

        /// <summary>
        /// Если доступ уже установлен, то здесь пусто
        /// </summary>
        PasswordModel _OldPassword = null;
        PasswordModel _NewPassword;
        bool _applyed = false;
        #endregion

        #region  -- Factory --
        public ParentControlOptions(  object parentView, UIElemetModels.MyBundle state,  UIElemetModelsViewCreator cr  )
            : base(state, cr)
        {
            if (!ChList.ChListOptions.g_ParentControl.IsDisabledProtection())
            {
                _OldPassword = new PasswordModel(this, Creater.RootGroup, PasswordModel.EType.Old, "", "");
            }
            _NewPassword = new PasswordModel(this, Creater.RootGroup, PasswordModel.EType.New, "", Loc.GetString("Parent control tooltip"));
        }
        #endregion

        #region -- Overrides  --
        public override string GetCaption()
        {
            return Loc.GetString("Parent control");
        }
        public override bool ApplyOptions()
        {
            // After one successful change, further apply calls return true without touching the
            // password again.
            if (_applyed)
                return true;

            // With protection disabled no old-password field exists, and an empty string is passed
            // instead.
            string oldp = _OldPassword == null ? "" : _OldPassword.GetValueFromUI();
            string newp = _NewPassword.GetValueFromUI();


            if (!ChList.ChListOptions.g_ParentControl.SetAdminPassword(oldp, newp, true))
            {
                PopupDialogs.MessageBox.ShowErrorMessageBox(Loc.GetString("Password is incorrect. Access denied"));
                // False reports the failed change to the caller, and _applyed stays unset so a
                // later apply tries again.
                return false;
            }

            _applyed = true;




            return true;

        }

        public override bool IsCancelBackButton()
        {
            return true;
        }

        #endregion


    }
}
