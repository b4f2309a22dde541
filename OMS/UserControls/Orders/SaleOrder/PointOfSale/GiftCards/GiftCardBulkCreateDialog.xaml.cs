/*
 * Code-behind for the gift card bulk-create dialog. Besides loading its markup, it sets the text
 * selection and caret of each TextEdit that raises this handler to white when that editor loads.
 */
using DevExpress.Xpf.Editors;
using System.Windows;
using System.Windows.Media;

namespace OMS.UserControls.Orders.SaleOrder.PointOfSale.GiftCards;

public partial class GiftCardBulkCreateDialog
{
    public GiftCardBulkCreateDialog()
    {
        InitializeComponent();
    }
    private void TextEdit_Loaded(object sender, RoutedEventArgs e)
    {
        var textEdit = sender as TextEdit;
        // Senders that are not TextEdit are ignored. The brushes are set on the inner TextBox
        // reached through EditCore, because those properties belong to the editing surface and not
        // to the TextEdit wrapper.
        if (textEdit is not null)
        {
            ((System.Windows.Controls.TextBox)textEdit.EditCore).SelectionBrush = Brushes.White;
            ((System.Windows.Controls.TextBox)textEdit.EditCore).CaretBrush = Brushes.White;
        }
    }
}
