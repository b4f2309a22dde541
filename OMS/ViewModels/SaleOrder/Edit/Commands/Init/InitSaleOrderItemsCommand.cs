/*
 * Builds the edit screen's line list from the sale order. Item view models are created from the
 * model and padded with empty rows to at least 35, plus one more. They are wrapped in a new
 * observable collection with a filtered default view. Group headers are then collapsed with totals
 * refreshed, and each footer takes the group discount when every item in its group carries it.
 */
using OMS.Domain.Models.SaleOrders;
using OMS.Managers.Core;
using OMS.Utils;
using OMS.ViewModels.SaleOrder.Edit.Commands.Models;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Data;

namespace OMS.ViewModels.SaleOrder.Edit.Commands.Init;

public class InitSaleOrderItemsCommand : AsyncCommandBase<InitSaleOrderItemsCommandModel, bool>
{
    private readonly CreateSaleOrderItemViewModelsCommand _createSaleOrderItemViewModelsCommand;

    public InitSaleOrderItemsCommand(CreateSaleOrderItemViewModelsCommand createSaleOrderItemViewModelsCommand)
    {
        _createSaleOrderItemViewModelsCommand = createSaleOrderItemViewModelsCommand;
    }
    protected override async Task<bool> ExecuteInternalAsync(InitSaleOrderItemsCommandModel model)
    {
        // 10 created items get 25 padding rows, plus the row added after the loop, for 36 in all.
        const int LENGTH = 35;
        IList<SaleOrderItemViewModel> orderItems = await _createSaleOrderItemViewModelsCommand.ExecuteAsync(model);
        // Counting starts from the existing items, so an order at or above 35 items gets no
        // padding here.
        for (int i = orderItems.Count; i < LENGTH; i++)
        {
            orderItems.Add(model.SaleOrder.AddNewEmptyOrderItem(false));
        }
        orderItems.Add(model.SaleOrder.AddNewEmptyOrderItem(false));//Required for better user interface
        model.SaleOrder.OrderItems = new ObservableRangeCollection<SaleOrderItemViewModel>(orderItems);

        // The view must come from the newly assigned collection, so this follows the assignment.
        model.SaleOrder.OrderItemsView =
            CollectionViewSource.GetDefaultView(model.SaleOrder.OrderItems);

        model.SaleOrder.OrderItemsView.Filter = model.SaleOrder.FilterItems;

        // init sale order group item
        foreach (SaleOrderGroupItemViewModel item in model.SaleOrder.OrderItems
                                                           .Where(x => x is SaleOrderGroupItemViewModel).ToList())
        {
            item.ChangeItemsVisibility(isVisible: false);
            item.UpdateFooterAndHeaderAmount();
        }

        // init group discount if group header have discount applied.
        foreach (SaleOrderGroupItemFooterViewModel item in model.SaleOrder.OrderItems
                                                              .Where(x => x is SaleOrderGroupItemFooterViewModel))
        {
            // Any is needed because All is true for an empty group, and First below would then
            // throw.
            bool isDiscountApplied = item.HeaderItem.GroupItems.Any() && item.HeaderItem.GroupItems.All(x => x.DiscountAppliedToGroup);
            if (isDiscountApplied)
            {
                item.IsDiscountApplied = true;
                // Every item carries the group discount, so the first item's rate stands for the
                // group.
                item.DiscountRate = item.HeaderItem.GroupItems.First().DiscountRate;
                item.InitGroupDiscount();
            }
        }

        return true;
    }
}
