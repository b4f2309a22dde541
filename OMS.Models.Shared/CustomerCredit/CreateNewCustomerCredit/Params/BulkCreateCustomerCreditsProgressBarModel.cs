/*
 * Groups the bulk credit rows under one action id.
 */
namespace OMS.Models.Shared.CustomerCredit.CreateNewCustomerCredit.Params;

public class BulkCreateCustomerCreditsProgressBarModel
{
    public IList<BulkCreateCustomerCreditsModel> Items { get; set; }
    /// <summary>
    /// A Guid; a new instance holds Guid.Empty until it is set.
    /// </summary>
    public Guid ActionIdentifier { get; set; }
}
