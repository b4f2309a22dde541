/*
 * A search result: the selling items found, the matching item barcodes and the search query
 * string.
 */
using OMS.Models.Shared.Item.Barcode;
using System.Collections.Generic;

namespace OMS.Models.Shared.Item.SellingItem
{
    public class FoundedSellingItemsModel
    {
        public IEnumerable<SellingItemModel> FoundedItems { get; set; }
        public List<ItemBarcodeDto> ItemBarcodeList { get; set; }
        public string SearchQuery { get; set; }
    }
}
