/*
 * Requests inventory labels for the given ids; one label each by default.
 */
namespace OMS.Models.Shared.Item.Item;

public class RecordInventoryPrintLabelModel
{
    public RecordInventoryPrintLabelModel()
    {
        // Starts empty so callers can add ids without a null check.
        Ids = [];
    }

    public int CountOfLabels { get; set; } = 1;

    public IList<Guid> Ids { get; set; }
}
