namespace OMS.Models.Shared.SaleOrder
{
    /// <summary>
    /// Copies a sale order to the customer with the given customer number.
    /// </summary>
    public class CopySaleOrderToCustomerModel
    {
        public CopySaleOrderToCustomerModel()
        {
        }

        public CopySaleOrderToCustomerModel(string customerNumber, long saleOrderId)
        {
            CustomerNumber = customerNumber;
            SaleOrderId = saleOrderId;
        }

        public string CustomerNumber { get; set; }
        public long SaleOrderId { get; set; }
    }

    /// <summary>
    /// The order created by a copy; ShowPrint tells the client to offer printing it.
    /// </summary>
    public class CopySaleOrderToCustomerResultModel
    {
        public long SaleOrderId { get; set; }
        public string SaleOrderNumber { get; set; }
        public bool ShowPrint { get; set; }
    }
}
