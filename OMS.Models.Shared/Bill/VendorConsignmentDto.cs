/*
 * Describes a vendor consignment line with received, sold, remaining and available quantities, and
 * fills its Lots list from a comma-separated string set through LotNameString.
 */
using OMS.Models.Shared.Base;
using Newtonsoft.Json;

namespace OMS.Models.Shared.Bill
{
    public class VendorConsignmentDto : NameDto
    {
        private string _lotNameString;
        public long ConsignmentId { get; set; }
        public long ItemReceiptItemId { get; set; }
        public long VendorId { get; set; }
        public string VendorName { get; set; }
        public string ItemName { get; set; }
        public string Description { get; set; }
        public DateTime? OrderDate { get; set; }
        public string UnitOfMeasure { get; set; }
        public decimal ReceivedQty { get; set; }
        public decimal SoldQty { get; set; }
        public decimal? SellingQty { get; set; }
        public decimal RemainingQty { get; set; }
        public string? Warehouse { get; set; }
        public IList<string> Lots { get; set; }
        public decimal AvailableQty { get; set; }
        public decimal CustomerConsignmentQty { get; set; }
        public decimal InReviewInvoiceQty { get; set; }

        /// <summary>
        /// The setter splits on plain commas without trimming, so "L1, L2" gives "L1" and " L2", an
        /// empty string gives one empty entry, and null leaves Lots null. The string is hidden from
        /// JSON, and assigning Lots directly does not update it.
        /// </summary>
        [JsonIgnore]
        public string LotNameString
        {
            get => _lotNameString;
            set
            {
                _lotNameString = value;
                Lots = _lotNameString?.Split(",");
            }
        }
    }
}
