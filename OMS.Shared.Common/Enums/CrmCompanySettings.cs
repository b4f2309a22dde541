using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Shared.Common.Enums;

/// <summary>
/// Which part of the task screen a standard setting controls.
/// </summary>
public enum CrmCompanySurface
{
    /// <summary>
    /// Values are explicit. The CrmCompanyStandardLevel enum in this file is used per filter,
    /// column or main view in each of these surfaces.
    /// </summary>
    [Name("Filters")]
    [Description("Left-panel filter sections")]
    Filters = 0,

    [Name("Columns")]
    [Description("Task grid columns")]
    Columns = 1,

    [Name("Main Views")]
    [Description("Main view tiles")]
    MainViews = 2
}

/// <summary>
/// How standard a filter, column or main view is company-wide.
/// </summary>
public enum CrmCompanyStandardLevel
{
    /// <summary>
    /// Required (2) sits between Show and Available in numeric order. Comparisons by number do not
    /// follow the order of the names.
    /// </summary>
    [Name("None")]
    [Description("None")]
    None = 0,

    [Name("Show")]
    [Description("Show")]
    Show = 1,

    [Name("Required")]
    [Description("Required")]
    Required = 2,

    [Name("Available")]
    [Description("Available")]
    Available = 3
}
