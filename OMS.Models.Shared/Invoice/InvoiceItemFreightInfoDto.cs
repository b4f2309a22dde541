/*
 * Flat record pairing an invoice id and a sale order item id with the item's name.
 */
using OMS.Models.Shared.Base;


namespace OMS.Models.Shared.Invoice;

public class InvoiceItemFreightInfoDto : BaseDto
{
    public long? InvoiceId { get; set; }
    public long? SaleOrderItemId { get; set; }
    public string ItemName { get; set; }
}
