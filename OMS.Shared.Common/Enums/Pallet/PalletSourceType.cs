/*
 * Pallet origins with Description text; the first four take implicit values 0 to 3 and carry a
 * StatusColor hex color.
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.Pallet
{
    public enum PalletSourceType
    {
        [Description("Pallet")]
        [StatusColor("#757575")]
        Standalone,
        [Description("Production Pallet")]
        [StatusColor("#2FDBC3")]
        Production,
        [Description("Receiving Pallet")]
        [StatusColor("#F57C00")]
        Receipt,
        [Description("Bulk Assign Pallet")]
        [StatusColor("#2196F3")]
        Shipment,

        /// <summary>
        /// Explicit values resume at 5 and skip 4 and 6; these later members have no StatusColor.
        /// </summary>
        [Description("Mixed Pallet")]
        MixedPallet = 5,
        [Description("Single Pallet")]
        SinglePallet = 7,
        [Description("Promised Pallet")]
        PromisedPallet = 8,
        [Description("Manual")]
        Manual = 9,
    }
}
