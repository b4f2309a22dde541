namespace OMS.Models.Shared;

/// <summary>
/// The printers one print event of a user goes to.
/// </summary>
public class PrintActionDto
{
    /// <summary>
    /// The print event (for example a document's print on save).
    /// </summary>
    public string Action { get; set; }

    public List<string> Printers { get; set; } = new();
}
