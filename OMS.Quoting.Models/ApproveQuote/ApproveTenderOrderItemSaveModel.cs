/*
 * One item row sent when saving a tender order approval: which vendor quote and quote item it
 * uses, its list cost, the vendor ids and emails, the sale order item link and whether it is
 * selected.
 */
using OMS.Shared.Common.Models;
using System.Collections.Generic;

namespace OMS.Quoting.Models.ApproveQuote
{
    public class ApproveTenderOrderItemSaveModel : IIdModel
    {
        public long? Id { get; set; }

        public long? VendorQuoteId { get; set; }

        public long? VendorQuoteItemId { get; set; }

        public decimal? ItemListCost { get; set; }

        public long[] VendorIds { get; set; }

        public IList<string> Emails { get; set; }

        public long? SaleOrderItemId { get; set; }

        public bool IsSelected { get; set; }
    }
}
