/*
 * Pairs a BusinessObjectType with an integer count for the data viewer.
 */
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.DataViewer
{
    public class DataViewerEntityTypeCountDto
    {
        public BusinessObjectType EntityType { get; set; }
        public int Count { get; set; }
    }
}
