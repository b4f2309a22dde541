/*
 * Sale order row for a suggested item, adding customer name, order and requested ship dates and a
 * quantity to NameDto's fields.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.PurchaseOrder.Suggest
{
    public class SuggestPoSaleOrderInfoItemModel : NameDto
    {
        public string CustomerName { get; set; }

        public DateTime? OrderDate { get; set; }

        public DateTime? RequestedShipDate { get; set; }

        /// <summary>
        ///     Default case pack if exist
        /// </summary>
        public decimal Qty { get; set; }
    }
}
