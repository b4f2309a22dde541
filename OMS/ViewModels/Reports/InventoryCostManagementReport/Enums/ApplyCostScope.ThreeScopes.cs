/*
 * How far an applied cost change spreads, either to sales cost only or to all documents. None is
 * the zero default, and each value carries display text.
 */
using System.ComponentModel;

namespace OMS.ViewModels.Reports.InventoryCostManagementReport.Enums
{
    public enum ApplyCostScope
    {
        [Description("None")]
        None,

        [Description("Update sales cost only")]
        SalesCostOnly,

        [Description("Update all documents")]
        AllDocuments
    }
}
