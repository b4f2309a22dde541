namespace OMS.Shared.Common.Models;

/// <summary>
/// The errors a row carries after the server refused some of its fields.
/// </summary>
public class ErrorsContext
{
    public IList<string> FieldErrors { get; set; }
}
