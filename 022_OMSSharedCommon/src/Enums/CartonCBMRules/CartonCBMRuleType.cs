using System.ComponentModel;
using OMS.Shared.Common.Attributes;

namespace OMS.Shared.Common.Enums.CartonCBMRules
{
    /// <summary>
    /// Display text says "CBM Rule" while member names say Carton; values run 0 to 2 in declaration
    /// order.
    /// </summary>
    public enum CartonCBMRuleType
    {
        [Name("Purchase CBM Rule")]
        [Description("Purchase CBM Rule")]
        PurchaseCarton,
        [Name("Selling CBM Rule")]
        [Description("Selling CBM Rule")]
        SellingCarton,
        [Name("Transfer CBM Rule")]
        [Description("Transfer CBM Rule")]
        TransferCarton
    }
}
