namespace OMS.Models.Shared.PickOrder;

public class ProcessPickOrderResult
{
    /// <summary>
    /// This is true when any of the three error-action strings is non-empty. The NeedToResolve and
    /// CompanySettingsDisabled flags do not count toward it.
    /// </summary>
    public bool HasError => !string.IsNullOrEmpty(IncreaseItemsErrorAction) || !string.IsNullOrEmpty(DecreaseItemsErrorAction) || !string.IsNullOrEmpty(NotProcessedItemsErrorAction);

    public long? PickOrderId { get; set; } = null;

    public bool NeedToResolveIncreasedItems { get; set; } = false;

    public string? IncreaseItemsErrorAction { get; set; } = null;

    public bool IncreaseItemsCompanySettingsDisabled { get; set; } = false;

    public bool NeedToResolveDecreaseItems { get; set; } = false;

    public string? DecreaseItemsErrorAction { get; set; } = null;

    public bool DecreaseItemsCompanySettingsDisabled { get; set; } = false;

    public bool NeedToResolveNotProcessedItems { get; set; } = false;

    public string? NotProcessedItemsErrorAction { get; set; } = null;

    public bool NotProcessedItemsCompanySettingsDisabled { get; set; } = false;

    /// <summary>
    /// Starts empty. Callers can read and append to it without a null check.
    /// </summary>
    public IList<long> NewPickOrderIds { get; set; } = new List<long>();

    public bool PrintNeeded { get; set; } = false;
}
