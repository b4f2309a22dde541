/*
 * Mobile picking flows by pallet use, numbered 0 to 3; None has an empty Description while the
 * rest describe each flow.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.PickOrder;

public enum MobilePickingItemFlow
{
    [Description("")]
    None = 0,
    [Description("Pick Item on Pallet & Move From Pallet")]
    PickItemFromPalletAndMoveFromPallet = 1,
    [Description("Pick Item Only on Pallet")]
    PickItemOnlyOnPallet = 2,
    [Description("Pick Item not using Pallet")]
    PickItemNotUsingPallet = 3
}
