/*
 * Source of project financials, manual or sale order. Manual is zero.
 */
namespace OMS.Models.Shared.Workspace.Project;

public enum ProjectFinancialsSource
{
    Manual = 0,
    SaleOrder = 1
}
