namespace OMS.ViewModels.Dictionary.CustomerType;

/// <summary>
/// Whether a save adds a new record or updates a stored one.
/// </summary>
public enum OperationMode
{
    Add,
    Update
}
