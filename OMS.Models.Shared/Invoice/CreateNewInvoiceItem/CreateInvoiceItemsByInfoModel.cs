/*
 * Wraps invoice item info records with optional customer, warehouse and allocation warehouse ids
 * that apply to the whole batch.
 */
using OMS.Models.Shared.ExcelModels;
using System.Collections.Generic;

namespace OMS.Models.Shared.Invoice.CreateNewInvoiceItem
{
    public class CreateInvoiceItemsByInfoModel
    {
        public long? CustomerId { get; set; }
        public long? WarehouseId { get; set; }
        public long? AllocationWarehouseId { get; set; }

        public IList<InvoiceItemInfo> Info { get; set; }
    }
}
