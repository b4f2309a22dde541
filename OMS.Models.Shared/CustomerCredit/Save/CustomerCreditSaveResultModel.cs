namespace OMS.Models.Shared.CustomerCredit.Save;

public class CustomerCreditSaveResultModel
{
    public long CustomerCreditId { get; set; }
    /// <summary>
    /// Null unless a replacement sale order was created.
    /// </summary>
    public long? SaleOrderId { get; set; }

    /// <summary>
    /// True when the customer has open invoices the saved credit can be applied to.
    /// </summary>
    public bool VendorCreditNeedToApply { get; set; }

    /// <summary>
    /// The amount of the saved credit that is still available to apply.
    /// </summary>
    public decimal AvailableAmount { get; set; }
}
