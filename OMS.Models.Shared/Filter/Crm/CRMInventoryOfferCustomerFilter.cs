/*
 * Criteria for listing the customers of one CRM inventory offer group. It holds the group's Guid,
 * an optional customer type, customer and purchase date bounds, and paired yes/no flags for
 * purchase, email and request state.
 */
using OMS.Models.Shared.Base.Filter;

namespace OMS.Models.Shared.Filter.Crm;

public class CRMInventoryOfferCustomerFilter : BaseFilter
{
    public Guid OfferGroupId { get; set; }

    public long? CustomerTypeId { get; set; }

    public long? CustomerId { get; set; }

    public DateTime? PurchaseDateFrom { get; set; }

    public DateTime? PurchaseDateTo { get; set; }

    public bool HavePurchased { get; set; }

    public bool HaveNotPurchased { get; set; }

    public bool ShowEmailSent { get; set; }

    public bool ShowEmailNotSent { get; set; }

    public bool ShowRequested { get; set; }

    public bool ShowNotRequested { get; set; }
}
