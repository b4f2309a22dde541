/*
 * Extends the send-to-pick package with its own ShipOrderId, which hides the inherited one.
 */
namespace OMS.ECommerce.Models.EcommerceShippingSchedule;

public class GenerateLtlPackagesByPalletsResultModel : ECommerceSendToPickPackageDto
{
    public long? ShipOrderId { get; set; }
}
