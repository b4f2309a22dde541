/*
 * Criteria for listing the customers of selected brands. It holds brand and sales rep id lists, an
 * optional customer type, customer and purchase date bounds, and paired bool flags for purchase,
 * email and request state, plus a flag for open orders.
 */
using OMS.Models.Shared.Base.Filter;

namespace OMS.Models.Shared.Filter.Crm;

public class CrmBrandCustomerFilter : BaseFilter
{
    public IList<long> BrandIds { get; set; }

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

    public bool ShowOpenOrders { get; set; }
    
    public IList<long> SalesRepIds { get; set; }
}
