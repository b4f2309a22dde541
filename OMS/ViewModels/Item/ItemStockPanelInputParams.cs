/*
 * Plain settable data holder with no logic of its own; each identifier is a nullable long, so it
 * can be left unset.
 */
using OMS.Shared.Common.Enums.Item;

namespace OMS.ViewModels.Item
{
    public class ItemStockPanelInputParams
    {
        public long? ItemId { get; set; }

        public string ItemName { get; set; }

        public string ItemDescription { get; set; }

        public long? UnitOfMeasureId { get; set; }

        public long? WarehouserId { get; set; }

        /// <summary>
        /// Unlike the identifiers this is not nullable, so when unset it holds the enum's zero
        /// value.
        /// </summary>
        public ItemStockPanelTab SelectedTab { get; set; }

        public long? SkipPurchaseOrderId { get; set; }
    }
}
