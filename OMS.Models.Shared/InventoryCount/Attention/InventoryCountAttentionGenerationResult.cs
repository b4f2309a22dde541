/*
 * Collects a generation run's outcome; the constructor starts both lists empty so results can be
 * added at once.
 */
namespace OMS.Models.Shared.InventoryCount.Attention;

public class InventoryCountAttentionGenerationResult
{
    public InventoryCountAttentionGenerationResult()
    {
        CountOrderIds = new List<long>();
        Failures = new List<string>();
    }

    public IList<long> CountOrderIds { get; set; }

    public int RowsCounted { get; set; }

    public IList<string> Failures { get; set; }
}
