using System.Collections.ObjectModel;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Pallet;
using OMS.Shared.Common.Enums.Pallet;
using OMS.Domain.Models.Note;
using System;
using System.Collections.Generic;

namespace OMS.Domain.Models.Pallet
{
    /// <summary>
    /// Pallet row shown in lists, with its warehouse, location, shipments, transfers and notes.
    /// </summary>
    public class PalletListModel : NameDto, IOrderNoteSource
    {
        public DateTime CreateDate { get; set; }
        public string InventoryLocationName { get; set; }
        public long InventoryLocationId { get; set; }
        public string WarehouseName { get; set; }
        public long WarehouseId { get; set; }
        public PalletStatus Status { get; set; }
        public string TransferOrderInfo { get; set; }
        public IList<NameDto> ShipOrders { get; set; }
        public IList<PalletTransferInfoDto> TransferOrders { get; set; }
        /// <summary>
        /// An observable collection, so bound views see notes as they are added or removed.
        /// </summary>
        public ObservableCollection<OrderNoteModel> Notes { get; set; }
        public string Barcode { get; set; }

        /// <summary>
        /// Whether the pallet is deleted.
        /// </summary>
        public bool? Deleted { get; set; }

        /// <summary>
        /// When the pallet was received into inventory; null while it is not.
        /// </summary>
        public DateTime? ReceivedDate { get; set; }

        /// <summary>
        /// Whether the pallet is open, so lines can still be packed on it.
        /// </summary>
        public bool IsOpenPallet { get; set; }
    }
}
