/*
 * Adds vendor and vendor quote item ids to the item cost model.
 */
namespace OMS.UnitOfMeasure.Models.Item
{
    public class UomItemVendorModel : UomItemModel
    {
        public long? VendorId { get; set; }

        public long? VendorQuoteItemId { get; set; }
    }
}
