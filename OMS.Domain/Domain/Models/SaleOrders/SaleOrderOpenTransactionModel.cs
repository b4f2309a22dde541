namespace OMS.Domain.Models.SaleOrders
{
    /// <summary>
    /// One line of an open point-of-sale order, kept by the server as an open transaction until
    /// the order is saved: the line, its order, customer and store, and the transaction it is
    /// kept under once it has one.
    /// </summary>
    public class SaleOrderOpenTransactionModel
    {
        public long? TransactionId { get; set; }

        public long? SaleOrderId { get; set; }

        public long? CustomerId { get; set; }

        public long? WarehouseId { get; set; }

        public SaleOrderItemModel Item { get; set; }
    }
}
