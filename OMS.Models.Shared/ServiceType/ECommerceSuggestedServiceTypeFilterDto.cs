namespace OMS.Models.Shared.ServiceType;

/// <summary>
/// Filter for the service types suggested for a shipment from a warehouse to a zip code.
/// </summary>
public class ECommerceSuggestedServiceTypeFilterDto
{
    public long? WarehouseId { get; set; }

    public string ZipCode { get; set; }
}
