/*
 * Wraps a single nullable go-live date; null means no date is set.
 */
namespace OMS.Models.Shared.Reports
{
    public class InventoryGoLiveDate
    {
        public DateTime? Value { get; set; }
    }
}
