/*
 * Holds the data for the apply-cost confirmation dialog: a list of lines, each pairing a source
 * number and item name with the new cost, which starts out as an empty list.
 */
using System.Collections.Generic;

namespace OMS.ViewModels.Reports.InventoryCostManagementReport.Models
{
    public class ApplyCostScopeDialogModel
    {
        public IList<ApplyCostSourceLineModel> SourceLines { get; set; } = new List<ApplyCostSourceLineModel>();
    }
    public class ApplyCostSourceLineModel
    {
        public string? SourceNumber { get; set; }
        public string? ItemName { get; set; }
        public decimal? NewCost { get; set; }
    }
}
