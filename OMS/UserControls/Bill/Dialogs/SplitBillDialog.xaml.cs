/*
 * Dialog content built on BaseDialogContent with object as its type argument; the code-behind only
 * loads its XAML layout.
 */
using OMS.View.Core.Controls.Dialog;
using System.Windows.Controls;

namespace OMS.UserControls.Bill.Dialogs
{
    /// <summary>
    /// Interaction logic for SplitBillDialog.xaml
    /// </summary>
    public partial class SplitBillDialog : BaseDialogContent<object>
    {
        public SplitBillDialog()
        {
            InitializeComponent();
        }
    }
}
