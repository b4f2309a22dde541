using System.Linq;
using System.Threading.Tasks;
using OMS.Domain.Models.ShipOrders;

namespace OMS.ViewModels.ShipOrders.Edit.Managers
{
    /// <summary>
    /// Builds the report data of order lines that the report job run after a save prints from.
    /// </summary>
    public static class OrderReportJobPayloadHelper
    {
        /// <summary>
        /// The report data of a saved ship order line; null for a line not saved yet or without an
        /// item, which the report job has nothing to print for.
        /// </summary>
        public static Task<ShipOrderLineReportPayload> BuildShipOrderPayLoad(ShipOrderItemModel model)
        {
            if (model?.Id == null || model.ItemId == 0)
            {
                return Task.FromResult<ShipOrderLineReportPayload>(null);
            }

            return Task.FromResult(new ShipOrderLineReportPayload
            {
                ShipOrderItemId = model.Id.Value,
                ItemId = model.ItemId,
                Name = model.Name,
                ShippedQty = model.ShippedQty,
                CasePack = model.CasePack,
                QtyCasePack = model.QtyCasePack,
                NumberOfPallets = model.NumberOfPallets,
                PalletIds = model.Pallets?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList()
            });
        }
    }

    /// <summary>
    /// The report data of one ship order line.
    /// </summary>
    public class ShipOrderLineReportPayload
    {
        public long ShipOrderItemId { get; set; }

        public long ItemId { get; set; }

        public string Name { get; set; }

        public decimal ShippedQty { get; set; }

        public decimal? CasePack { get; set; }

        public decimal? QtyCasePack { get; set; }

        public decimal? NumberOfPallets { get; set; }

        public System.Collections.Generic.IList<long> PalletIds { get; set; }
    }
}
