/*
 * One vendor item row from Excel: name, description, SKU and tax code, plus list cost and
 * discount, both of which are optional.
 */
namespace OMS.Models.Shared.ExcelModels.VendorItem
{
    public class VendorItemInfo
    {
        public string ItemName { get; set; }
        public string Description { get; set; }
        public string SKU { get; set; }
        public decimal? ListCost { get; set; }
        public decimal? Discount { get; set; }
        public string TaxCode { get; set; }
    }

}
