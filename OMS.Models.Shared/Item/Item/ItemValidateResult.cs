namespace OMS.Models.Shared.Item.Item;

/// <summary>
/// Result of the server check of an item before save: Success false blocks the save, IsWarningFound asks the
/// user to confirm; ValidateError holds the message in both cases.
/// </summary>
public class ItemValidateResult
{
    public bool Success { get; set; }

    public bool IsWarningFound { get; set; }

    public string ValidateError { get; set; }
}
