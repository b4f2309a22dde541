/*
 * Carries a purchase order number, expected date and quantity for allocation views, with the unit
 * of measure fields hidden from JSON output.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.UnitOfMeasure.Models;

namespace OMS.Models.Shared.PurchaseOrder;

public class AllocationManagerPONumberDto : BaseDto, IUnitOfMeasured
{
    public string PONumber { get; set; }
    public DateTime? ExpectedDate { get; set; }

    public decimal Qty { get; set; }

    [JsonIgnore] public long? UnitOfMeasureId { get; set; }

    [JsonIgnore] public UnitOfMeasureDto UnitOfMeasure { get; set; }
}
