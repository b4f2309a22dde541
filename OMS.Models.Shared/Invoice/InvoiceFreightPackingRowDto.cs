/*
 * Flat row tying a packed item to its ship order, pallet and box together with the packed
 * quantity. InvoiceItemId may be null.
 */
using OMS.Models.Shared.Base;


namespace OMS.Models.Shared.Invoice;

public class InvoiceFreightPackingRowDto : BaseDto
{
    public long? InvoiceItemId { get; set; }
    public long ShipOrderId { get; set; }
    public string ShipOrderNumber { get; set; }
    public string PalletName { get; set; }
    public string BoxName { get; set; }
    public string ItemName { get; set; }
    public decimal? PackedQty { get; set; }
}
