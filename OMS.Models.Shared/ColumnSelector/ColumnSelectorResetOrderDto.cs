/*
 * Names the table whose column order should be reset.
 */
namespace OMS.Models.Shared.ColumnSelector;

public class ColumnSelectorResetOrderDto
{
    public string TableId { get; set; }
}
