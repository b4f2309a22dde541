using OMS.Models.Shared.Enums.ItemReceipt;

namespace OMS.ViewModels.ItemReceipt.Edit
{
    // What the receipt's pallet scan reads.
    public partial class ItemReceiptViewModel
    {
        private string _scan;
        private SellingItemReadManager _sellingItemReadManagerInstance;
        private PalletReadManager _palletReadManager;
        private InventoryLocationReadManager _inventoryLocationReadManagerInstance;

        /// <summary>
        /// The code scanned on the receipt.
        /// </summary>
        public string Scan
        {
            get => _scan;
            set
            {
                _scan = value;
                RaisePropertyChanged(() => Scan);
            }
        }

        /// <summary>
        /// The receipt is only viewed.
        /// </summary>
        public bool ReadOnly => IsView;

        /// <summary>
        /// A received, processed or closed receipt keeps its received lines as they are.
        /// </summary>
        public bool BlockModifyReceived => Status is ItemReceiptStatus.Received or ItemReceiptStatus.Processed or ItemReceiptStatus.Closed;

        /// <summary>
        /// The receipt's scan log history, with the exceptions of the last scan.
        /// </summary>
        public ItemReceiptScanLogHistoryViewModel ScanLogHistoryViewModel { get; } = new ItemReceiptScanLogHistoryViewModel();

        private SellingItemReadManager _sellingItemReadManager => _sellingItemReadManagerInstance ??= DependencyContainer.Resolve<SellingItemReadManager>();

        public PalletReadManager PalletReadManager => _palletReadManager ??= DependencyContainer.Resolve<PalletReadManager>();

        private InventoryLocationReadManager _inventoryLocationReadManager => _inventoryLocationReadManagerInstance ??= DependencyContainer.Resolve<InventoryLocationReadManager>();
    }
}
