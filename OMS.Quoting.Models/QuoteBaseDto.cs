/*
 * Shared quote header: customer, quote date, ship-to and address, and attached file count, added
 * to the requested and confirmed delivery fields of its base.
 */
using System;

namespace OMS.Quoting.Models
{
    public class QuoteBaseDto : RequestedConfirmedBaseDto
    {
        public string CustomerName { get; set; }

        public long? CustomerId { get; set; }

        public DateTime QuoteDate { get; set; }

        public string ShipTo { get; set; }

        public string ShippingAddress { get; set; }

        public int AttachedFilesCount { get; set; }
    }
}
