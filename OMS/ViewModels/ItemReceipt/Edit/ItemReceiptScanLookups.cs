using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Dictionaries.Pallet;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.InventoryLocation;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.ScanLogHistory;
using OMS.Remote.Services;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Item;

namespace OMS.ViewModels.ItemReceipt.Edit
{
    // The lookups of a scanned code on the item receipt (item by UPC, pallet by number or
    // serial, location by name or serial).

    /// <summary>
    /// Scanned codes as the receipt reads them.
    /// </summary>
    public static class ScanHelper
    {
        /// <summary>
        /// The code without its symbology identifier (a leading "]" and two characters), group
        /// separators and surrounding blanks.
        /// </summary>
        public static string RemoveIdentifiers(string scan)
        {
            if (string.IsNullOrEmpty(scan))
            {
                return scan;
            }

            var code = scan.Trim();
            if (code.Length > 3 && code[0] == ']')
            {
                code = code.Substring(3);
            }

            return code.Replace("\u001d", string.Empty).Trim();
        }
    }

    /// <summary>
    /// Finds selling items by UPC (their barcodes).
    /// </summary>
    public class SellingItemReadManager
    {
        private readonly ItemService _itemService;

        public SellingItemReadManager(ItemService itemService)
        {
            _itemService = itemService;
        }

        public async Task<IList<SellingItemModel>> GetByUpc(string upc)
        {
            if (string.IsNullOrWhiteSpace(upc))
            {
                return new List<SellingItemModel>();
            }

            return await _itemService.Search(new SellingItemFilter(upc, 0, 20) { SearchOnlyByBarcode = true }) ?? new List<SellingItemModel>();
        }
    }

    /// <summary>
    /// Finds pallets by number or serial.
    /// </summary>
    public class PalletReadManager
    {
        private readonly PalletService _palletService;

        public PalletReadManager(PalletService palletService)
        {
            _palletService = palletService;
        }

        public async Task<List<PalletListDto>> GetPalletsByNumberOrSerialAsync(IList<string> codes)
        {
            var pallets = new List<PalletListDto>();

            foreach (var code in codes.Where(x => !string.IsNullOrWhiteSpace(x)))
            {
                var found = await _palletService.Search(new PalletFilter { NameOrBarcode = code, Skip = 0, Take = 20 });
                pallets.AddRange(found.Where(x => pallets.All(p => p.Id != x.Id)));
            }

            return pallets;
        }
    }

    /// <summary>
    /// Finds inventory locations by name or serial.
    /// </summary>
    public class InventoryLocationReadManager
    {
        private readonly InventoryLocationService _inventoryLocationService;

        public InventoryLocationReadManager(InventoryLocationService inventoryLocationService)
        {
            _inventoryLocationService = inventoryLocationService;
        }

        public async Task<List<InventoryLocationDto>> GetByNameOrSerialAsync(IList<string> codes)
        {
            var locations = new List<InventoryLocationDto>();

            foreach (var code in codes.Where(x => !string.IsNullOrWhiteSpace(x)))
            {
                var found = await _inventoryLocationService.LoadAll(new SearchFilterModel { Search = code, Skip = 0, Take = 20 });
                locations.AddRange(found.Where(x => (x.Name == code || x.Barcode == code) && locations.All(l => l.Id != x.Id)));
            }

            return locations;
        }
    }

    /// <summary>
    /// The exceptions of the receipt's last scan and their subject.
    /// </summary>
    public class ScanLogHistoryWithExceptionsModel
    {
        public IList<ScanExceptionDto> ScanExceptionHa { get; set; } = new List<ScanExceptionDto>();

        public string ExceptionSubject { get; set; }
    }

    /// <summary>
    /// The scan log history of the receipt.
    /// </summary>
    public class ItemReceiptScanLogHistoryViewModel
    {
        public ScanLogHistoryWithExceptionsModel ScanLogHistoryWithExceptions { get; } = new ScanLogHistoryWithExceptionsModel();
    }
}
