/*
 * Assigns a package to the inherited ids, with a flag named for splitting by packaging rules.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Item.Packaging;

namespace OMS.ECommerce.Models.EcommerceShippingSchedule.Params;

public class ECommerceShippingScheduleAssignPackageModel : IdsModel
{
    public PackageItemDto Package { get; set; }

    public bool SplitByPackagingRules { get; set; }
}
