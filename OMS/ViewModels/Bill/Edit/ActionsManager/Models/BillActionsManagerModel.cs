/*
 * View-side state for the bill actions manager: title, action type, reason, warning and error
 * messages, linked freight and commission flags, and observable collections of connected and
 * blocked objects.
 */
using OMS.Models.Shared;
using OMS.Models.Shared.Bill;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ActionsManager;
using OMS.Utils;

namespace OMS.ViewModels.Bill.Edit.ActionsManager.Models;

public class BillActionsManagerModel

{
    public string Title { get; set; }
    public bool IsDropShip { get; set; }
    public ActionType ActionType { get; set; }
    public string Reason { get; set; }
    public string WarningMessage { get; set; }
    public string ErrorMessage { get; set; }
    public bool DeleteLinkedFreightItems { get; set; }
    public bool HasLinkedFreightItems { get; set; }
    public bool HasLinkedCommissions { get; set; }
    /// <summary>
    /// Unlike the input model, nothing here creates these collections, so they stay null until they
    /// are assigned.
    /// </summary>
    public ObservableRangeCollection<ConnectedObjectDto> ConnectedObjects { get; set; }
    public ObservableRangeCollection<ConnectedObjectDto> BlockedObjects { get; set; }
}
