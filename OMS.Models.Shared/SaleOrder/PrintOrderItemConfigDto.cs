/*
 * One item line in a print configuration: position, quantity to print, rate and amount, plus a
 * GUID that tells lines apart.
 */
using System;
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.SaleOrder
{
    public class PrintOrderItemConfigDto : BaseDto
    {
        public int? Index { get; set; }
        public long ItemId { get; set; }
        public decimal? PrintQty { get; set; }
        public decimal? Rate { get; set; }
        public decimal? Amount { get; set; }
        public Guid InternalUniqueId { get; set; }
    }
}
