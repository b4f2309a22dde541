namespace OMS.Models.Shared.CustomerCredit.Save;

public class CustomerCreditSaveResultModel
{
    public long CustomerCreditId { get; set; }
    /// <summary>
    /// Null unless a replacement sale order was created.
    /// </summary>
    public long? SaleOrderId { get; set; }
}
