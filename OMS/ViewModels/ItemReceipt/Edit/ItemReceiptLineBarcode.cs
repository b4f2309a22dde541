using System.Collections.Generic;
using System.Threading.Tasks;
using OMS.Models.Shared.Item.SellingItem;

namespace OMS.ViewModels.ItemReceipt.Edit
{
    /// <summary>
    /// A barcode scanned onto an item receipt line whose item is not known yet.
    /// </summary>
    public class ItemReceiptLineBarcode
    {
        public string Barcode { get; set; }

        /// <summary>
        /// How many units one scan of the barcode stands for.
        /// </summary>
        public decimal? QuantityMultiplier { get; set; }

        /// <summary>
        /// The line description the barcode carries.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// The tags the barcode carries, comma separated.
        /// </summary>
        public string Tags { get; set; }
    }

    /// <summary>
    /// The items a line's barcode lookup found; shows the first page until all are asked for.
    /// </summary>
    public class ItemReceiptItemSearchResultPanel
    {
        private const int FirstPageSize = 10;

        public IList<SellingItemModel> FoundItems { get; } = new List<SellingItemModel>();

        public bool ShowAll { get; private set; }

        public IEnumerable<SellingItemModel> VisibleItems => ShowAll ? FoundItems : System.Linq.Enumerable.Take(FoundItems, FirstPageSize);

        /// <summary>
        /// Shows every item the lookup found.
        /// </summary>
        public Task ShowAllItemsForLookup()
        {
            ShowAll = true;
            return Task.CompletedTask;
        }
    }
}
