namespace OMS.ViewModels.AssemblyOrder.Edit;

/// <summary>
/// Input of the substitute dialog opened from an assembly order component row.
/// </summary>
public class AssemblySubstituteInputModel
{
    public decimal AvailableQty { get; set; }

    public long AssemblyItemId { get; set; }

    public long WarehouseId { get; set; }

    public long ItemId { get; set; }

    public string AssemblyWarehouseCode { get; set; }

    public bool OutsideScheduleHorizon { get; set; }
}
