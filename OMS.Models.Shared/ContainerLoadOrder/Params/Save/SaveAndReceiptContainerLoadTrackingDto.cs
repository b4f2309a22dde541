/*
 * Bundles an optional container load id with item receipts and a bill, sent together in a single
 * save and receipt request.
 */
using OMS.Models.Shared.Bill;
using OMS.Models.Shared.ItemReceipt;

namespace OMS.Models.Shared.ContainerLoadOrder.Params.Save;

public class SaveAndReceiptContainerLoadTrackingDto
{
    public long? Id { get; set; }
    public IList<ItemReceiptDto> ItemReceipts { get; set; }
    public BillDto Bill { get; set; }
}
