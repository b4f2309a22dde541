namespace OMS.Models.Shared.PickOrder;

public class ProcessPickOrderResult
{
    private bool _hasError;

    /// <summary>
    /// This is true when any of the three error-action strings is non-empty, or when it was set
    /// (a save that failed on the client). The NeedToResolve and CompanySettingsDisabled flags do
    /// not count toward it.
    /// </summary>
    public bool HasError
    {
        get => _hasError || !string.IsNullOrEmpty(IncreaseItemsErrorAction) || !string.IsNullOrEmpty(DecreaseItemsErrorAction) || !string.IsNullOrEmpty(NotProcessedItemsErrorAction);
        set => _hasError = value;
    }

    /// <summary>
    /// True when the server could not save some of the picked lines sent with the request.
    /// </summary>
    public bool HasUnsavedItems { get; set; }

    /// <summary>
    /// Messages keyed by the line they are about; key 0 is a message about the whole order.
    /// </summary>
    public IDictionary<long, string> ValidationMessages { get; set; } = new Dictionary<long, string>();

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
