using OMS.Models.Shared.Enums.ItemReceipt;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.ItemReceipt
{
    /// <summary>
    /// Options sent with a request to create a receipt from orders: the line breakdown, the line
    /// selection mode and the kind of order the receipt is loaded from.
    /// </summary>
    public class ItemReceiptPageLoadParameters
    {
        public ItemReceiptBreakdownType DefaultBreakdownType { get; set; }

        public ObjectSelectionModes SelectionMode { get; set; }

        public BusinessObjectType? LoadFromOrder { get; set; }
    }
}
