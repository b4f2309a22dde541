/*
 * Turns the drop-ship lines of the purchase order currently loaded into a new purchase order. The
 * lines are captured from the old model first, because the model is then replaced with a new empty
 * order. Attachments and the transaction panel are pointed at the new order id and started without
 * waiting. Each captured line becomes a detail row built from its remaining requested amount and
 * quantity, keeping the source row number and inventory location allocations. The rows go through
 * FilterOrderItems with the company merge setting before they are appended. Expenses are then
 * padded and the draft and change flags set.
 */
using Microsoft.VisualStudio.Threading;
using OMS.Core.Providers;
using OMS.Domain.Models.PurchaseOrders;
using OMS.Managers.Core;
using OMS.Models.Shared.Settings;
using OMS.Remote.Services.Orders.PurchaseOrder;
using OMS.ViewModels.TransactionPanel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.ViewModels.PurchaseOrder.Edit.Commands
{
    /// <summary>
    /// Команда инициализации нового заказа на закупку по закупленным позициям
    /// </summary>
    public class InitPurchaseOrderByDraftOrdersCommand : AsyncCommandBase<PurchaseOrderViewModel, bool>
    {
        // сервис для работы с заказами на закупку
        private readonly PurchaseOrderService _purchaseOrderService;

        // провайдер с настройками предприятия
        private readonly CompanySettingsProvider _companySettingsProvider;

        public InitPurchaseOrderByDraftOrdersCommand(PurchaseOrderService purchaseOrderService, CompanySettingsProvider companySettingsProvider)
        {
            _purchaseOrderService = purchaseOrderService;
            _companySettingsProvider = companySettingsProvider;
        }

        protected override async Task<bool> ExecuteInternalAsync(PurchaseOrderViewModel viewModel)
        {
            // ToList materialises the drop-ship lines now; this must come before Model is
            // reassigned below, or the old order's lines would be lost.
            System.Collections.Generic.IList<PurchaseOrderItemShortModel> purchaseOrderLines = viewModel.Model.OrderItems.Where(x => x.IsDropShip).ToList();

            var settings = await _companySettingsProvider.Get();

            viewModel.Model = await _purchaseOrderService.GetNewEmptyOrderInfo();

            // Включим видимость вложений
            viewModel.AttachFilesList.SourceId = viewModel.Model.Id;
            viewModel.AttachFilesList.Initialize().Forget();

            viewModel.ShowManufacturingDescription = settings.ShowManufacturingDescription;

            viewModel.TransactionPanel.ParentViewModel = viewModel;
            viewModel.TransactionPanel.VendorId = viewModel.Model.Vendor?.Id;
            viewModel.TransactionPanel.ParentId = viewModel.Model.Id;
            // Registered before Initialize starts, so the completion event cannot fire unhandled.
            viewModel.TransactionPanel.Initialized.Add(TransactionPanel_Initialized);
            viewModel.TransactionPanel.Initialize().Forget(); ;
            viewModel.TransactionPanel.CanUseUserTasks = true;

            List<PurchaseOrderItemViewModel> pitemList = new List<PurchaseOrderItemViewModel>();
            
            foreach (var line in purchaseOrderLines)
            {
                // Only the remaining requested amount and quantity carry over, not the original
                // totals.
                var pitem = await viewModel.AddPurchaseDetailRow(line.ItemId, line.SellingItemConfigOptions, line.SellingItemPricingOptions, 
                    line.RemainderRequestedAmount, line.RemainderRequestedQty,
                    line.UnitOfMeasure, line.RowNumber, line.Item?.Name, line.Description);
                
                // The source line's row number is kept as the parent row number, linking the new
                // row to the line it came from.
                pitem.ParentRowNumber = line.RowNumber;

                pitem.Vendor = viewModel.SelectedVendor;

                pitem.QuantityOnHand = pitem.SelectedItem?.InStock;

                pitem.IsNew = true;

                pitem.InventoryLocationAllocations = line.InventoryLocationAllocations;

                pitemList.Add(pitem);
            }

            // The filtered list replaces the local one, and the company's merge setting is passed
            // through; the shown code does not reveal whether rows are merged or dropped.
            pitemList = viewModel.FilterOrderItems(pitemList, settings.MergePurchaseOrderRequestsToPurchaseOrder);
            viewModel.OrderItems.AddRange(pitemList);

            // Pads expenses up to 35; if 35 or more already exist, none are added.
            for (var i = viewModel.Expenses.Count; i < 35; i++)
            {
                viewModel.AddNewEmptyExpense(true);
            }

            viewModel.SelectedOrderItem = viewModel.OrderItems.FirstOrDefault();

            // Pending and Draft both count as draft.
            viewModel.IsDraft = viewModel.Model.Status == Shared.Common.Enums.PurchaseOrder.PurchaseOrderStatus.Pending || viewModel.Model.Status == Shared.Common.Enums.PurchaseOrder.PurchaseOrderStatus.Draft;
            // Reset last, so building the rows does not mark the new order as changed.
            viewModel.IsChanged = false;

            return true;
        }

        /// <summary>
        /// Обработчик завершения инициализации транзакционной панели
        /// </summary>
        private void TransactionPanel_Initialized(object sender, EventArgs e)
        {
            // Acts only when the sender is a transaction panel whose parent is a purchase order
            // view model.
            if (sender is not TransactionPanelViewModel transactionPanel) return;

            if (transactionPanel.ParentViewModel is not PurchaseOrderViewModel parent) return;

            parent.TransactionPanel.CanUseUserTasks = true;
            parent.TransactionPanel.RefreshData(true).Forget();

            parent.TransactionPanel.OrderInfo.InitOrderPaymentTermSettings(parent.Model.OrderPaymentTermSettings);
        }
    }
}
