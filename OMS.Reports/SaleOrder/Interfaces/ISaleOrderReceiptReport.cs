/*
 * Declares two read-write flags that an implementing receipt report must expose.
 */
namespace OMS.Reports.SaleOrder.Interfaces;

public interface ISaleOrderReceiptReport
{
    public bool IsGiftReceipt { get; set; }
    public bool HideAccountBalance { get; set; }
}
