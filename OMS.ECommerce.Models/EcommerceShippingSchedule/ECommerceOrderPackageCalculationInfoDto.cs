/*
 * Describes a packaging option for an order: name, package quantity, stock on hand, a numeric
 * package type and its items.
 */
using System.Collections.Generic;

namespace OMS.ECommerce.Models.EcommerceShippingSchedule;

public class ECommerceOrderPackageCalculationInfoDto
{
    public long? Id { get; set; }

    public string PackagingName { get; set; }

    public decimal? PackageQty { get; set; }

    public decimal? InStock { get; set; }

    /// <summary>
    /// Kept as a plain nullable int rather than an enum.
    /// </summary>
    public int? PackageType { get; set; }

    public IList<ECommerceOrderPackageCalculationInfoItemDto> Items { get; set; }
}
