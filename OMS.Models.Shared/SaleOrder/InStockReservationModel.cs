/*
 * A quantity reservation from stock that also names the lot to reserve from.
 */
namespace OMS.Models.Shared.SaleOrder
{
    public class InStockReservationModel : QtyModel
    {
        public string LotNumber { get; set; }
    }
}
