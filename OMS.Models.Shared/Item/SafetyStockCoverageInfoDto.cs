/*
 * One coverage row for an item and warehouse pair. It holds stock quantities, the pending
 * quantities that the filter flags refer to, a net position, a shortfall, an assigned vendor name
 * and a shortage status.
 */
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Item
{
    public class SafetyStockCoverageInfoDto
    {
        public long ItemId { get; set; }
        public string ItemName { get; set; }
        public string ItemDescription { get; set; }

        public long WarehouseId { get; set; }
        public string WarehouseName { get; set; }

        /// <summary>
        /// Every quantity is a non-nullable decimal, so a column that is never filled reads 0, not
        /// null.
        /// </summary>
        public decimal InStock { get; set; }
        public decimal Allocated { get; set; }
        public decimal Available { get; set; }
        public decimal SafetyStock { get; set; }

        /// <summary>
        /// These six quantities match by name the Include flags of SafetyStockCoverageFilter, from
        /// IncludePoRequest through IncludeDraftSo.
        /// </summary>
        public decimal PoRequest { get; set; }
        public decimal PoDraft { get; set; }
        public decimal IncomingPo { get; set; }
        public decimal Slt { get; set; }
        public decimal NotReservedSo { get; set; }
        public decimal DraftSo { get; set; }
        public decimal NetPosition { get; set; }
        public decimal ShortBy { get; set; }

        public string AssignedVendor { get; set; }

        public SafetyStockShortageStatus Status { get; set; }
    }
}
