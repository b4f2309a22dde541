/*
 * Counts of a customer's open and ready-to-ship special orders.
 */
namespace OMS.Models.Shared.Customer.SpecialOrder
{
    public class CustomerSpecialOrderCounters
    {
        public long CustomerId { get; set; }
        public long OpenOrdersCount { get; set; }
        public long ReadyToShipOrdersCount { get; set; }
    }
}
