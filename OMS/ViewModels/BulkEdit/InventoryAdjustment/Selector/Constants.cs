namespace OMS.ViewModels.BulkEdit.InventoryAdjustment.Selector;

/// <summary>
/// The view-parameter keys of the adjustment lines' unit-of-measure selector.
/// </summary>
public static class Constants
{
    /// <summary>
    /// The selector's request (a UnitOfMeasureSelectorModel).
    /// </summary>
    public const string InputParameter = "InputParameter";
}
