/*
 * One rule card on UIdModel: name, color, icon, document count, and entity types packed into one
 * string.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.DataViewer;

public class DataViewerRuleCardDto : UIdModel
{
    public string Name { get; set; }
    public string Color { get; set; }
    public string Icon { get; set; }
    public int DocumentCount { get; set; }
    public string EntityTypes { get; set; }
}
