/*
 * Allocation line with an optional id, lot, location, required and optional picked quantity, plus
 * a list of reservation entries.
 */
using System.Collections.Generic;
using OMS.Models.Shared.SaleOrder;

namespace OMS.Models.Shared.PickOrder
{
    public class PickOrderAllocationInfoModel
    {
        /// <summary>
        /// Starts as an empty list, so a new instance can take entries without a null check.
        /// </summary>
        public IList<InStockReservationModel> InStockReservationInfo { get; set; } = new List<InStockReservationModel>();

        public long? Id { get; set; }
        public string LotNumber { get; set; }
        public long? LocationId { get; set; }
        public decimal Qty { get; set; }
        public decimal? PickedQty { get; set; }
    }
}
