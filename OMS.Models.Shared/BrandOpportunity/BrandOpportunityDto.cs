/*
 * Carries one brand opportunity between layers: when it was created, the brand and customer it
 * links, attached files, related orders, its status, and the request and response messages. Brand
 * and Customer are nullable alongside their ids, so either object may be absent even when its id
 * is set.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Crm;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.RecentTransaction;
using OMS.Models.Shared.Storage;
using OMS.Shared.Common.Enums.Crm.Brand;

namespace OMS.Models.Shared.BrandOpportunity;

public class BrandOpportunityDto : BaseDto
{
    public DateTime CreateDate { get; set; }
    
    public long? BrandId { get; set; }
    
    public BrandDto? Brand { get; set; }
    
    public long? CustomerId { get; set; }
    
    public BrandCustomerShortDto? Customer { get; set; }
    
    /// <summary>
    /// Files and RelatedOrders have no default list here, so they stay null until something assigns
    /// them.
    /// </summary>
    public IList<FileModel> Files { get; set; }
    
    public IList<RecentTransactionItemDto> RelatedOrders { get; set; }
    
    public BrandOpportunityStatus Status { get; set; }
    
    public string? RequestMessage { get; set; }
    
    public string? ResponseMessage { get; set; }

    /// <summary>
    /// Order terms for the sale order made from this opportunity.
    /// </summary>
    public BrandOpportunitySaleOrderDto? SaleOrder { get; set; }
}
