/*
 * One column's key, visibility and position in a column selector.
 */
namespace OMS.Models.Shared.ColumnSelector;

public class ColumnSelectorDto
{
    public string ColumnKey { get; set; }

    public bool? Show { get; set; }

    public int? Index { get; set; }

    /// <summary>
    /// Leaves out Show; a null Index prints as nothing, for example "Key: Name, Index: ".
    /// </summary>
    public override string ToString() => $"Key: {ColumnKey}, Index: {Index}";
}
