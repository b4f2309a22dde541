/*
 * Adds tag assignment and attention-needed marking to the purchase order list view model. Each tag
 * entry point gathers models and passes them to AssignTagInternal; marking shows a reason dialog
 * for the focused row, then reloads the screen.
 */
using OMS.Domain.Models.PurchaseOrders;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.AttentionNeededReason;
using OMS.Models.Shared.Filter.PurchaseOrder;
using OMS.Shared.Common.Enums;
using OMS.UserControls.Dialogs;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.ViewModels.PurchaseOrder.List
{
    public partial class PurchaseOrderListViewModel : ListViewModel<PurchaseOrderListItemModel, PurchaseOrderFilter, PurchaseOrderListItemViewModel>, IListViewModelWithStatuses
    {

        #region Private

        private async Task<bool> AssignTagToRow(PurchaseOrderListItemViewModel row)
        {
            // Returns false, without calling AssignTagInternal, when the row, its model or its id
            // is missing.
            if (row?.Model?.Id == null) return false;

            await AssignTagInternal(new List<PurchaseOrderListItemModel> { row.Model });
            return true;
        }

        private async Task BulkAssignTag()
        {
            var selectedOrders = Items.Where(x => x.Selected && x.Id.HasValue).Select(x => x.Model).ToList();

            // The focused row is used only when no checked row has an id; if neither exists, an
            // empty list is still passed on.
            if (selectedOrders.Count == 0 && SelectedModel?.Model?.Id != null)
                selectedOrders.Add(SelectedModel.Model);

            await AssignTagInternal(selectedOrders);
        }

        private async Task MarkAttentionNeeded()
        {
            if (SelectedModel?.Id == null) return;

            // Both ViewParams changes happen before the dialog is constructed.
            ViewParams["Id"] = new IdTypeModel(SelectedModel.Id.Value, BusinessObjectType.PurchaseOrder);
            ViewParams.RemoveParams("InputParameter");

            var reason = await new DialogControl<AttentionNeededReasonDto>(typeof(MarkAttentionNeededDialog)).ShowDialog();
            // A null result ends the method with no changes and no reload.
            if (reason == null) return;

            SelectedModel.AttentionNeededReasonId = reason.Id;
            SelectedModel.AttentionNeededReasonDescription = reason.Description;

            // Reasons are reloaded before the list is refreshed.
            await LoadAttentionNeededReasons();
            await RefreshData();
        }

        #endregion
    }
}
