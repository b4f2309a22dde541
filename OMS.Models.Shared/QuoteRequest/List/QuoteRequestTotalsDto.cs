/*
 * Holds four decimal sums for a quote request list: bill amounts, source-order freight, pallets
 * and weight.
 */
namespace OMS.Models.Shared.QuoteRequest.List {
    public class QuoteRequestTotalsDto {
        public decimal TotalBillsAmount { get; set; }

        public decimal TotalSourceOrdersFreightAmount { get; set; }

        public decimal TotalPallets { get; set; }

        public decimal TotalWeight { get; set; }
    }
}
