/*
 * Data holder pairing an optional rate and a barcode with a selling item model.
 */
using OMS.Models.Shared.Item.SellingItem;

namespace OMS.ViewModels.SaleOrder.PointOfSale.Dialogs.Models
{
    public class AddMiscItemDialogModel
    {
        public decimal? Rate { get; set; }
        public string Barcode { get; set; }
        public SellingItemModel Item { get; set; }
    }
}
