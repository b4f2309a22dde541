/*
 * Carton CBM rule kinds, plus further members for weight, count, direction, criterion and selling
 * units, all in one numbering.
 */
using System.ComponentModel;
using OMS.Shared.Common.Attributes;

namespace OMS.Shared.Common.Enums.CartonCBMRules
{
    public enum CartonCBMRuleType
    {
        /// <summary>
        /// The three carton rule kinds take 0 to 2 and are the only members with a Name attribute.
        /// </summary>
        [Name("Purchase CBM Rule")]
        [Description("Purchase CBM Rule")]
        PurchaseCarton,
        [Name("Selling CBM Rule")]
        [Description("Selling CBM Rule")]
        SellingCarton,
        [Name("Transfer CBM Rule")]
        [Description("Transfer CBM Rule")]
        TransferCarton,

        /// <summary>
        /// The later members have explicit, non-contiguous values, so 3, 4, 6, 8 and 11 to 14 are
        /// unused.
        /// </summary>
        [Description("Net Weight")]
        NetWeight = 5,
        [Description("Piece Count")]
        PieceCount = 7,
        [Description("Inbound")]
        Inbound = 9,
        [Description("Outbound")]
        Outbound = 10,
        [Description("Criterion")]
        Criterion = 15,
        [Description("Selling Units")]
        SellingUnits = 16,
    }
}
