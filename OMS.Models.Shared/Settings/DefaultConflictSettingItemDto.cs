namespace OMS.Models.Shared.Settings;

/// <summary>
/// One default a new purchase order line takes when its item is already open in the order: the
/// line field (ParameterOption, the field's name) and the value set on it, when it applies (new
/// customer orders, new open orders) and the conflict filters it is kept for.
/// </summary>
public class DefaultConflictSettingItemDto
{
    public string ParameterOption { get; set; }

    public string ParameterValue { get; set; }

    public bool UseOnlyWhenCreatingNewCustomerOrder { get; set; }

    public bool UseOnlyWhenCreatingNewOpenOrder { get; set; }

    public IList<long> FilterViewModelIds { get; set; } = new List<long>();
}
