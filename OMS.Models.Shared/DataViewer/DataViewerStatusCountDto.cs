/*
 * Holds a count for one pair of entity type and int status.
 */
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.DataViewer;

public class DataViewerStatusCountDto
{
    public BusinessObjectType EntityType { get; set; }
    public int Status { get; set; }
    public int Count { get; set; }
}
