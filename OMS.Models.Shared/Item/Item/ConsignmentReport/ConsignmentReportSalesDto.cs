/*
 * Holds one consignment sale line: customer and invoice ids with their names, the invoice item id,
 * business object type, quantity, rate, unit of measure and date. The Customer and Invoice NameDto
 * fields are separate from the flat id and name fields.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;
using OMS.UnitOfMeasure.Models;

namespace OMS.Models.Shared.Item.Item.ConsignmentReport
{
    public class ConsignmentReportSalesDto : IUomConsignmentSaleQty
    {
        public long? CustomerId { get; set; }
        public string? CustomerName { get; set; }

        public long InvoiceItemId { get; set; }

        public long InvoiceId { get; set; }
        public string? InvoiceNumber { get; set; }

        public BusinessObjectType BusinessObjectType { get; set; }

        public NameDto? Customer { get; set; }

        public NameDto? Invoice { get; set; }

        public decimal Qty { get; set; }
        public decimal Rate { get; set; }
        public long? UnitOfMeasureId { get; set; }
        public DateTime? Date { get; set; }
    }
}
