/*
 * Backs an action choice prompt: reason, title, keep-item flag, the int-keyed action list and the
 * chosen pair, which defaults to (0, null).
 */
namespace OMS.Domain.Models.PurchaseOrders;

public class PurchaseOrderActionsManagerModel
{
    public string Reason { get; set; }
    public string ChooseActionMessageTitle { get; set; }
    public bool KeepItemInOrder { get; set; }
    public List<KeyValuePair<int, string>> Actions { get; set; }
    public KeyValuePair<int, string> SelectedAction { get; set; }
}
