/*
 * Assigns a carrier to the ids inherited from IdsModel; the service and the numeric package type
 * are optional.
 */
using OMS.Models.Shared.Base;

namespace OMS.ECommerce.Models.EcommerceShippingSchedule.Params;

public class ECommerceShippingScheduleAssignCarrierModel : IdsModel
{
    public long CarrierId { get; set; }

    public long? ServiceId { get; set; }

    public int? PackageType { get; set; }
}
