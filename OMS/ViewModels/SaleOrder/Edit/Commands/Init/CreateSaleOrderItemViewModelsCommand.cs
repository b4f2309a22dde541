/*
 * Turns the order's item models into one flat, ordered list of row view models: group headers,
 * footers for plain groups, sub-items placed under their group, and ordinary items. Each row is
 * resolved from the dependency container, given the order view model as parent, initialized
 * asynchronously, then mapped and given a status. A sub-item looks for its header only among rows
 * already built, so a sub-item listed before its header is left out of the result. Sub-items are
 * inserted rather than appended, so they land between their header and that header's footer.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using OMS.Domain.Models.SaleOrders;
using OMS.Managers.Core;
using OMS.Shared.Common.Enums.Item;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.SaleOrder.Edit.Commands.Models;

namespace OMS.ViewModels.SaleOrder.Edit.Commands.Init
{
    public class CreateSaleOrderItemViewModelsCommand : AsyncCommandBase<InitSaleOrderItemsCommandModel, IList<SaleOrderItemViewModel>>
    {
        protected override async Task<IList<SaleOrderItemViewModel>> ExecuteInternalAsync(InitSaleOrderItemsCommandModel model)
        {
            var saleOrderItems = new List<SaleOrderItemViewModel>();

            foreach (var saleOrderItem in model.SaleOrderItems)
            {
                // Scans the whole input for each item. The result is true when some other model
                // names this item's Id as its GroupId.
                var isGroup = model.SaleOrderItems.Count(x => x.GroupId == saleOrderItem.Id) > 0;

                // A Group or GroupHeaderDescription item with no children takes the else branch.
                // Unless it has a GroupId of its own, it becomes an ordinary row.
                if ((saleOrderItem?.Item?.Type == ItemType.Group || saleOrderItem?.Item?.Type == ItemType.GroupHeaderDescription) && isGroup)
                {
                    // Create invisible SO Item View Model with Panels
                    var headerItem = DependencyLocatorBase.DependencyContainer.Resolve<SaleOrderGroupItemViewModel>();
                    headerItem.ParentViewModel = model.SaleOrder;
                    headerItem.IsItemsHidden = saleOrderItem.Item.Type == ItemType.GroupHeaderDescription;
                    await headerItem.Initialize();
                    headerItem.Map(saleOrderItem);
                    headerItem.UpdateStatus(false);
                    headerItem.InitLots();
                    saleOrderItems.Add(headerItem);

                    // Only a Group header gets a footer. The footer is appended straight after the
                    // header, so later sub-item insertions fall between the two.
                    if (saleOrderItem.Item.Type == ItemType.Group)
                    {
                        // Create invisible SO Item View Model with Panels
                        var footerItem = DependencyLocatorBase.DependencyContainer.Resolve<SaleOrderGroupItemFooterViewModel>();
                        footerItem.ParentViewModel = model.SaleOrder;
                        await footerItem.Initialize();
                        footerItem.GroupId = headerItem.Id;
                        headerItem.FooterItem = footerItem;
                        footerItem.HeaderItem = headerItem;
                        saleOrderItems.Add(footerItem);
                    }
                }
                else
                {
                    if (saleOrderItem != null && saleOrderItem.GroupId.HasValue)
                    {
                        // Create SO Group Item View Model (subitem)
                        var saleOrderSubItemViewModel = DependencyLocatorBase.DependencyContainer.Resolve<SaleOrderGroupSubItemViewModel>();
                        saleOrderSubItemViewModel.ParentViewModel = model.SaleOrder;
                        await saleOrderSubItemViewModel.Initialize();

                        // The header is looked up by model Id among rows built so far. It is
                        // missing if it comes later in the input or was not built as a group
                        // header, and the sub-item is then skipped.
                        var parent = (SaleOrderGroupItemViewModel)saleOrderItems.FirstOrDefault(x => x.Model.Id == saleOrderItem.GroupId);
                        if (parent == null)
                        {
                            continue;
                        }

                        saleOrderSubItemViewModel.HeaderItem = parent;
                        saleOrderSubItemViewModel.Map(saleOrderItem);
                        saleOrderSubItemViewModel.GroupId = saleOrderItem.GroupId;
                        saleOrderSubItemViewModel.IsHidden = parent.IsItemsHidden;
                        saleOrderSubItemViewModel.UpdateStatus(false);
                        saleOrderSubItemViewModel.InitLots();

                        // Unexpected stupid code because of imports/adding logic...
                        var lastGroupItem = saleOrderItems.LastOrDefault(x => x is SaleOrderGroupSubItemViewModel && x.Model.GroupId == parent.Model.Id);
                        var index = saleOrderItems.IndexOf(lastGroupItem ?? parent);

                        parent.GroupItems.Add(saleOrderSubItemViewModel);
                        saleOrderItems.Insert(index + 1, saleOrderSubItemViewModel);
                    }
                    else
                    {
                        // Create SO Item View Model
                        var saleOrderItemViewModel = DependencyLocatorBase.DependencyContainer.Resolve<SaleOrderItemViewModel>();
                        saleOrderItemViewModel.ParentViewModel = model.SaleOrder;
                        await saleOrderItemViewModel.Initialize();
                        saleOrderItemViewModel.Map(saleOrderItem);
                        saleOrderItemViewModel.UpdateStatus(false);
                        saleOrderItemViewModel.InitLots();
                        // Only ordinary rows are validated while being built.
                        saleOrderItemViewModel.Validate();
                        saleOrderItems.Add(saleOrderItemViewModel);
                    }
                }
            }

            return saleOrderItems;
        }
    }
}
