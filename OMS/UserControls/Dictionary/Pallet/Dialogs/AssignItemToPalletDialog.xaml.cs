/*
 * Code-behind for the dialog that assigns an item to a pallet. It derives from
 * BaseDialogContent<object> and only loads its XAML in the constructor.
 */
using System.Windows;
using OMS.Domain;
using OMS.View.Core.Controls.Dialog;

namespace OMS.UserControls.Dictionary.Pallet.Dialogs
{
    /// <summary>
    /// Interaction logic for AssignItemToPalletDialog.xaml
    /// </summary>
    public partial class AssignItemToPalletDialog : BaseDialogContent<object>
    {
        public AssignItemToPalletDialog()
        {
            InitializeComponent();
        }
    }
}
