/*
 * Lists transaction kinds, each with a Description; the first six also carry a StatusColor. The
 * three allocation kinds share one colour, and NegativeInventory shares the colour of Out.
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Shared.Common.Enums
{
    /// <summary>
    /// In and Out are 0 and 1; allocation kinds start at 1000 and continue implicitly from there,
    /// up to 1003.
    /// </summary>
    public enum TransactionType
    {
        [StatusColor("#4CAF50")]
        [Description("In")]
        In = 0,
        [StatusColor("#F44336")]
        [Description("Out")]
        Out,
        /// <summary>
        /// AllocatedForSO restarts the numbering at 1000, so 2 to 999 belong to no member.
        /// </summary>
        [StatusColor("#2196F3")]
        [Description("Allocated for SO")]
        AllocatedForSO = 1000,
        [StatusColor("#2196F3")]
        [Description("Allocated for TO")]
        AllocatedForTR,
        [StatusColor("#F44336")]
        [Description("Negative")]
        NegativeInventory,
        [StatusColor("#2196F3")]
        [Description("Allocated for WO")]
        AllocatedForWO,
        /// <summary>
        /// RawMaterialAssetsDecrease takes 1004 implicitly. It and the fixed members from 1005 to
        /// 1008 carry no colour.
        /// </summary>
        [Description("Raw Material Assets Decrease")]
        RawMaterialAssetsDecrease,
        [Description("Inventory In")]
        InventoryIn = 1005,
        [Description("Credit")]
        Credit = 1006,
        [Description("Debit")]
        Debit = 1007,
        [Description("Vendor Credit")]
        VendorCredit = 1008,
    }
}
