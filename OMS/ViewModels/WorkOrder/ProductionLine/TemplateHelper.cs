using OMS.Models.Shared.Base;

namespace OMS.ViewModels.WorkOrder.ProductionLine;

/// <summary>
/// What the work order editor shows for templates.
/// </summary>
public static class TemplateHelper
{
    /// <summary>
    /// The warehouse entry of a template: templates belong to no warehouse.
    /// </summary>
    public static NameDto NotApplicableEntity => new NameDto { Name = "Not Applicable" };
}
