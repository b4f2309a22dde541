/*
 * Links a production request to one sale order line, with its sale order, customer and customer
 * PO.
 */
namespace OMS.Models.Schedule.Production;

public class ProductionLineRequestSaleOrderItemInfo
{
    public long RequestId { get; set; }
    public long SaleOrderItemId { get; set; }
    public string SaleOrderItemDescription { get; set; }
    public long SaleOrderId { get; set; }
    public string SONumber { get; set; }
    public long CustomerId { get; set; }
    public string CustomerName { get; set; }
    public string CustomerPO { get; set; }

    /// <summary>
    /// Produces "SONumber; Customer: CustomerName;" with a trailing semicolon; null values print as
    /// empty text.
    /// </summary>
    public override string ToString()
    {
        return $"{SONumber}; Customer: {CustomerName};";
    }
}
