namespace OMS.Models.Shared.PickOrder;

/// <summary>
/// Sets a new pick date on one pick order.
/// </summary>
public class UpdatePickDateModel
{
    public long PickOrderId { get; set; }

    public DateTime Date { get; set; }
}
