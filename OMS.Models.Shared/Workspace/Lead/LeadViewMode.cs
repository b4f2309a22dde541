/*
 * Lead list archive filter. ViewAll is the zero value.
 */
namespace OMS.Models.Shared.Workspace.Lead;

public enum LeadViewMode
{
    ViewAll = 0,
    ViewNotArchived = 1,
    ViewOnlyArchived = 2
}
