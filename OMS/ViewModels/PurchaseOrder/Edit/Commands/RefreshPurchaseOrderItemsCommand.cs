using OMS.Core.Providers;
using OMS.Domain.Models.PurchaseOrders;
using OMS.Managers.Core;
using OMS.Models.Shared.Orders;
using OMS.Models.Shared.Settings;
using OMS.Remote.Services.Orders.PurchaseOrder;
using OMS.Shared.Common.Enums;
using OMS.ViewModels.TransactionPanel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.ViewModels.PurchaseOrder.Edit.Commands
{
    /// <summary>
    /// Команда пересоздания элементов заказа на закупку (при изменении статуса заказа)
    /// </summary>
    public class RefreshPurchaseOrderItemsCommand : BaseInitPurchaseOrderCommand
    {
        
        // провайдер с настройками предприятия
        private readonly CompanySettingsProvider _companySettingsProvider;


        public RefreshPurchaseOrderItemsCommand(PurchaseOrderService purchaseOrderService, 
            CompanySettingsProvider companySettingsProvider) : base(purchaseOrderService)
        {
            _companySettingsProvider = companySettingsProvider;
        }

        /// <summary>
        /// Rebuilds the order rows from ReorderedItems after the status changes, then empties that
        /// list so the same items are not added twice.
        /// </summary>
        protected override async Task<bool> ExecuteInternalAsync(PurchaseOrderViewModel viewModel)
        {
            var settings = await _companySettingsProvider.Get();

            // Удаленные позиции не очищаем, ИМХО. Не думаю, что удаленная позиция должна снова появиться в списке
            // на основании нескольких "больше НЕ доступных" заказных позиций.
            // Также, незачем очищать и пустые позиции, т.к. после проведения заказа они точно будут удалены при отправке
            // данных в API.
            List<PurchaseOrderItemViewModel> notEmptyPositions = viewModel.OrderItems.Where(x => x.IsEmptyItem == false).ToList();
            // Only non-empty rows are removed, so blank rows stay and the rebuilt rows are
            // inserted in front of them.
            viewModel.OrderItems.RemoveRange(notEmptyPositions);

            var models = await InitPurchaseOrderItems(viewModel, viewModel.ReorderedItems);

            // Rows are merged only for a draft order. For other statuses every rebuilt row is
            // kept.
            if (viewModel.PurchaseOrderStatus == Shared.Common.Enums.PurchaseOrder.PurchaseOrderStatus.Draft)
                models = viewModel.FilterOrderItems(models, settings.MergePurchaseOrderRequestsToPurchaseOrder);

            viewModel.OrderItems.InsertRange(models, 0);
            viewModel.SelectedOrderItem = viewModel.OrderItems.FirstOrDefault();
            viewModel.ReorderedItems = new List<PurchaseOrderItemShortModel>();


            // Row numbers are recalculated after the insert at index 0, which moves the rows that
            // were kept.
            viewModel.UpdateRowNumbers();

            return true;
        }
    }
}
