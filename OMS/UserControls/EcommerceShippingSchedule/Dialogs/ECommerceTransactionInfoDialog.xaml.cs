/*
 * Code-behind for a XAML-defined dialog content derived from BaseDialogContent<object>. Its
 * constructor only loads the markup.
 */
using System.Windows;
using OMS.View.Core.Controls.Dialog;

namespace OMS.UserControls.EcommerceShippingSchedule.Dialogs;
/// <summary>
/// Interaction logic for ECommerceTransactionInfoDialog.xaml
/// </summary>
public partial class ECommerceTransactionInfoDialog : BaseDialogContent<object>
{
    public ECommerceTransactionInfoDialog()
    {
        InitializeComponent();
    }
}
