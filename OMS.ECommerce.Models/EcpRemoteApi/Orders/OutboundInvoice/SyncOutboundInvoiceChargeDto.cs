/*
 * Holds one allowance or charge for an outbound invoice sync, carrying its scope, a flag, a code,
 * an amount and a description.
 */
namespace OMS.ECommerce.Models.EcpRemoteApi.Orders.OutboundInvoice
{
    public class SyncOutboundInvoiceChargeDto
    {
        public OutboundEdiInvoiceChargeScope ChargeScope { get; set; }
        public bool IsAllowance { get; set; }
        public string Code { get; set; }
        public decimal Amount { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// LineIndex is nullable, so a charge can name one line by index or leave it null when no
        /// line applies.
        /// </summary>
        public int? LineIndex { get; set; }
    }
}
