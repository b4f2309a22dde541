/*
 * One row of the vendor payment summary: a nullable Id from IIdModel, the vendor name and an
 * amount.
 */
using OMS.Shared.Common.Models;

namespace OMS.Models.Shared.Reports.Payment.Vendor
{
    public class PaymentByVendorSummaryListItemDto : IIdModel
    {
        public long? Id { get; set; }

        public string VendorName { get; set; }

        public decimal Amount { get; set; }
    }
}
