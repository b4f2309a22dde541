namespace OMS.Shared.Common.Models;

/// <summary>
/// The answer of an operation that yields a list: whether it succeeded, its error text, and the
/// items it yielded.
/// </summary>
public class BodyItemsResult<T>
{
    public bool IsSuccess { get; set; }

    public string ErrorMessage { get; set; }

    public IList<T> BodyItems { get; set; } = new List<T>();
}
