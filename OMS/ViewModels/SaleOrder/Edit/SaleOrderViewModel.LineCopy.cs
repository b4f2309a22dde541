/*
 * Inserts a copy of the saved order line (`_savedItem`) into `OrderItems` just below the selected
 * row, or below the last non-empty row. A line without child items becomes one standard row. A
 * line with child items becomes a group: a header row, one sub-row per child and, except in Simple
 * group mode, a footer row, inserted as one consecutive run. The company setting
 * `CopyQtyAndUomForItem` decides whether quantity and unit of measure carry over or are cleared
 * for the user to pick again. Afterwards, expense templates linked to the copied items fill empty
 * expense rows, then row indexes and order totals are recomputed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using DevExpress.Xpf.Scheduling;
using MireDex.Client.Commands;
using Flurl.Http;
using Microsoft.VisualStudio.Threading;
using NLog;
using OMS.Domain.Base;
using OMS.Domain.Models.SaleOrders;
using OMS.Domain.Models.Schedule.Common.Interfaces;
using OMS.Measurements;
using OMS.Models.Schedule;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Item.ExpenseTemplate;
using OMS.Models.Shared.Settings;
using OMS.Resources;
using OMS.Server.ApiResponse.Shared;
using OMS.Shared.Common.Constants;
using OMS.Shared.Common.Discount.Interfaces;
using OMS.Shared.Common.Discount.Interfaces.Models;
using OMS.Shared.Common.Discount.Interfaces.Models.Order;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Models;
using OMS.UnitOfMeasure.Models;
using OMS.UnitOfMeasure.Models.Enums;
using OMS.Utils;
using OMS.View.Core;
using OMS.View.Core.UserControls;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Payments;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.Reports;
using OMS.ViewModels.SaleOrder.Base;
using OMS.ViewModels.SaleOrder.SaleOrderAdditionalItemInfo;
using OMS.ViewModels.SaleOrder.SaleOrderAdditionalItemInfo.Expenses;
using OMS.ViewModels.Schedule;

namespace OMS.ViewModels.SaleOrder.Edit
{
    public partial class SaleOrderViewModel : BaseOrderWithCustomDataViewModel<
        SaleOrderModel,
        SaleOrderItemModel,
        SaleOrderItemViewModel>,
        ICustomerPaymentBasedViewModel,
        ICanAttachFileViewModel,
        ISaleOrderViewModel,
        ICustomerHoldOrder,
        IContainsMarkerDetailedPanel,
        IInvoiceDetailedPanelParent,
        IAddFreightParentViewModel,
        IHandleEscOrder,
        IAskAndQuickSaveViewModel<SaleOrderModel>
    {
        #region Commands

        /// <summary>
        /// Must run after `_savedItem` has been set. Insertion uses a pre-increment on the index,
        /// so the first copied row lands right after the anchor row. If no row is selected and
        /// every row is empty, the index stays -1 and the copy goes to position 0.
        /// </summary>
        public async Task MapCopy()
        {
            var companySettings = await _companySettingsProvider.Get();
            
            //Save Current Index and validate not found
            var index = -1;
            
            // Example: with row 3 selected, a standard copy goes to 4. A group with two children
            // and a footer fills 4 (header), 5 and 6 (children) and 7 (footer).
            if (SelectedOrderItem != null)
            {
                index = OrderItems.IndexOf(SelectedOrderItem);
            }
            else if (OrderItems.LastOrDefault(x => !x.IsEmptyItem) != null)
            {
                // `IndexOf` on the found row gives its position. The `LastOrDefault` lookup is
                // simply run a second time here.
                index = OrderItems.IndexOf(OrderItems.LastOrDefault(x => !x.IsEmptyItem));
            }

            var items = new List<SaleOrderItemViewModel>();

            //new a standard item
            if (_savedItem.ChildItems == null)
            {
                var itemViewModel = DependencyContainer.Resolve<SaleOrderItemViewModel>();

                // The row stays flagged empty while it is initialized and mapped, and is cleared
                // only after `Map`.
                itemViewModel.IsEmptyItem = true;

                itemViewModel.ParentViewModel = this;

                // Works on a copy with a fresh `InternalUniqueId`, so the new row is never
                // confused with the source line.
                var saleOrderModel = _savedItem.Copy();

                saleOrderModel.InternalUniqueId = Guid.NewGuid();
            
                // When the setting is off, quantity and unit of measure are cleared before
                // mapping, so the new row starts without them.
                if (!companySettings.CopyQtyAndUomForItem)
                {
                    saleOrderModel.UnitOfMeasure = null;
                    saleOrderModel.Qty = null;
                }

                await itemViewModel.Initialize();

                itemViewModel.Map(saleOrderModel);

                itemViewModel.IsEmptyItem = false;
                
                if (companySettings.CopyQtyAndUomForItem)
                {
                    var qty = saleOrderModel.Qty;
                    
                    // Setting `Ordered` to null first makes the next assignment a real change,
                    // even if `Map` already left the same quantity. That way the setter reacts to
                    // the copied value.
                    itemViewModel.Ordered = null;
                    
                    itemViewModel.Ordered = qty;
                }
   
                await itemViewModel.ValidateAvgCost();
                
                itemViewModel.UpdateStatus();
                
                itemViewModel.CalculateAmount();
                
                itemViewModel.CanChangeQty = itemViewModel.CanChange = itemViewModel.CanDeleteItem = true;
                
                // The row is inserted before its change and error notifications are raised, so
                // they refer to a row already in the collection.
                OrderItems.Insert(++index, itemViewModel);

                itemViewModel.RaisePropertiesChanged();
                
                await itemViewModel.RaiseErrorsChangedDelayed();

                items.Add(itemViewModel);

                // With the quantity cleared, an item that has extended unit-of-measure settings
                // opens the selector dialog at once, if the command allows it.
                if (!companySettings.CopyQtyAndUomForItem && itemViewModel.SelectedItemShortModel?.AdditionalInfo?.HasUomExtendedSettings ==
                    true &&
                    itemViewModel.ShowUomSelectorEditDialogCommand.CanExecute() == true)
                {
                    itemViewModel.ShowUomSelectorEditDialogCommand.Execute();
                }
            }
            //new a group item
            else
            {
                // Collects the header, sub-rows and optional footer in display order for the
                // single insertion loop below. `items` also gathers them for the expense-template
                // pass.
                var subItems = new List<SaleOrderItemViewModel>();

                var itemViewModel = DependencyContainer.Resolve<SaleOrderGroupItemViewModel>();

                itemViewModel.ParentViewModel = this;

                await itemViewModel.Initialize();

                var saleOrderModel = _savedItem.Copy();

                saleOrderModel.InternalUniqueId = Guid.NewGuid();

                if (!companySettings.CopyQtyAndUomForItem)
                {
                    saleOrderModel.UnitOfMeasure = null;
                    saleOrderModel.Qty = null;
                }
            
                itemViewModel.Map(saleOrderModel);
    
                // For PKO-type items the group's rows start hidden, and each sub-row copies that
                // flag below.
                itemViewModel.IsItemsHidden = itemViewModel.SelectedItemShortModel?.Type == ItemType.PKO;
                itemViewModel.CanChangeQty = itemViewModel.CanChange = itemViewModel.CanDeleteItem = true;
                
                itemViewModel.CalculateAmount();
                
                subItems.Add(itemViewModel);

                items.Add(itemViewModel);

                foreach (var childItem in _savedItem.ChildItems)
                {
                    var subItemViewModel = DependencyContainer.Resolve<SaleOrderGroupSubItemViewModel>();
        
                    subItemViewModel.ParentViewModel = this;
        
                    // Links each sub-row to its header before `Initialize` and `Map` run on it.
                    subItemViewModel.HeaderItem = itemViewModel;
        
                    subItemViewModel.CanChangeQty = subItemViewModel.CanChange = subItemViewModel.CanDeleteItem = true;
        
                    subItemViewModel.IsHidden = itemViewModel.IsItemsHidden;
                    
                    await subItemViewModel.Initialize();
                    
                    var saleOrderItemChildModel = childItem.Copy();

                    saleOrderItemChildModel.InternalUniqueId = Guid.NewGuid();

                    if (!companySettings.CopyQtyAndUomForItem)
                    {
                        saleOrderItemChildModel.UnitOfMeasure = null;
                        saleOrderItemChildModel.Qty = null;
                    }
                
                    subItemViewModel.Map(saleOrderItemChildModel);
                    
                    await subItemViewModel.ValidateAvgCost();

                    subItemViewModel.UpdateStatus();
            
                    subItemViewModel.CalculateAmount();

                    subItems.Add(subItemViewModel);

                    // Same unit-of-measure prompt as for a standard row, shown per child whose
                    // quantity was cleared.
                    if (!companySettings.CopyQtyAndUomForItem && subItemViewModel.SelectedItemShortModel?.AdditionalInfo?
                        .HasUomExtendedSettings == true &&
                        subItemViewModel.ShowUomSelectorEditDialogCommand.CanExecute() == true)
                    {
                        subItemViewModel.ShowUomSelectorEditDialogCommand.Execute();
                    }

                    itemViewModel.GroupItems.Add(subItemViewModel);

                    items.Add(subItemViewModel);
                }

                //check not contains footer item
                if (itemViewModel.OrderItemGroupMode != OrderItemGroupMode.Simple)
                {
                    var footerItemViewModel = DependencyContainer.Resolve<SaleOrderGroupItemFooterViewModel>();
            
                    footerItemViewModel.ParentViewModel = this;

                    footerItemViewModel.HeaderItem = itemViewModel;

                    itemViewModel.FooterItem = footerItemViewModel;

                    await footerItemViewModel.Initialize();
                    
                    subItems.Add(footerItemViewModel);

                    items.Add(footerItemViewModel);
                }

                // All group rows are inserted one after another starting below the anchor, keeping
                // header, children and footer together.
                foreach (var saleOrderItemViewModel in subItems)
                {
                    OrderItems.Insert(++index, saleOrderItemViewModel);

                    saleOrderItemViewModel.RaisePropertiesChanged();
                
                    await saleOrderItemViewModel.RaiseErrorsChangedDelayed();
                }

                // Runs after every sub-row has been calculated and inserted, so the header and
                // footer totals include all of them.
                itemViewModel.UpdateFooterAndHeaderAmount();
            }

            // Rows without a selected item or without a positive template id are skipped, which
            // leaves out rows such as the footer. Duplicate ids are fetched only once.
            var expenseTemplateIds = items.Where(x => x.SelectedItemShortModel != null && x.SelectedItemShortModel.AdditionalInfo.ExpenseTemplateId > 0)
                .Select(x => x.SelectedItemShortModel.AdditionalInfo.ExpenseTemplateId.Value)
                .Distinct()
                .ToList();

            // The templates are fetched in the sales-order context, using the current customer,
            // warehouse and allocation warehouse ids, each of which may be null.
            var expenseTemplates = await _itemExpenseTemplateService
                .ListWithSellingItems(expenseTemplateIds, UnitOfMeasureBusinessObjectType.SalesOrder,
                    SelectedCustomer?.Id, Warehouse?.Id, AllocationWarehouse?.Id);

            foreach (var saleOrderItem in items.Where(x => x.SelectedItemShortModel != null && x.SelectedItemShortModel.AdditionalInfo.ExpenseTemplateId > 0))
            {
                // A template id missing from the service result is skipped for that row.
                var expenseTemplate = expenseTemplates.FirstOrDefault(x => x.Id == saleOrderItem.SelectedItemShortModel.AdditionalInfo.ExpenseTemplateId);

                if (expenseTemplate == null)
                {
                    continue;
                }

                foreach (var expenseTemplateItem in expenseTemplate.ExpenseTemplateItems)
                {
                    // Each template item fills the first empty expense row. If none exists,
                    // `CheckAddNewEmptyOrderItem` is called and the lookup is tried once more.
                    var expense = Expenses
                        ?.FirstOrDefault(x => x.IsEmptyItem);

                    if (expense == null)
                    {
                        CheckAddNewEmptyOrderItem();

                        expense = Expenses?.FirstOrDefault(x => x.IsEmptyItem);
                    }

                    // `SetItemAsync` is not awaited, so expense rows may still be filling after
                    // this method returns. The copied order line is passed in along with each
                    // expense item.
                    expense?.SetItemAsync(expenseTemplateItem.Item, expenseTemplateItem.Qty, false, saleOrderItem).Forget();
                }
            }
            
            // Indexes and the order total are refreshed last, after all rows have been inserted.
            UpdateItemIndexes();
            
            CalculateTotalAmount();
        }

        #endregion
    }
}
