/*
 * Backing state of the invoice actions panel, whose properties read and write these fields
 * directly.
 */
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ActionsManager;

namespace OMS.ViewModels.Invoice.Edit.ActionsManager.Models
{
    public class InvoiceActionsManagerModel
    {
        public string Title { get; set; }
        public bool IsDropShip { get; set; }
        public ActionType ActionType { get; set; }
        public string Reason { get; set; }
        public string WarningMessage { get; set; }
        public bool DontRevertRelatedShipOrders { get; set; }
        public bool HasLinkedShipOrders { get; set; }
    }
}
