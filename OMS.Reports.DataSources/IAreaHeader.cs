/*
 * Shared shape for rows headed by an area: id, name, description and custom column values.
 */
using System.Collections.Generic;

namespace OMS.Reports.DataSources
{
    public interface IAreaHeader
    {
        long? AreaId { get; set; }
        string AreaName { get; set; }
        string ItemDescription { get; set; }
        IList<string> CustomColumnValues { get; set; }
    }
}
