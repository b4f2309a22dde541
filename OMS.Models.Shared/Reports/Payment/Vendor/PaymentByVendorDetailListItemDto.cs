/*
 * One row of the payment by vendor detail report. It extends NumberDto with the vendor, the
 * warehouse, a payment date and an amount. None of its value-type fields is nullable, so an unset
 * date reads DateTime.MinValue.
 */
using System;
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Reports.Payment.Vendor
{
    public class PaymentByVendorDetailListItemDto : NumberDto
    {
        public long VendorId { get; set; }

        public string VendorName { get; set; }

        public DateTime PaymentDate { get; set; }

        public decimal Amount { get; set; }

        public long WarehouseId { get; set; }

        public string WarehouseName { get; set; }
    }
}
