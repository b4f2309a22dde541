/*
 * Dialog content for bulk voucher creation. Its only logic makes the selection and caret of a
 * TextEdit's inner text box white once it loads.
 */
using System.Windows;
using System.Windows.Media;
using DevExpress.Xpf.Editors;
using OMS.View.Core.Controls.Dialog;
using TextBox = System.Windows.Controls.TextBox;

namespace OMS.UserControls.Orders.SaleOrder.PointOfSale.Vouchers;

public partial class VoucherBulkCreateDialog : BaseDialogContent<object>
{
    public VoucherBulkCreateDialog()
    {
        InitializeComponent();
    }

    /// <summary>
    /// The casts expect sender to be a TextEdit whose EditCore is a WPF TextBox, and any other type
    /// throws InvalidCastException.
    /// </summary>
    private void TextEdit_Loaded(object sender, RoutedEventArgs e)
    {
        ((TextBox)((TextEdit)sender).EditCore).SelectionBrush = Brushes.White;
        ((TextBox)((TextEdit)sender).EditCore).CaretBrush = Brushes.White;
    }
}
