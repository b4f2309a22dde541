/*
 * Save result that extends NumberDto with landed-cost ids and approved drop-ship invoices.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Invoice;

namespace OMS.Models.Shared.Bill.Save
{
    public class BillSaveResultModel : NumberDto
    {
        public IList<long> LinkLandedCostSltIds { get; set; }
        public IList<InvoiceDto> ApprovedDropShipInvoices { get; set; }
    }
}
