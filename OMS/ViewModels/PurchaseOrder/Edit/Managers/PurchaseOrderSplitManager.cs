/*
 * Splits the selected lines of the purchase order held by a PurchaseOrderViewModel off into new
 * orders on the server. Initialize must run first, because both other methods read the view model
 * it sets. CanSplitByItems gates the action by order status and by the state of the selected
 * lines. SplitByItems sends the order id and line ids to PurchaseOrderService, then opens each
 * returned order through the shared ViewParams and NavigationExplorer.
 */
namespace OMS.ViewModels.PurchaseOrder.Edit.Managers
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using OMS.Models.Shared.Base;
    using MireDex.Client.Utils;
    using OMS.Navigation;
    using OMS.Remote.Services.Orders.PurchaseOrder;
    using OMS.Shared.Common.Enums.PurchaseOrder;
    using OMS.ViewModels.Core.Attributes;
    using OMS.ViewModels.Core.Managers;
    using OMS.ViewModels.PurchaseOrder.Edit.Managers.Models;

    public class PurchaseOrderSplitManager : BaseViewModelManager<PurchaseOrderViewModel>
    {
        private readonly ViewParams _viewParams;
        private readonly NavigationExplorer _navigationExplorer;
        private readonly PurchaseOrderService _purchaseOrderService;

        public PurchaseOrderSplitManager(ViewParams viewParams, NavigationExplorer navigationExplorer,
            PurchaseOrderService purchaseOrderService)
        {
            _viewParams = viewParams;
            _navigationExplorer = navigationExplorer;
            _purchaseOrderService = purchaseOrderService;
        }

        public void Initialize(PurchaseOrderViewModel viewModel)
        {
            SetViewModel(viewModel);
        }

        public bool CanSplitByItems()
        {
            var model = GetViewModel();
            // Only orders in None, Backorder, Hold or Cancel status qualify; any other status
            // returns false before the lines are examined.
            if (model.PurchaseOrderStatus != PurchaseOrderStatus.None
                && model.PurchaseOrderStatus != PurchaseOrderStatus.Backorder
                && model.PurchaseOrderStatus != PurchaseOrderStatus.Hold
                && model.PurchaseOrderStatus != PurchaseOrderStatus.Cancel)
            {
                return false;
            }

            // Empty placeholder rows are ignored; every remaining selected line must be not
            // Completed and have a CltQty of zero, and no selected line at all gives false.
            var selectedItems = model.OrderItems.Where(x => !x.IsEmptyItem && x.Selected).ToList();
            if (selectedItems.Count > 0)
            {
                // non-completed items
                return selectedItems.All(x => x.PurchaseOrderItemStatus != PurchaseOrderItemStatus.Completed && x.Model.CltQty == decimal.Zero);
            }

            return false;
        }

        /// <summary>
        /// Moves the selected saved lines of the order into a new purchase order on the server and
        /// opens each new order. Nothing is sent for an unsaved order or without selected saved
        /// lines.
        /// </summary>
        public async Task SplitByItems()
        {
            var viewModel = GetViewModel();
            // Unlike CanSplitByItems, selected lines without an Id are dropped here, so a passed
            // check can still end with nothing sent.
            var itemIds = viewModel.OrderItems
                .Where(x => !x.IsEmptyItem && x.Selected && x.Model.Id.HasValue)
                .Select(x => x.Model.Id.Value)
                .ToList();

            if (viewModel.Model.Id is not { } orderId || itemIds.Count == 0)
            {
                return;
            }

            var result = await _purchaseOrderService.SplitByItems(new IdModelWithChild { Id = orderId, ChildIds = itemIds });

            // A null result or a null NewPurchaseOrders list opens nothing.
            foreach (var newOrderId in result?.NewPurchaseOrders ?? new List<long>())
            {
                // The one "PurchaseOrderId" entry is overwritten just before each
                // ShowPurchaseOrder call, so it holds that order's id during the call and the last
                // id after the loop.
                _viewParams["PurchaseOrderId"] = newOrderId;
                _navigationExplorer.ShowPurchaseOrder();
            }
        }
    }
}
