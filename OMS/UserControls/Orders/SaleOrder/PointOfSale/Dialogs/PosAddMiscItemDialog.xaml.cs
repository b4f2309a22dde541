using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.SaleOrder.PointOfSale.Dialogs;
using OMS.ViewModels.SaleOrder.PointOfSale.Dialogs.Models;

namespace OMS.UserControls.Orders.SaleOrder.PointOfSale.Dialogs;

/// <summary>
/// Adds a miscellaneous item to the point-of-sale order for a barcode that was not found, with an
/// optional rate.
/// </summary>
public partial class PosAddMiscItemDialog : BaseDialogContent<string>
{
    public PosAddMiscItemDialog()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Hands the barcode that was not found to the view model's model, which shows it and hands it
    /// back with the item.
    /// </summary>
    public override Task InitializeAsync(string param)
    {
        GetViewModel<PointOfSaleAddMiscItemDialogViewModel>().Model = new AddMiscItemDialogModel { Barcode = param };
        return Task.CompletedTask;
    }
}
