/*
 * One item's entry in a stock date suggestion request: an optional date and quantities, and a
 * required ItemId.
 */
using System;

namespace OMS.Models.Shared
{
    public class SuggestStockDateRequestItemModel
    {
        public DateTime? Date { get; set; }
        public decimal? Qty { get; set; }
        public decimal? IncomingQty { get; set; }
        public decimal? RequestedQty { get; set; }
        public long ItemId { get; set; }
    }
}
