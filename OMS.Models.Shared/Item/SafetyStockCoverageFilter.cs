/*
 * Filter for safety stock coverage: the warehouse ids to cover, plus one include flag for each
 * pending quantity column of SafetyStockCoverageInfoDto, matched by name.
 */
namespace OMS.Models.Shared.Item
{
    public class SafetyStockCoverageFilter
    {
        /// <summary>
        /// A plain array with no initializer, so it is null unless it is set.
        /// </summary>
        public long[] WarehouseIds { get; set; }        
        public bool IncludePoRequest { get; set; }
        public bool IncludePoDraft { get; set; }
        public bool IncludeIncomingPo { get; set; }
        public bool IncludeSlt { get; set; }
        public bool IncludeNotReservedSo { get; set; }
        public bool IncludeDraftSo { get; set; }
        public bool IncludeAssignedVendor { get; set; }
    }
}
