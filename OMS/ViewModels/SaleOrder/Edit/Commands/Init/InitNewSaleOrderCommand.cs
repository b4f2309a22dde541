/*
 * Builds a new draft sale order in its view model. The server supplies the starting model: a
 * linked copy of a source order when the view model carries a split copy in LinkedNonSplit mode,
 * and otherwise an empty order for the requested order type. Drop-ship mode, any warehouses preset
 * on the view model, empty item and expense rows, the id, the date and the draft transaction panel
 * are then applied. Any exception yields false.
 */
using OMS.Core.Providers;
using OMS.Domain.Models.Customer.ContactCards;
using OMS.Domain.Models.SaleOrders;
using OMS.Managers.Core;
using OMS.Models.Shared.Enums;
using OMS.Models.Shared.Filter.Customer;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.SaleOrder;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Orders.SaleOrder;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Utils;
using OMS.ViewModels.SaleOrder.SaleOrderAdditionalItemInfo.Expenses;

namespace OMS.ViewModels.SaleOrder.Edit.Commands.Init;
public class InitNewSaleOrderCommand(
    SaleOrderService saleOrderService,
    CompanySettingsProvider companySettingsProvider)
    : AsyncCommandBase<SaleOrderViewModel, bool>
{
	private readonly SaleOrderService _saleOrderService = saleOrderService;
    private readonly CompanySettingsProvider _companySettingsProvider = companySettingsProvider;

	protected override async Task<bool> ExecuteInternalAsync(SaleOrderViewModel vm)
    {
        try
        {
            var companySettings = await _companySettingsProvider.Get();
            SaleOrderModel data;
            if (vm.SplitSaleOrderCopyModel?.Model?.Id != null && vm.SplitSaleOrderCopyModel.SaleOrderSplitModeType == SaleOrderSplitModeType.LinkedNonSplit)
            {
                // Wait(false) runs even if a call below throws.
                vm.Wait(true);
                try
                {
                    // The server creates the linked order without items, using an empty id list
                    // and IncludeItems false, and returns only its id, so the full model is
                    // fetched next.
                    var newOrderId = await _saleOrderService.GetNewLinkedSaleOrder(new GetNewLinkedSaleOrderModel
                    {
                        SaleOrderId = vm.SplitSaleOrderCopyModel.Model.Id.Value,
                        SaleOrderItemsIds = new List<long>(),
                        IncludeItems = false,
                        SaleOrderSplitModeType = vm.SplitSaleOrderCopyModel.SaleOrderSplitModeType,
                    });

                    data = await _saleOrderService.Get(newOrderId);
                }
                finally
                {
                    vm.Wait(false);
                }
            }
            else
            {
	            var initOrderTypeParam = vm.InitOrderTypeParam;
                data = await _saleOrderService.GetNewEmptyOrderInfo(initOrderTypeParam);
            }

            // A warehouse-level setting, when present, overrides the company default: company true
            // with warehouse false gives false. This reads the warehouse the server returned,
            // before any preset warehouse below replaces it.
            var forceDropShipMode = companySettings!.ForceSaleOrderDropshipMode;
            if (data.Warehouse?.ForceDropShipMode != null)
            {
	            forceDropShipMode = data.Warehouse.ForceDropShipMode.Value;
            }

            vm.InitIsDropShip(forceDropShipMode);

            // Warehouses already chosen on the view model take precedence over the ones the server
            // returned.
            if (vm.Warehouse != null)
                data.Warehouse = vm.Warehouse;
            if (vm.AllocationWarehouse != null)
                data.AllocationWarehouse = vm.AllocationWarehouse;

            vm.IsNewSaleOrder = true;
            vm.CanAddNewItems = true;
            var items = InitNewItems(vm);
            vm.OrderItems.AddRange(items);

            var expenses = InitNewExpenses(vm);
            vm.Expenses.AddRange(expenses);

            data.WasNew = true;
            vm.Model = data;

			// Id is copied after Model is assigned and before OnModelLoaded runs.
			vm.Id = data.Id;
            vm.OnModelLoaded();
            await vm.RefreshAccountLockBar();

            vm.SalesOrderDate = DateTime.Now;
            
            vm.TransactionPanel.IsDraft = true;
            // ParentId reads vm.Model.Id, which by this point is the new order's id.
            vm.TransactionPanel.ParentId = vm.Model.Id;

            return true;
        }
        catch (Exception ex)
        {
            // Any failure ends here, including one in the linked-order fetch, and by then the
            // finally block has already called Wait(false).
            return false;
        }
    }

    private IEnumerable<SaleOrderItemViewModel> InitNewItems(SaleOrderViewModel vm)
    {
        var items = new List<SaleOrderItemViewModel>();
        var count = vm.OrderItems.Count;
        // Item rows are padded to 35, counting those already present, so 10 existing rows get 25
        // new ones.
        for (var i = count; i < 35; i++)
        {
            var item = vm.AddNewEmptyOrderItem(false);
            item.ChangeSuppressProperty(true);
            items.Add(item);
        }
        
        return items;
    }
    
    private IEnumerable<SaleOrderItemExpenseItemViewModel> InitNewExpenses(SaleOrderViewModel vm)
    {
        var items = new List<SaleOrderItemExpenseItemViewModel>();
        // items starts empty, so this always creates 35 expense rows, however many Expenses
        // already holds.
        for (var i = items.Count; i < 35; i++)
        {
            var item = vm.AddNewEmptyItem(false);
            item.ChangeSuppressProperty(true);
            items.Add(item);
        }
        
        return items;
    }
}
