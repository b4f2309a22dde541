/*
 * Code-behind that only builds the XAML-defined content of this dialog and adds no behaviour of
 * its own.
 */
using System.Windows.Controls;
using OMS.View.Core.Controls.Dialog;

namespace OMS.UserControls.Orders.SaleOrder.PointOfSale.Dialogs;

public partial class PointOfSaleUpdateDatesAfterConvertToDraftDialog
{
    public PointOfSaleUpdateDatesAfterConvertToDraftDialog()
    {
        InitializeComponent();
    }
}
