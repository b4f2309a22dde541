/*
 * One scan log entry for list display. It ties a scan to an entity of a business object type and
 * optionally to an item. It records the scanned and total quantities with case, pallet and loose
 * breakdowns, and the location and search term. It also holds the exception text and status, the
 * log type and action, the user, and the source and target pallets.
 */
using System;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ScanLog;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Models;

namespace OMS.Models.Shared.ScanLogHistory
{
    public class ScanLogDto : NameDto, IBaseListItemModel
    {
        public DateTime CreateDate { get; set; }
        public long? ItemId { get; set; }
        /// <summary>
        /// EntityType says which kind of business object EntityId refers to, so the id is read only
        /// together with the type.
        /// </summary>
        public long EntityId { get; set; }
        public BusinessObjectType EntityType { get; set; }
        public string ItemName { get; set; }
        public string ItemDescription { get; set; }
        public string UnitOfMeasure { get; set; }
        public decimal ScannedQty { get; set; }
        public decimal? CasePack { get; set; }
        public decimal? QtyCasePack { get; set; }
        public decimal? CasePerPallet { get; set; }
        public decimal? NumberOfPallets { get; set; }
        public decimal? LooseQty { get; set; }
        public decimal TotalUnits { get; set; }
        public string Location { get; set; }
        public string SearchTerm { get; set; }
        public string ExceptionLog { get; set; }
        public long? ImageId { get; set; }
        public ScanLogType Type { get; set; }
        public ScanLogExceptionStatus Status { get; set; }
        public ScanLogActionType ActionType { get; set; }
        public string User { get; set; }
        /// <summary>
        /// The first pallet pair names the pallet scanned from. The second pair names a target
        /// pallet, and both are null when there is none.
        /// </summary>
        public long? PalletId { get; set; }
        public string PalletName { get; set; }
        public long? PalletToId { get; set; }
        public string PalletToName { get; set; }
        public bool PalletClosed { get; set; }
    }
}
