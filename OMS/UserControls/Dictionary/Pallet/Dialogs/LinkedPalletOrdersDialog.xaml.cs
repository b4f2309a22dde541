/*
 * Code-behind for a dialog's content, derived from BaseDialogContent with object as its type
 * argument; the constructor only loads the XAML.
 */
using OMS.Core.Base;
using OMS.Managers;
using OMS.Resources;
using OMS.View.Core.Controls.Dialog;
using System.Collections.Generic;

namespace OMS.UserControls.Dictionary.Pallet.Dialogs
{
    /// <summary>
    /// Interaction logic for LinkedPalletOrdersDialog.xaml
    /// </summary>
    public partial class LinkedPalletOrdersDialog : BaseDialogContent<object> 
    {
        public LinkedPalletOrdersDialog()
        {
            InitializeComponent();
        }
    }
}
