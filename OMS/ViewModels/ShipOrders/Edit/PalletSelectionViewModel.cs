/*
 * Wraps a PalletListDto as a row in a pallet selection list. It passes the model's fields through
 * as read-only properties and adds a Scanned flag, which is stored here rather than on the model.
 */
using System.Collections.Generic;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Pallet;
using OMS.Shared.Common.Enums.Pallet;

namespace OMS.ViewModels.ShipOrders.Edit
{
    public class PalletSelectionViewModel : MireDex.Client.ViewModels.NotificationObject<PalletListDto>
    {
        private bool _scanned;

        /// <summary>
        /// Null when the pallet has no id; the assign dialog skips such rows when it saves.
        /// </summary>
        public long? Id => Model.Id;
        public string Name => Model.Name;
        public PalletStatus Status => Model.Status;
        public string InventoryLocationName => Model.InventoryLocationName;
        public string TransferOrderInfo => Model.TransferOrderInfo;
        public long InventoryLocationId => Model.InventoryLocationId;
        public string WarehouseName => Model.WarehouseName;
        public long WarehouseId => Model.WarehouseId;

        public IList<NameDto> ShipOrders => Model.ShipOrders;
        public IList<PalletTransferInfoDto> TransferOrders => Model.TransferOrders;

        public bool Scanned
        {
            get => _scanned;
            set => _scanned = value;
        }
    }
}
