/*
 * Takes only an optional warehouse id and no rule id.
 */
namespace OMS.Models.Shared.InventoryCount.SheetRules
{
    public class GenerateNowSheetRulesContract
    {
        public long? WarehouseId { get; set; }
    }
}
