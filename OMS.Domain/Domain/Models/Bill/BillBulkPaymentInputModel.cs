/*
 * Input for paying several bill transactions together: the vendor by id and as a list entry, the
 * transaction ids, and an optional payment id with its business object type.
 */
using System.Collections.Generic;

using OMS.Models.Shared.Vendor;
using OMS.Shared.Common.Enums;

namespace OMS.Domain.Models.Bill
{
    public class BillBulkPaymentInputModel
    {
        public long? VendorId { get; set; }
        public VendorListDto Vendor { get; set; }
        public IList<long> TransactionIds { get; set; }
        public long? PaymentId { get; set; }
        public BusinessObjectType? PaymentType { get; set; }
    }
}
