using System;
using System.Collections.Generic;
using OMS.Models.Shared.InventoryLocation;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.CustomDictionary;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ScanLog;
using OMS.Shared.Common.Extensions;
using OMS.UnitOfMeasure.Models;

namespace OMS.Domain.Models.Item
{
    /// <summary>
    /// One scanned line. The same shape serves several object types, distinguished by
    /// BusinessObjectType, OrderType and EntityType.
    /// </summary>
    public class ScanItemModel : ICloneable
    {
        #region Properties

        public long? Id { get; set; }

        public BusinessObjectType BusinessObjectType { get; set; }

        public string Name { get; set; }

        public long? ItemId { get; set; }

        /// <summary>
        /// The purchase order line a camera lookup matched the scan to.
        /// </summary>
        public long? PoDetailId { get; set; }

        /// <summary>
        /// The serial number record created or assigned for the scanned serial number.
        /// </summary>
        public long? SerialNumberId { get; set; }

        public string Description { get; set; }

        public bool CanEditCases { get; set; }

        public bool CanEditPallets { get; set; }

        public decimal? OrderQty { get; set; }

        public decimal? ScannedQty { get; set; }

        public decimal? CasePack { get; set; }

        /// <summary>
        ///     for receive PO (Add PO, update custom SO also)
        /// </summary>
        public decimal? QtyCasePack { get; set; }

        public decimal? CasePerPallet { get; set; }

        /// <summary>
        /// Pallet, case and loose quantities are separate fields. No property here computes
        /// TotalUnits from them.
        /// </summary>
        public decimal? NumberOfPallets { get; set; }

        public decimal? TotalUnits { get; set; }

        public string ExceptionLog { get; set; }

        public string SecondaryLog { get; set; }

        public long? EntityId { get; set; }

        public DateTime? ExpirationDate { get; set; }

        public decimal? LooseQty { get; set; }

        public string SearchTerm { get; set; }

        public long? ImageId { get; set; }

        public long? OrderId { get; set; }

        /// <summary>
        ///     Use to set this scan item location as default location , if true
        /// </summary>
        public bool SetAsDefaultLocation { get; set; }

        public BusinessObjectType OrderType { get; set; }

        public BusinessObjectType EntityType { get; set; }

        /// <summary>
        ///     SO, PO, Item, Packing ... location
        /// </summary>
        public InventoryLocationDto Location { get; set; }

        public UnitOfMeasureDto UnitOfMeasure { get; set; }

        public CustomDictionaryOrderValueModel CustomDictionary { get; set; }

        public IList<NameDto> ShipOrders { get; set; }

        /// <summary>
        ///     Pallet Id to move
        /// </summary>
        public long? PalletId { get; set; }

        /// <summary>
        ///     Pallet to id where item will is moved
        /// </summary>
        public long? PalletToId { get; set; }

        public string LotNumber { get; set; }

        public string SerialNumber { get; set; }
        public ScanLogExceptionStatus Status { get; set; }
        public ScanLogActionType Action { get; set; }

        #endregion

        #region IClonable impl

        /// <summary>
        /// Returns the result of DeepClone as object, so callers must cast it back to
        /// ScanItemModel.
        /// </summary>
        public object Clone() => this.DeepClone();

        #endregion
    }
}
