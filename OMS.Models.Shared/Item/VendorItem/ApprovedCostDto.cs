/*
 * An approved cost taken from a vendor quote. It holds the quote id, date, number and vendor name,
 * the item quantity, cost, vendor list cost and amount, and a nullable unit id with its nested
 * unit.
 */
using OMS.UnitOfMeasure.Models;
using System;

namespace OMS.Models.Shared.Item.VendorItem
{
	public class ApprovedCostDto : IUnitOfMeasured
    {
        public long VendorId { get; set; }
        public long VendorQuoteId { get; set; }
        public DateTime VendorQuoteDate { get; set; }
        public string VendorQuoteNumber { get; set; }
        public string VendorQuoteVendor { get; set; }
        public decimal VendorQuoteItemQty { get; set; }
        public decimal VendorQuoteItemCost { get; set; }
        public decimal VendorQuoteVendorListCost { get; set; }
        public decimal VendorQuoteItemAmount { get; set; }
        public long? UnitOfMeasureId { get; set; }
        public UnitOfMeasureDto UnitOfMeasure { get; set; }
        /// <summary>
        /// Computed on each read, and null when UnitOfMeasure is null. Newtonsoft writes it because
        /// it has a public getter, but with no setter it is not read back.
        /// </summary>
        public string UnitOfMeasureAbbreviation => UnitOfMeasure?.Abbreviation;
    }
}
