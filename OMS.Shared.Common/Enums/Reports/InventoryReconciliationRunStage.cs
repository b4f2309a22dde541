/*
 * Names the stages of an inventory reconciliation run, each with Description and Name text. For
 * ValuationTotals and SavingResults the two texts differ in capitalization, so readers of either
 * attribute show different casing.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.Reports
{
    public enum InventoryReconciliationRunStage
    {
        [Description("None"), Attributes.Name("None")]
        None = 0,
        [Description("Reconciliation"), Attributes.Name("Reconciliation")]
        Reconciliation = 1,
        [Description("Bridge"), Attributes.Name("Bridge")]
        Bridge = 2,
        [Description("Valuation totals"), Attributes.Name("Valuation Totals")]
        ValuationTotals = 3,
        [Description("Saving results"), Attributes.Name("Saving Results")]
        SavingResults = 4
    }
}
