/*
 * Output of the transfer requests panel: the chosen transfer order rows, plus the next action
 * copied unchanged from the panel's input.
 */
using System.Collections.Generic;
using OMS.Models.Shared.TransferOrder.List;
using OMS.Shared.Common.Enums.ActionsManager;

namespace OMS.ViewModels.TransferOrder.Edit.DetailedPanels.Model
{
    public class TransferRequestsListSaveModel
    {
        public IList<TransferOrderListDto> Requests { get; set; }
        public ActionsManagerNextAction ActionsManagerNextAction { get; set; }
    }
}
