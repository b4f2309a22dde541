using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json;
using OMS.Domain.Models.TransferOrder;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Item.SellingItem;

namespace OMS.Domain.Models.ProductionRequest
{
    /// <summary>
    /// The markered items of the marker wizard that the server splits into carton lines, for the
    /// warehouse they ship from.
    /// </summary>
    public class MarkeredOrdersToCartonInputModel
    {
        public long WarehouseId { get; set; }

        public IList<ProductionRequestItemMarkeredItemModel> Items { get; set; } = new List<ProductionRequestItemMarkeredItemModel>();
    }

    /// <summary>
    /// One markered item: the marker, its entry and adjustment, the roll, and the item, size,
    /// warehouse and colour it is cut for.
    /// </summary>
    public class ProductionRequestItemMarkeredItemModel
    {
        public NameDto Marker { get; set; }
        public NameDto MarkerEntry { get; set; }
        public decimal? MarkerAdjustment { get; set; }
        public decimal? RollInput { get; set; }
        public SellingItemModel Item { get; set; }
        public NameDto MultiSize { get; set; }
        public NameDto Warehouse { get; set; }
        public NameDto Color { get; set; }
    }

    /// <summary>
    /// The carton lines the server made of the markered items.
    /// </summary>
    public class MarkeredOrdersToCartonModel
    {
        public IList<TransferOrderItemWithCartonModel> TransferOrderItemWithCartonModel { get; set; } = new List<TransferOrderItemWithCartonModel>();
    }

    /// <summary>
    /// One carton line: the item, its quantity, the carton pack and count, the ship case pack of the
    /// marker item, and the sizes ordered and shipped.
    /// </summary>
    public class TransferOrderItemWithCartonModel
    {
        public SellingItemModel Item { get; set; }
        public decimal? Qty { get; set; }
        public CartonPackModel CartonPack { get; set; } = new CartonPackModel();
        public decimal CartonQty { get; set; }
        public decimal? ShipCasePackMarkerItem { get; set; }
        public decimal? SizeOrdered { get; set; }
        public decimal? NetShip { get; set; }

        /// <summary>
        /// The transfer order line the carton line makes.
        /// </summary>
        [JsonIgnore]
        public Task<TransferOrderItemModel> AsyncInitModel => Task.FromResult(new TransferOrderItemModel
        {
            Item = Item,
            Qty = Qty,
            CasePack = CartonPack?.Fixed,
            NumberOfPallets = null
        });
    }

    /// <summary>
    /// How many units a carton holds: Fixed when the carton always holds the same number.
    /// </summary>
    public class CartonPackModel
    {
        public decimal? Fixed { get; set; }
    }
}
