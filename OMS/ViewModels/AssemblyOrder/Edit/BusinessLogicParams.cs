namespace OMS.ViewModels.AssemblyOrder.Edit;

/// <summary>
/// The business steps a save of an assembly order may skip (a notes-only change skips them all).
/// </summary>
public class BusinessLogicParams
{
    public bool SkipAssemblyOrderCost { get; set; }

    public bool SkipItemReleasing { get; set; }

    public bool SkipFinancialStockSync { get; set; }

    public bool SkipQuantityHold { get; set; }

    public bool SkipQuantityOnOrderUpdate { get; set; }
}
