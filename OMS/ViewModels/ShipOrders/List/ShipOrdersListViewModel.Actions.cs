using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using OMS.Domain.Models.DocumentTags;
using OMS.Domain.Models.ShipOrders;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.AttentionNeededReason;
using OMS.Shared.Common.Enums;
using OMS.UserControls.Dialogs;
using OMS.UserControls.DocumentTags.Dialogs;
using OMS.View.Core.Controls.Dialog;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Customer.CustomerAccountVerification;

namespace OMS.ViewModels.ShipOrders.List
{
    /// <summary>
    /// The list's row and bulk actions: account verification, printing, the ship order quick view,
    /// tags and the attention-needed mark.
    /// </summary>
    public partial class ShipOrdersListViewModel
    {
        /// <summary>
        /// The checked rows, or the focused row when none is checked.
        /// </summary>
        private IList<ShipOrderListItemViewModel> SelectedModels
        {
            get
            {
                var selected = Items?.Where(x => x.Selected).ToList() ?? new List<ShipOrderListItemViewModel>();

                if (selected.Count == 0 && SelectedModel != null)
                {
                    selected.Add(SelectedModel);
                }

                return selected;
            }
        }

        /// <summary>
        /// Opens the customer account verification for the focused ship order. Only an explicit yes
        /// overrides the ship order's hold; the list is reloaded either way.
        /// </summary>
        private async Task CustomerAccountVerification()
        {
            if (SelectedModel?.Id == null)
            {
                return;
            }

            Wait();

            ViewParams["InputParameter"] = new CustomerAccountVerificationInputModel
            {
                SaleOrderId = SelectedModel.SaleOrderId,
                CustomerId = SelectedModel.CustomerId,
                OrderId = SelectedModel.Id,
                OrderNumber = SelectedModel.ShipOrderNumber,
                Type = BusinessObjectType.ShipOrder,
                OpenFromTheList = true
            };

            var result = _navigationExplorer.ShowCustomerAccountVerificationDialog();

            if (result.Result == true)
            {
                await _shipOrderService.Override(SelectedModel.Id.Value);
            }

            Wait(false);

            await RefreshData();
        }

        /// <summary>
        /// Prints the checked ship orders.
        /// </summary>
        private async Task PrintReport(BaseChildControl window)
        {
            var ids = Items.Where(x => x.Selected && x.Id.HasValue).Select(x => x.Id.Value).ToList();

            if (ids.Count == 0)
            {
                return;
            }

            await _shipOrderPrintManager.PrintReport(window, ids);
        }

        /// <summary>
        /// Shows the row's ship order in the quick view; the other quick views close, so only one
        /// panel is visible at a time.
        /// </summary>
        private void ShowShipOrderQuickView(ShipOrderListItemViewModel row)
        {
            if (row?.Id == null)
            {
                return;
            }

            if (ParentOrderLinkedDocumentsModel != null)
            {
                ParentOrderLinkedDocumentsModel.ShowQuickView(BusinessObjectType.ShipOrder, row.Id.Value);
                return;
            }

            ShipOrderQuickViewDetailedPanel.Show(row.Id.Value);
            SaleOrderQuickViewDetailedPanel.IsVisiblePanel = false;
            PurchaseOrderQuickViewDetailedPanel.IsVisiblePanel = false;
            CustomerQuickViewDetailedPanel.IsVisiblePanel = false;
            InvoiceQuickViewDetailedPanel.IsVisiblePanel = false;
        }

        /// <summary>
        /// Tags the checked ship orders, or the focused one when none is checked.
        /// </summary>
        private Task BulkAssignTag()
        {
            var shipOrders = Items.Where(x => x.Selected).Select(x => x.Model).ToList();

            if (shipOrders.Count == 0 && SelectedModel != null)
            {
                shipOrders.Add(SelectedModel.Model);
            }

            return AssignTagInternal(shipOrders);
        }

        private Task AssignTagToRow(ShipOrderListItemModel row)
        {
            return row == null ? Task.CompletedTask : AssignTagInternal(new List<ShipOrderListItemModel> { row });
        }

        /// <summary>
        /// Opens the tag dialog for the ship orders (with the number of a single one for its title)
        /// and reloads the list when a tag was applied.
        /// </summary>
        public async Task AssignTagToIds(IList<long> ids, string singleEntityNumber)
        {
            // The dialog reads its input from the shared view parameters.
            ViewParams["InputModel"] = new AssignDocumentTagDialogInputModel
            {
                EntityType = BusinessObjectType.ShipOrder,
                EntityIds = ids.ToList(),
                SingleEntityNumber = singleEntityNumber
            };

            // A null result means the dialog was cancelled, so the list is not searched again.
            var result = await new DialogControl<AssignDocumentTagDialogResult>(typeof(AssignDocumentTagDialog)).ShowDialog();
            if (result?.Tag == null)
            {
                return;
            }

            await _documentTagWorkflowService.AssignTag(new OMS.Models.Shared.DocumentTag.AssignDocumentTagModel
            {
                EntityType = BusinessObjectType.ShipOrder,
                EntityIds = ids,
                DocumentTagId = result.Tag.Id,
                Task = result.Task,
                CompleteLinkedTasks = result.CompleteLinkedTasks
            });

            await RefreshTagCounters();
            await Search();
        }

        /// <summary>
        /// Marks the focused ship order as needing attention through the reason dialog; the reasons
        /// and the list reload when a reason was saved.
        /// </summary>
        private async Task MarkAttentionNeeded()
        {
            if (SelectedModel?.Id == null)
            {
                return;
            }

            ViewParams["Id"] = new IdTypeModel(SelectedModel.Id.Value, BusinessObjectType.ShipOrder);

            if (await new DialogControl<AttentionNeededReasonDto>(typeof(MarkAttentionNeededDialog)).ShowDialog() is not null)
            {
                await LoadAttentionNeededReasons();
                await RefreshData();
            }
        }

        /// <summary>
        /// Clears the attention-needed mark of the focused ship order.
        /// </summary>
        private async Task MarkNoAttentionNeeded()
        {
            if (SelectedModel?.Id == null)
            {
                return;
            }

            if (await _attentionNeededReasonService.MarkNoAttentionNeeded(new IdTypeModel(SelectedModel.Id.Value, BusinessObjectType.ShipOrder)))
            {
                await LoadAttentionNeededReasons();
                await RefreshData();
            }
        }
    }
}
