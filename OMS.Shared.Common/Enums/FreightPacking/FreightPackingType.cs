/*
 * Packing unit kinds that mix a sentinel All at -1, Case 0 through Pallet 3, and codes from 101
 * upward.
 */
namespace OMS.Shared.Common.Enums.FreightPacking
{
    public enum FreightPackingType
    {
        All = -1,
        Case = 0,
        Item = 1,
        Box = 2,
        Pallet = 3,
        Lot = 101,
        /// <summary>
        /// EachAllocation and Unknown follow Lot and take 102 and 103, leaving 104 to 107 unused
        /// before Custom at 108.
        /// </summary>
        EachAllocation,
        Unknown,

        Custom = 108,
        Package = 118,
        Undefined = 121,
        General = 122,
        ParcelArea = 123,
        None = 124,
        Ltl = 125,
        CardboardFlat = 126,
        CardboardFlatPallet = 127,
        Carton = 128,
        Freight = 129,
        OrderLine = 130,
        OrderItem = 131,
        Tote = 132,
        CarrierPalletTi = 133,
        Pack = 134,
        Empty = 135,
        Void = 136,
    }
}
