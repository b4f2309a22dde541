/*
 * Plain date range with non-nullable bounds that derives from no filter base class.
 */
namespace OMS.Models.Shared.Filter.Workspace;

public class ProjectStatisticFilter
{
    public DateTime DateFrom { get; set; }
    public DateTime DateTo { get; set; }
}
