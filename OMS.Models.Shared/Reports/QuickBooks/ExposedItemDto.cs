namespace OMS.Models.Shared.Reports.QuickBooks;

/// <summary>
/// A column of an export as the server takes it: its key, its header and whether it is shown, in
/// the order of the screen's columns.
/// </summary>
public class ExposedItemDto
{
    public string Name { get; set; }
    public string Caption { get; set; }
    public bool Visible { get; set; }
    public int Index { get; set; }
}
