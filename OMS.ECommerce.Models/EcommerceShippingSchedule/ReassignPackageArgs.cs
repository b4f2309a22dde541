using System.Collections.Generic;

namespace OMS.ECommerce.Models.EcommerceShippingSchedule;

/// <summary>
/// Reassigns the packages of sale orders: to the package given, or by the packaging rules when
/// SplitByRules is set (then the package may be null).
/// </summary>
public class ReassignPackageArgs
{
    public ReassignPackageArgs(IList<long> saleOrderIds, long? packageId, bool splitByRules)
    {
        SaleOrderIds = saleOrderIds;
        PackageId = packageId;
        SplitByRules = splitByRules;
    }

    public IList<long> SaleOrderIds { get; }

    public long? PackageId { get; }

    public bool SplitByRules { get; }
}
