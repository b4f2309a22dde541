/*
 * Scopes for applying costs in the inventory cost management report; Description supplies the
 * option text, and None is the zero default.
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.ViewModels.Reports.InventoryCostManagementReport.Enums;

public enum ApplyCostScope
{
    [Description("None")]
    None = 0,

    [Description("Update sales cost only")]
    SalesCostOnly = 1,

    [Description("Update all documents")]
    AllDocuments = 2,

    [Description("Selected records")]
    Selected = 3,

    [Description("Non matching inpoints")]
    NonMatchingInponts = 4
}
