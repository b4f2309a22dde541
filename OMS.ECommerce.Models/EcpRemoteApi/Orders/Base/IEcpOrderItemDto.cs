/*
 * Common shape of an order line: product, quantity, rate, tax, discount, commission, shipping and
 * item status.
 */
namespace OMS.ECommerce.Models.EcpRemoteApi.Orders.Base
{
    public interface IEcpOrderItemDto
    {
        public long? Id { get; set; }
        public long ProductId { get; set; }
        public decimal Qty { get; set; }
        public long? OmsListingId { get; set; }
        public decimal? TaxPercent { get; set; }
        /// <summary>
        /// Get-only, unlike the other members, so code working through this interface can read the
        /// rate but not set it.
        /// </summary>
        public decimal Rate { get;}
        public decimal? DiscountAmount { get; set; }
        public EcpOrderItemStatus Status { get; set; }
        public decimal? Commission { get; set; }
        public decimal? ShippingCost { get; set; }
        public decimal? ShippingCharge { get; set; }
        public string CommissionDetails { get; set; }
        public string Description { get; set; }
    }
}
