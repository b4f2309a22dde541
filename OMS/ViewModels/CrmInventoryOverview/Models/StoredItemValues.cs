namespace OMS.ViewModels.CrmInventoryOverview.Models;

// The three numbers stored against a catalog item, in the shape the
// reconciliation routine compares against — so the decision itself needs no server.
public class StoredItemValues
{
    /// <summary>
    /// Null means nothing is stored, which is different from a stored zero.
    /// </summary>
    public decimal? ListCost { get; init; }

    public decimal? Msrp { get; init; }

    public decimal? PriceA { get; init; }
}
