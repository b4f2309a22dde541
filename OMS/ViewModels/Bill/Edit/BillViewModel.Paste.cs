/*
 * Pastes a saved bill line back into the grid, directly after the last non-empty row. A plain line
 * becomes one item row. A line with child items is rebuilt as a group header, one sub-item per
 * child and, unless the group is header-only, a footer. Each row is resolved from the container,
 * parented to this view model, initialized and then mapped from a copy of the saved model. Row
 * numbers and the total are recalculated afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.ViewModels;
using OMS.Domain.Base.Interfaces;
using OMS.Domain.Models.Bill;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Payments.Interfaces;

namespace OMS.ViewModels.Bill.Edit;

public partial class BillViewModel : BaseOrderWithCustomDataViewModel<BillModel, BillItemModel, BillItemViewModel>, ISyncEntityViewModel, IHandleEscOrder, IAskAndQuickSaveViewModel<BillModel>, IPaymentBasedViewModel
{
    private async Task InsertSavedItem()
    {
        var lastItem = OrderItems.LastOrDefault(x => !x.IsEmptyItem);
        // If the grid is empty or every row is empty, index is -1, so the pre-increment below
        // inserts at position 0. With the last filled row at index 3, the paste lands at 4.
        var index = lastItem != null ? OrderItems.IndexOf(lastItem) : -1;

        if (_savedItem.ChildItems == null)
        {
            var item = DependencyLocatorBase.DependencyContainer.Resolve<BillItemViewModel>();
            item.ParentViewModel = this;

            var itemModel = _savedItem.Copy();
            // A fresh InternalUniqueId keeps the pasted row distinct from the source row and from
            // earlier pastes of the same saved item.
            itemModel.InternalUniqueId = Guid.NewGuid();

            await item.Initialize();
            item.Map(itemModel);

            OrderItems.Insert(++index, item);
            item.RaisePropertiesChanged();
            await item.RaiseErrorsChangedDelayed();
        }
        else
        {
            var items = new List<BillItemViewModel>();

            var groupItem = DependencyLocatorBase.DependencyContainer.Resolve<BillGroupItemViewModel>();
            groupItem.ParentViewModel = this;
            await groupItem.Initialize();
            var groupModel = _savedItem.Copy();
            ResetBillItemData(groupModel);
            groupItem.Map(groupModel);
            // Assembly items start with their sub-rows collapsed, and a header with no Item counts
            // as not hidden. This must be set before the loop, which copies the value to each
            // sub-item.
            groupItem.IsItemsHidden = groupItem.Model.Item?.Type == ItemType.AssemblyItem;
            items.Add(groupItem);

            foreach (var childItem in _savedItem.ChildItems)
            {
                var subItem = DependencyLocatorBase.DependencyContainer.Resolve<BillGroupSubItemViewModel>();
                subItem.ParentViewModel = this;
                subItem.HeaderItem = groupItem;
                subItem.IsHidden = groupItem.IsItemsHidden;
                await subItem.Initialize();
                var childModel = childItem.Copy();
                ResetBillItemData(childModel);
                subItem.Map(childModel);

                items.Add(subItem);
                groupItem.GroupItems.Add(subItem);
            }

            if (groupItem.Model.OrderItemGroupMode != OrderItemGroupMode.HeaderOnly)
            {
                var footerItem = DependencyLocatorBase.DependencyContainer.Resolve<BillGroupFooterItemViewModel>();
                footerItem.ParentViewModel = this;
                footerItem.HeaderItem = groupItem;
                await footerItem.Initialize();

                items.Add(footerItem);
                groupItem.FooterItem = footerItem;
            }

            // Header, sub-items and footer are inserted at consecutive positions in that order.
            // After a last filled row at 3 they take 4, 5, 6 and so on.
            foreach (var item in items)
            {
                OrderItems.Insert(++index, item);
                item.RaisePropertiesChanged();
                await item.RaiseErrorsChangedDelayed();
            }

            // Group quantities and the footer amount are recalculated only once all rows are in
            // the grid and linked to the header.
            groupItem.UpdateGroupItemsQty();
            groupItem.UpdateFooterAmount();
        }

        UpdateRowNumbers();
        UpdateTotal();
    }
}
