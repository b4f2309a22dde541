using OMS.Shared.Common.Enums.Crm.Brand;

namespace OMS.Models.Shared.Crm;

/// <summary>
/// The order terms recorded on a brand opportunity for the sale order made from it.
/// </summary>
public class BrandOpportunitySaleOrderDto
{
    public OrderOfferType? OfferType { get; set; }

    public OrderPackagingMethod? PackagingMethod { get; set; }
}
