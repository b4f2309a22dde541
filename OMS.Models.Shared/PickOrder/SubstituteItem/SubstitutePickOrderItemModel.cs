namespace OMS.Models.Shared.PickOrder.SubstituteItem;

/// <summary>
/// Asks to swap a pick order line's item, with the new quantity, a price, a reason, and whether to
/// keep the old price.
/// </summary>
public class SubstitutePickOrderItemModel
{
    public long PickOrderItemId { get; set; }

    public long? SubstituteItemId { get; set; }

    public decimal Price { get; set; }

    public decimal Qty { get; set; }

    public string Reason { get; set; }

    public bool UseOriginalPrice { get; set; }
}
