/*
 * Layout settings saved for one table, kept as a JSON string keyed by table id.
 */
namespace OMS.Models.Shared.LayoutManager;
public class LayoutManagerSaveSettingsDto
{
    public string TableId { get; set; }
    public string DataJSON { get; set; }
}
