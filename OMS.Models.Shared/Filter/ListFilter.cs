namespace OMS.Models.Shared.Filter;

/// <summary>
/// Lists an order's pack, pick or label information, for a user.
/// </summary>
public class ListFilter
{
    public long UserId { get; set; }

    public long? SaleOrderId { get; set; }

    public long? ShipOrderId { get; set; }

    public long? PickOrderId { get; set; }
}

/// <summary>
/// Finds one entity by its id.
/// </summary>
public class EntityFilter
{
    public long? Id { get; set; }
}
