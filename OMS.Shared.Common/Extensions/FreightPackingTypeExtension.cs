using OMS.Shared.Common.Enums.FreightPacking;

namespace OMS.Shared.Common.Extensions
{
    public static class FreightPackingTypeExtension
    {
        /// <summary>
        /// True for every packing type except lot and pallet.
        /// </summary>
        public static bool IsCaseAllocation(this FreightPackingType freightPackingType) =>
            freightPackingType is not (FreightPackingType.Lot or FreightPackingType.Pallet);
    }
}
