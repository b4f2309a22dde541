/*
 * One item handed to a quoting window: item id, optional links to a sale order item and a purchase
 * order request, name, description, quantity and unit.
 */
namespace OMS.Quoting.Navigation.Models
{
    public class QuoteItemNavigationModel
    {
        #region Properties

        public long ItemId { get; set; }

        public long? SaleOrderItemId { get; set; }

        public long? PurchaseOrderRequestId { get; set; }

        public string ItemName { get; set; }

        public string Description { get; set; }

        public decimal Qty { get; set; }

        public long? UnitOfMeasureId { get; set; }

        #endregion

    }
}
