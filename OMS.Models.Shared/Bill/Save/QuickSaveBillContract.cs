/*
 * A narrower bill update than BillContract: the id from IdModel plus reference number, payment
 * term, dates and an optional list of order addresses.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.OrderAddress;
using OMS.Shared.Common.Models.Address;

namespace OMS.Models.Shared.Bill.Save
{
    public class QuickSaveBillContract : IdModel, IHaveAddress
    {
        public string? ReferenceNumber { get; set; }
        public long? PaymentTermId { get; set; }
        public DateTime BillDate { get; set; }
        public DateTime DueDate { get; set; }
        public IList<OrderAddressDto>? OrderAddresses { get; set; }
    }
}
