/*
 * Handles item lookup and selection for a sale-order line: it prepares the item and
 * unit-of-measure collections, runs paged item searches for the autocomplete list, resolves a
 * barcode to a single item, checks for customer pricing conflicts before an item is accepted,
 * loads incoming purchase-order tooltips for canceled or closed lines, and applies a carton CBM
 * rule. Every search filter is built from the parent order's state: warehouse, allocation
 * warehouse, customer, and the service-item flags. Initialize creates Items, and later search
 * pages append to it.
 */
using MireDex.Client.Attributes;
using MireDex.Client.Utils;
using MireDex.Client.ViewModels;
using OMS.Core;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.SaleOrders;
using OMS.Measurements;
using OMS.Models.Shared.CartonCBMRules;
using OMS.Models.Shared.Files;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Item;
using OMS.Models.Shared.Item.Item;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Remote;
using OMS.Shared.Common.Discount.Interfaces.Models;
using OMS.Shared.Common.Discount.Interfaces.Models.Item;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.PurchaseOrder;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Managers.CartonsCase;
using OMS.UnitOfMeasure.Models;
using OMS.UnitOfMeasure.Models.Enums;
using OMS.UserControls.Items.Dialogs;
using OMS.Utils;
using OMS.View.Core.Controls.AutoComplete;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base.Order.OrderItem;
using OMS.ViewModels.Core.Helpers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace OMS.ViewModels.SaleOrder.Edit
{
    public partial class SaleOrderItemViewModel : BaseOrderItemWithCustomDataViewModel<SaleOrderItemModel, SaleOrderViewModel>,
        IDiscountableItemModel, IDiscountableItem, IDiscountable, ITaxableItemViewModel,
        ICalculateSubtotalWithDimensionHeader, ICalculateSubtotal, ICalculateSubtotalBase
    {
        public override async Task Initialize()
        {
            await InitializeInternal();

            Items = new OMS.Utils.ObservableRangeCollection<SellingItemModel>();
            UnitOfMeasures = new OMS.Utils.ObservableRangeCollection<UnitOfMeasureDto>();
            CanViewItemCost = true;
            // The lower-rate permission is only evaluated for orders with no status yet or not yet
            // processed. Otherwise CanSetRateLowerThanPriceLevels keeps whatever value it already
            // had.
            if (!ParentViewModel.Model.Status.HasValue || ParentViewModel.IsNotProcessed)
            {
                CanSetRateLowerThanPriceLevels = _securityManager.CurrentUser?.Roles?.Contains(UserRoles.AllowChangingTheRateToLowerThanTheCustomerQuotedPriceOnSaleOrders) == true;
            }
        }
        
        public async Task<bool> CheckPricingConflictForItem(SellingItemModel item)
        {
            var customerId = ParentViewModel?.CustomerId;
            // If the item, its id or the customer is missing, the method returns true, so the
            // selection goes ahead without a conflict check.
            if (item == null || !item.Id.HasValue || !customerId.HasValue) { return true; }
            // Reselecting the line's current item skips the check.
            if (item.Id == Model?.Item?.Id) { return true; }
            
            if (!await HasPricingConflict(item.Id.Value, customerId.Value)) { return true; }
            
            // Answering No returns false, which tells the caller to reject the selection.
            if (_messageDialog.Show($"Pricing for '{item.Name}' and this customer is unresolved: this customer -- or a parent it inherits its price from -- has more than one assignment for this item with competing pricing, so no price on it was ever agreed.\r\n\r\nResolve it now?",
                    MessageType.Question, MessageBoxButton.YesNo) != MessageBoxResult.Yes) { return false; }

            // The dialog reads the item id and name from ViewParams, so they must be set before it
            // is shown.
            ViewParams["InputParameter"] = item.Id.Value;
            ViewParams["Name"] = item.Name;
            await new OMS.View.Core.Controls.Dialog.DialogControl<object>(typeof(ItemPricingConflictsDialog))
                .ShowDialog<object>(null, "Choose customer pricing");
            
            // The conflict is checked again after the dialog closes. The item is accepted only if
            // the user actually resolved the conflict there.
            return !await HasPricingConflict(item.Id.Value, customerId.Value);
        }
        
        public async Task<bool> Search(object selectedItem, int order)
        {
            // Tooltip data is loaded only for lines that have an item id and are Canceled or
            // Closed. The method returns true in every case.
            if (selectedItem is SaleOrderItemModel { Item.Id: not null, Status: SaleOrderItemStatus.Canceled or SaleOrderItemStatus.Closed} item)
            {
                var itemIncomingPoInfos = await _itemService.LoadItemIncomingPurchaseOrdersInfo(item.Item.Id.Value, item.UnitOfMeasure?.Id, item.Warehouse?.Id, true, this.Id, this.ParentViewModel?.Id);
                item.ToolTipItemList = new System.Collections.ObjectModel.ObservableCollection<ItemIncomingPoInfoDto>(itemIncomingPoInfos);
                RaisePropertyChanged(() => item.ToolTipItemList);
            }
            return true;
        }
        
        public async Task<bool> SearchList(SearchFilterModel filter)
        {
            var showServiceItems = false;
            
            // Only service items are searched when the order allows only service items, or when
            // service items are shown and searching is restricted to them.
            if (ParentViewModel.CanAddOnlyServicedItems)
            {
                showServiceItems = true;
            }
            else if (ParentViewModel.ShowServiceItems && ParentViewModel.CanSearchOnlyServiceItems)
            {
                showServiceItems = true;
            }
            
            var items = await _itemService.Search(new SellingItemFilter(filter.Search, filter.Skip, filter.Take)
            {
                UomType = UnitOfMeasureBusinessObjectType.Item,
                IncludeGroups = SearchItemsWithGroup,
                IncludeAssemblyItems = true,
                WarehouseId = ParentViewModel.Warehouse?.Id,
                AllocationWarehouseId = ParentViewModel.AllocationWarehouse?.Id,
                CheckOtherStock = ParentViewModel.CheckOtherStores,
                CustomerId = ParentViewModel.SelectedCustomer?.Id,
                ShowOnlyServiceItems = showServiceItems,
                ExcludeStorageLocations = ParentViewModel.DontAutomaticallyAllocateFromStorageLocation
            });

            // The first page (Skip 0) replaces the whole collection and later pages append to it.
            // The return value reports whether this page found anything, so an empty page signals
            // the end of the results.
            if (filter.Skip == 0)
            {
                Items = new ObservableRangeCollection<SellingItemModel>(items);
                return items.Any();
            }

            Items.AddRange(items);
            return items.Any();
        }

        public async Task<bool> ResolveExactMatch(ResolveExactMatchModel request)
        {
            if (request == null || string.IsNullOrWhiteSpace(request.Search))
            {
                return false;
            }

			// This is a barcode-only lookup capped at five results. Unlike SearchList, it sets
			// neither CheckOtherStock nor ShowOnlyServiceItems.
			var items = await _itemService.Search(new SellingItemFilter(request.Search, 0, 5)
			{
			    SearchOnlyByBarcode = true,
			    UomType = UnitOfMeasureBusinessObjectType.Item,
				IncludeGroups = SearchItemsWithGroup,
				IncludeAssemblyItems = true,
				WarehouseId = ParentViewModel.Warehouse?.Id,
				AllocationWarehouseId = ParentViewModel.AllocationWarehouse?.Id,
				CustomerId = ParentViewModel.SelectedCustomer?.Id,
				ExcludeStorageLocations = ParentViewModel.DontAutomaticallyAllocateFromStorageLocation
			});
			
            // A null result is treated as empty, and entries without an id are dropped.
            var validItems = items?.Where(x => x.Id != null) ?? new List<SellingItemModel>();
            
            var list = validItems.ToList();
            // Only exactly one hit counts as a match. Zero hits, or a barcode shared by two items,
            // returns false.
            if (list.Count == 1)
            {
                var matchedId = list[0].Id;
                // If an item with the same id is already in request.Items, that instance is
                // returned instead, so the caller gets back an object that is already in its own
                // list.
                var replacedMatchedWith = request.Items?.OfType<SellingItemModel>().FirstOrDefault(x => x.Id == matchedId);
                
                request.MatchedItem = replacedMatchedWith ?? list[0];
                return true;
            }
            return false;
        }

        private async Task<SaleOrderItemUomModel> SetCartonCBMRuleAsync(CartonCBMRuleDto cartonCbmRule)
        {
            // SetProperty returns false when the rule is unchanged. In that case the method
            // returns null and skips both the unit-of-measure change and the recalculation.
            if (!SetProperty(() => SelectedCartonCBMRule, () => Model.CartonCBMRule, Model, cartonCbmRule)) { return null; }
            
            SaleOrderItemUomModel uom = null;
            // The unit of measure is switched to the rule's case unit first, so the carton
            // calculation below sees the new unit.
            if (cartonCbmRule?.CaseUnitOfMeasure != null)
            {
                uom = await SetUnitOfMeasure(cartonCbmRule.CaseUnitOfMeasure);
            }
            // The carton/case quantities are recalculated from the current line state. The
            // parent's flag controls whether the quantity is recalculated after the units per case
            // change.
            ApplyCartonCaseManagerResult(_cartonCaseManager.CalculateByCartonCbmRule(GetCartonCaseManagerModel(),
                ParentViewModel.DoNotRecalculateQtyAfterUnitPerCaseUpdated));
            return uom;
        }
    }
}
