/*
 * Holds one line of an EDI order: the product, quantity, pack, price, tax, discount, commission,
 * shipping amounts and status. It serves as the item type in EdiEcpOrderDto.Items.
 */
using OMS.ECommerce.Models.EcpRemoteApi.Orders.Base;

namespace OMS.ECommerce.Models.EcpRemoteApi.Orders.Edi
{
    public class EdiEcpOrderItemDto : IEcpOrderItemDto
    {
        /// <summary>
        /// Id is nullable, so a line can exist before it has an identifier. PurchaseOrderId and
        /// ProductId are required values and default to 0.
        /// </summary>
        public long? Id { get; set; }
        public long PurchaseOrderId { get; set; }
        public long ProductId { get; set; }
        public decimal Qty { get; set; }
        public string MeasurmentCode { get; set; }
        public decimal UnitPrice { get; set; }
        public long UnitsInPack { get; set; }
        public string UnitsInPackMeasurementCode { get; set; }
        public long? OmsListingId { get; set; }
        public decimal? TaxPercent { get; set; }
        /// <summary>
        /// Rate has only a getter and always returns UnitPrice. A JSON "Rate" value cannot set it,
        /// so a price must be written to UnitPrice.
        /// </summary>
        public decimal Rate { get { return UnitPrice; } }
        public decimal? DiscountAmount { get; set; }
        public EcpOrderItemStatus Status { get; set; }
        public decimal? Commission { get; set; }
        public decimal? ShippingCost { get; set; }
        public decimal? ShippingCharge { get; set; }
        /// <summary>
        /// The commission detail is held as a single string, separate from the nullable decimal
        /// Commission total.
        /// </summary>
        public string CommissionDetails { get; set; }
        public string Description { get; set; }
    }
}
