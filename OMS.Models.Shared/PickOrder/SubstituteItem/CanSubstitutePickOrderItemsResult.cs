namespace OMS.Models.Shared.PickOrder.SubstituteItem;

/// <summary>
/// Collects the reasons a pick order line cannot be swapped for another item.
/// </summary>
public class CanSubstitutePickOrderItemsResult
{
    /// <summary>
    /// True only when all five error flags are false; ErrorMessage plays no part.
    /// </summary>
    public bool CanSubstitute => !LinkedPickOrderError && !DifferentItemsError && !NoLinkedSaleOrderError && !PrintedShipOrdersError && !PrintedRoutesError;

    public string? ErrorMessage { get; set; }

    public bool LinkedPickOrderError { get; set; }

    public bool DifferentItemsError { get; set; }

    public bool NoLinkedSaleOrderError { get; set; }

    public bool PrintedShipOrdersError { get; set; }

    public bool PrintedRoutesError { get; set; }
}
