namespace OMS.Models.Shared.PickOrder;

/// <summary>
/// Sets the lot and serial number on a quantity of a pick order line.
/// </summary>
public class UpdateLotSerialNumberDto
{
    public string LotNumber { get; set; }

    public string SerialNumber { get; set; }

    public long PickOrderItemId { get; set; }

    public decimal Qty { get; set; }
}
