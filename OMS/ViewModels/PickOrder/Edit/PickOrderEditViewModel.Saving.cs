/*
 * Selection helpers, row numbering, weight-category sorting of the item grid, inventory-location
 * checks, view-parameter intake, the save flow, picker and checker reloads, column-picker setup
 * and refresh for the pick order edit view model. Save is the main path: it runs only while the
 * order is in progress, calls QuickSave when a window is given (QuickSave builds update DTOs from
 * changed lines, sends them through _service.SaveAndProcess and reloads), then runs Validation,
 * and may move allocated quantity between lines of the same item before stamping Date. Items and
 * OrderItemsView are shared by most members, and row numbers are recalculated after each sort
 * change so they follow the displayed order.
 */
using DevExpress.Xpf.Grid;
using MireDex.Client.Commands;
using OMS.Core.Base.Security;
using OMS.Domain.Models.Item;
using OMS.Domain.Models.PickOrder;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.PickOrder;
using OMS.Models.Shared.User;
using OMS.Remote.Services.Orders.PickOrder;
using OMS.Remote.Services.User;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.PickOrder;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Models.Order;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.View.Core.Helpers;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Settings;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Windows.Data;


namespace OMS.ViewModels.PickOrder.Edit
{
    public partial class PickOrderEditViewModel : EditWithCustomDataViewModel<PickOrderModel>
    {
        /// <summary>
        /// Writes the backing field rather than the property, so only the change notification for
        /// SelectAll is raised. Because All returns true on an empty sequence, an empty Items
        /// leaves SelectAll checked.
        /// </summary>
        public void CheckSelectAll()
        {
            _selectAll = Items.All(x => x.Selected);
            RaisePropertyChanged(() => SelectAll);
        }

        /// <summary>
        /// Only lines whose Selected flag is set are changed, and each of them applies both the add
        /// list and the delete list through SetPickersInternal.
        /// </summary>
        public void TryBulkSetPickers(IList<UserListItemDto> pickersToAdd, IList<UserListItemDto> pickersToDelete)
        {
            var items = Items.Where(x => x.Selected).ToList();

            if (!items.Any())
            {
                return;
            }

            items.ForEach(x =>
            {
                x.SetPickersInternal(pickersToAdd, pickersToDelete);
            });
        }

        /// <summary>
        /// Uses the view's order when OrderItemsView exists, so numbering follows the current sort.
        /// Otherwise it uses the order of Items. Every element must implement IOrderItemRowNumber,
        /// or Cast throws InvalidCastException while the list is built.
        /// </summary>
        public void UpdateRowNumbers()
        {
            if (Items == null)
            {
                return;
            }

            var currentItems = OrderItemsView?.Cast<IOrderItemRowNumber>().ToList() ?? Items.Cast<IOrderItemRowNumber>().ToList();

            _updateOrderItemRowNumberHelper.Recalculate(currentItems);
        }

        /// <summary>Sort items by weight category on and off.</summary>
        private async Task ToggleCategorySort()
        {
            // The loading flag is raised before the await and the command is asked to re-query
            // CanExecute. The finally block clears the flag even when the service call throws.
            _isLoadingCategorySort = true;
            ToggleCategorySortCommand.RaiseCanExecuteChanged();

            try
            {
                if (IsSortedByCategory)
                {
                    await RemoveCategorySort();
                }
                else
                {
                    await ApplyCategorySort();
                }
            }
            finally
            {
                _isLoadingCategorySort = false;
                ToggleCategorySortCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>Apply sorting of items by weight category.</summary>
        private async Task ApplyCategorySort()
        {
            // The server sort runs only when the view is a ListCollectionView and the model has an
            // Id. Otherwise the flag is still set and rows are renumbered, but no comparer is
            // installed.
            if (OrderItemsView is ListCollectionView listView && Model?.Id != null)
            {
                # region SortedByCategory
                // The map turns each item id into its position in the server's list. For example,
                // ids [42, 7, 13] give {42:0, 7:1, 13:2}. A repeated id keeps its last position,
                // because the indexer overwrites it.
                var sortedItemIds = await _service.GetItemsSortedByWeightCategory(Model.Id.Value);
                _categorySortOrderMap = new Dictionary<long, int>();
                for (var i = 0; i < sortedItemIds.Count; i++)
                {
                    _categorySortOrderMap[sortedItemIds[i]] = i;
                }
                // Setting CustomSort on a ListCollectionView clears its SortDescriptions and
                // re-sorts the view with this comparer.
                listView.CustomSort = new PickOrderItemCategorySortComparer(_categorySortOrderMap);
                # endregion SortedByCategory
            }

            IsSortedByCategory = true;
            // Renumbering comes after the comparer is set, so line numbers match the new display
            // order.
            UpdateRowNumbers();
        }
        
        /// <summary>Remove sorting of items by weight category and restore original order.</summary>
        private async Task RemoveCategorySort()
        {
            if (OrderItemsView is ListCollectionView listView)
            {
                // The map is dropped and a different comparer is installed in place of the
                // category one; CustomSort is not set to null.
                _categorySortOrderMap = null;
                listView.CustomSort = new PickOrderItemOriginalIndexComparer();
            }

            IsSortedByCategory = false;
            UpdateRowNumbers();
        }

        /// <summary>
        /// Возвращает элементы в том порядке, в каком они отображаются в UI (OrderItemsView). 
        /// </summary>
        private IList<PickOrderItemViewModel> GetItemsInViewOrder()
        {
            // Casts each view element to PickOrderItemViewModel, so the view must hold only those.
            // Without a view, the result follows the order of Items.
            return OrderItemsView != null
                ? OrderItemsView.Cast<PickOrderItemViewModel>().ToList()
                : Items.ToList();
        }

        public void ValidateInventoryLocations()
        {
            if (Items == null)
            {
                return;
            }

            // Groups lines by the pair of item and inventory location, so each group competes for
            // the stock of one location.
            var groups = Items.GroupBy(x => new { x.ItemId, x.InventoryLocationId }).ToList();

            foreach (var group in groups)
            {
                var itemViewModel = group.FirstOrDefault();

                // Only the first line's item type decides whether the group is checked at all.
                // Groups of types other than inventory or assembly are skipped entirely.
                if (itemViewModel != null && !itemViewModel.ItemType.IsInventoryOrAssembly())
                {
                    continue;
                }

                // Only lines whose location was changed and that are reserved count toward the
                // total. Changed but unreserved lines are neither summed nor revalidated here.
                var changedItems = group.Where(x => x.InventoryLocationIsChanged && !x.IsNotReservedItem).ToList();
                var allocatedQty = changedItems.Sum(x => x.AllocatedQtyInBaseUom);
                // All lines in a group share one location, so the first changed line's stock
                // figure stands for all of them. With no changed lines the loop below does
                // nothing. A changed line with no location gives 0 available, so any positive
                // allocation fails.
                var availableInStock = changedItems.FirstOrDefault()?.InventoryLocation?.AvailableInStockInBaseUom ?? 0;

                foreach (var item in changedItems)
                {
                    // Each changed line gets the same verdict. For example, allocations of 6 and 5
                    // base units against 10 available sum to 11, so both lines are marked invalid.
                    item.InventoryLocationIsValid = allocatedQty <= availableInStock;
                    item.Validate(() => item.InventoryLocation);
                }

                // Lines whose location was not changed are always marked valid, which clears any
                // earlier error on them.
                foreach (var item in group.Where(x => !x.InventoryLocationIsChanged).ToList())
                {
                    item.InventoryLocationIsValid = true;
                    item.Validate(() => item.InventoryLocation);
                }
            }

            // Asks the commands to re-query CanExecute, since validity flags may have changed.
            RaiseCanExecuteChanged();
        }

        protected override void InitViewParamsInternal()
        {
            // The base class reads its own parameters first. Each key here is read only when
            // present, so fields keep their current values otherwise.
            base.InitViewParamsInternal();

            if (ViewParams.HasValue("Id"))
            {
                Id = ViewParams.Get<long?>("Id");
            }

            if (ViewParams.HasValue<PickOrderModel>("InputModel"))
            {
                _mergedOrder = ViewParams.Get<PickOrderModel>("InputModel");
            }

            if (ViewParams.HasValue("BackToParentWindow"))
            {
                _backToParentWindow = ViewParams.Get<bool>("BackToParentWindow");
            }
        }
        public bool CanFlipLot { get; set; } 
        /// <summary>
        /// Returns false at once unless the order is in progress. With a window, QuickSave saves to
        /// the server first, and Validation runs whatever QuickSave returned. The two outcomes are
        /// combined only at the end. Without a window, the method only validates and stamps the
        /// date.
        /// </summary>
        protected async override Task<bool> Save(BaseChildControl window)
        {
            var continueSave = true;

            if (Status != PickOrderStatus.InProgress)
            {
                return false;
            }

            if (window != null)
            {
                continueSave = await QuickSave(window);
            }

            var result = await Validation(SkipValidateDecreaseItems, SkipValidateNotReservedItems);

            if (window != null)
            {
                // Rebalancing needs a loaded company, a status that is still in progress, and a
                // company that does not skip allocated-quantity validation.
                if (Model?.Company != null && Status == PickOrderStatus.InProgress && !Model.Company.SkipAllocatedQuantityValidationOnPickOrder)
                {
                    var invalidOrderItems = new List<PickOrderItemViewModel>();

                    var allowBackOrdering = (Model?.Company?.AllowBackOrdering).GetValueOrDefault();

                    // Candidates exist only when back ordering is off and validation passed. They
                    // are selected lines whose allocated quantity exceeds the processed quantity
                    // in base units.
                    if (!allowBackOrdering && result)
                    {
                        invalidOrderItems = Items.Where(x => x.AllocatedQty > x.ProcessedQuantityInBaseUOM && x.Selected).ToList();
                    }
                    
                    // A "No" answer sets result to false, so the save reports failure. The
                    // collected lines are then cleared, so no allocation is moved.
                    if (invalidOrderItems.Count > 0 && result)
                    {
                        result = await Alert.ShowYesNo($"{StringHelpers.Enumerable(invalidOrderItems.Count, @"[\1\] [an] Allocated item%s", @"Allocated items")} {(invalidOrderItems.Count == 1 ? "is" : "are")} greater than the Scanned QTY. Back order {(invalidOrderItems.Count == 1 ? "it" : "them")} automatically?", "Warning");

                        if (!result)
                        {
                            invalidOrderItems.Clear();
                        }
                    }

                    foreach (var invalidOrderItem in invalidOrderItems)
                    {
                        if (!invalidOrderItem.ItemId.HasValue)
                        {
                            continue;
                        }

                        // Other lines of the same item. Lines without an ItemId are never donors
                        // or receivers.
                        var otherOrderItems = Items.Where(x => x.ItemId.HasValue && x.ItemId == invalidOrderItem.ItemId && x != invalidOrderItem).ToList();

                        // Keeps only lines whose unprocessed remainder is smaller than this line's
                        // remainder.
                        var otherOrderItems2 = otherOrderItems.Where(x => (invalidOrderItem.AllocatedQty - invalidOrderItem.ProcessedQuantityInBaseUOM) > (x.AllocatedQty - x.ProcessedQuantityInBaseUOM)).ToList();

                        // Each transfer amount is the gap between this line's remainder and the
                        // other line's remainder. Each gap is recomputed in the loop below from
                        // the current values, so earlier moves are taken into account.
                        var otherOrderItems3 = otherOrderItems2.Select(x => (invalidOrderItem.AllocatedQty - invalidOrderItem.ProcessedQuantityInBaseUOM) - (x.AllocatedQty - x.ProcessedQuantityInBaseUOM)).ToList();

                        foreach (var (otherOrderItem, otherOrderItemBackOrderedDiff) in otherOrderItems2.Zip(otherOrderItems3))
                        {
                            // For example, a line allocated 10 with 4 processed has a remainder of
                            // 6, and another line allocated 3 with 3 processed has a remainder of
                            // 0. The move is 6, so the other line becomes 9 and this line becomes
                            // 4. A later line with a remainder of 0 then gets a difference of 0
                            // and is skipped.
                            var backOrderedDiff = (invalidOrderItem.AllocatedQty - invalidOrderItem.ProcessedQuantityInBaseUOM) - (otherOrderItem.AllocatedQty - otherOrderItem.ProcessedQuantityInBaseUOM);

                            if (backOrderedDiff <= 0)
                            {
                                continue;
                            }

                            // Quantity is only moved between lines, so the total allocated across
                            // the item's lines stays the same.
                            otherOrderItem.AllocatedQty += backOrderedDiff;
                            invalidOrderItem.AllocatedQty -= backOrderedDiff;
                        }
                    }
                }
            }

            if (result)
            {
                // Percent is the share of lines that were found, are reserved and are fully
                // processed. For example, 1 complete line out of 4 gives 25. Empty Items gives 0.
                var percent = Items.Count() > 0 ? (decimal)Items.Where(x => !x.Model.NotFound && !x.IsNotReservedItem && x.Qty == x.ProcessedQuantityInBaseUOM).Count() * 100 / Items.Count() : 0;
                // Date is set to now only while the order is in progress and no line is complete.
                // Otherwise the existing date is kept.
                Date = Status == PickOrderStatus.InProgress && percent == 0 ? DateTime.Now : Date;
            }

            // The save succeeds only if both the server save, when one ran, and validation
            // succeeded.
            return result && continueSave;
        }

        /// <summary>
        /// Saves all order information/header for current order.
        /// </summary>
        /// <returns>True if save was successful, false otherwise.</returns>
        private async Task<bool> QuickSave(BaseChildControl window)
        {
            var updatedValuesCount = 0;
            var totalCount = Items.Count();
            // The result is created before the try block, so the catch can mark a failure even if
            // the service call never returns.
            SaveAndProcessResult = new ProcessPickOrderResult { PickOrderId = Model?.Id };

            try
            {
                window.ShowPleaseWait();

                var pickOrderUpdateItems = new List<PickOrderUpdateItemDto>();

                // Only changed lines are sent. GetUpdatedValues reports progress text through the
                // please-wait overlay.
                var updatedItems = GetItemChanges();

                updatedValuesCount = ItemValueHelper.GetUpdatedValues(updatedItems, total => window.ShowPleaseWait($"{updatedValuesCount.ToString()} / {total}"));

                foreach (var item in updatedItems)
                {
                    // One service call per line fetches the liquor flag for its pick UOM, and a
                    // null answer counts as false. Line values are strings, and any value that
                    // fails long.Parse or decimal.Parse throws into the catch, so the whole save
                    // fails.
                    var isLiquor = (await _service.GetPickUomIsLiquor(long.Parse(item.PickUomId))).GetValueOrDefault();

                    pickOrderUpdateItems.Add(new PickOrderUpdateItemDto
                    {
                        BaseQty = decimal.Parse(item.BaseQuantity),
                        InventoryLocationId = long.Parse(item.InventoryLocationId),
                        ItemId = long.Parse(item.ItemId),
                        ScannedUpcCode = item.ScannedBarCode,
                        Uoms = new List<PickOrderUomDto>
                        {
                            new PickOrderUomDto
                            {
                                Id = long.Parse(item.PickUomId),
                                Quantity = decimal.Parse(item.PickUomQuantity),
                                IsLiquor = isLiquor,
                                OnStockAdjustment = item.OnStockAdjustment,
                                LockDamages = item.LockDamages,
                                LockExpire = item.LockExpire,
                                Damages = item.Damages,
                                CatchWeight = item.CatchWeight,
                                CatchWeightBaseUom = item.BaseQuantity,
                                Expire = item.Expire,
                                ExpireDate = !string.IsNullOrEmpty(item.ExpireDate) ? DateTime.Parse(item.ExpireDate, CultureInfo.CurrentCulture.DateTimeFormat) : null,
                                DamagedQuantity = decimal.Parse(item.DamagedQuantity),
                                Picked = item.Picked
                            }
                        }
                    });
                }

                // The state is looked up by a key that includes the order id. When none is found,
                // the mode falls back to Scan.
                var caseConfirmationState = window.CaseConfirmation.Resolve<ICaseConfirmationState>(($"{typeof(PickOrderModel).FullName}_{nameof(AllowCaseConfirmation)}_{Model.Id.GetValueOrDefault()}", $"Control_{typeof(PickOrderModel).FullName}_{nameof(AllowCaseConfirmation)}"));
                var currentMode = caseConfirmationState?.Mode ?? AllowCaseConfirmation.Scan;
                var parameters = new SaveAndProcessPickOrderParameters
                {
                    SkipAllocatedQuantityValidationOnPickOrder = Model?.Company?.SkipAllocatedQuantityValidationOnPickOrder ?? false,
                    AllowBackOrdering = Model?.Company?.AllowBackOrdering ?? false,
                    PrintWeightInformation = Model?.Company?.PrintWeightInformation ?? false,
                    OrderValidationRules = Model?.OrderValidationRules ?? new OrderValidationRulesViewModel(),
                    CaseConfirmationMode = currentMode,
                    PickOrderUpdateItems = pickOrderUpdateItems
                };
                
                SaveAndProcessResult = await _service.SaveAndProcess(Model, parameters);

                // The case-confirmation state is reset only after the server call returns, not
                // when it throws.
                caseConfirmationState?.Reset();

                // Unsaved items make the save fail without any reload. The finally block still
                // hides the overlay.
                if (SaveAndProcessResult.HasUnsavedItems)
                {
                    return false;
                }

                // Other views are told to reload, and this view refreshes its own data only when
                // ReloadData is set.
                NavigationManager.ReloadData(this);

                window.ShowPleaseWait();

                if (ReloadData)
                {
                    await RefreshDataInternal();
                }

                return true;
            }
            catch (Exception)
            {
                // Any exception turns into a false return. A result that exists is marked as an
                // error with a single "Failure" message keyed 0.
                if (SaveAndProcessResult != null)
                {
                    SaveAndProcessResult.HasError = true;
                    SaveAndProcessResult.ValidationMessages = new Dictionary<long, string> { { 0, "Failure" } };
                }

                return false;
            }
            finally
            {
                // Runs on every path, including early returns, so the overlay never stays open.
                window.HidePleaseWait();
            }
        }

        protected ProcessPickOrderResult SaveAndProcessResult { get; set; }

        /// <summary>
        /// Passed to Validation by Save together with SkipValidateNotReservedItems.
        /// </summary>
        protected bool SkipValidateDecreaseItems { get; set; }

        protected bool SkipValidateNotReservedItems { get; set; }

        protected NameDto SplitShippingZone { get; set; }

        /// <summary>
        /// Ignores its argument and loads active pickers and checkers at the same time, then
        /// replaces both collections. As an async void handler, a failure in either load is not
        /// returned to the caller.
        /// </summary>
        private async void OnUserAbsenceChanged(bool arg)
        {
            var usersTask = _userService.LoadActiveByCompanyRoles(new UserCompanyRole[] { UserCompanyRole.Picker });
            var checkersTask = _userService.LoadActiveByCompanyRoles(new UserCompanyRole[] { UserCompanyRole.Checker });

            await Task.WhenAll(usersTask, checkersTask);

            Users = new ObservableRangeCollection<UserListItemDto>(usersTask.Result);
            Checkers = new ObservableRangeCollection<UserListItemDto>(checkersTask.Result);
        }

        /// <summary>
        /// Each column is a fresh container instance, mapped with a header, a flag and, for some, a
        /// visibility predicate and a display-name function. These are passed as lambdas, so they
        /// read settings, Status and the current user whenever the selector invokes them. The list
        /// is then handed to ColumnSelector.Init under the "Pick Order Edit" key.
        /// </summary>
        protected async Task<bool> InitColumnPicker()
        {
            var columns = new List<ColumnSelectorItemViewModel>();

            var column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Line #", true, () => PickOrderFormBuilderSettings?.LineNumber?.DisplayOnUi ?? false);
            columns.Add(column);

            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Area", true, () => ShowAreaColumn(), () => AreaDictionaryName);
            columns.Add(column);

            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Customer", true);
            columns.Add(column);

            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("SHO #", true);
            columns.Add(column);

            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Route #", true, () => PickOrderFormBuilderSettings?.RouteNumber?.DisplayOnUi == true && !ShowRouteInfo, () => PickOrderFormBuilderSettings?.RouteNumber?.DisplayName);
            columns.Add(column);

            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            // Visible only when the current user holds the item quick view report role.
            column.Map("Item Quick View", true, () => _securityManager.CurrentUser.Roles.Contains(UserRoles.ReportItemQuickView));
            columns.Add(column);

            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("UPC", true, () => PickOrderFormBuilderSettings?.ItemUpc?.DisplayOnUi == true, () => PickOrderFormBuilderSettings?.ItemUpc?.DisplayName);
            columns.Add(column);

            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("MP #", true);
            columns.Add(column);

            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Description", true, () => PickOrderFormBuilderSettings?.Description?.DisplayOnUi == true, () => PickOrderFormBuilderSettings?.Description?.DisplayName);
            columns.Add(column);

            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Order Qty", true);
            columns.Add(column);

            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Scanned Qty", true);
            columns.Add(column);

            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            // Tied to Status being NotTouched through the same predicate that the Pick Status
            // column uses.
            column.Map("Allocated Qty", true, () => Status == PickOrderStatus.NotTouched);
            columns.Add(column);

            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Available In Stock", true);
            columns.Add(column);

            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Finished Picking", true);
            columns.Add(column);

            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Not Found", true);
            columns.Add(column);

            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Suggested Qty", true);
            columns.Add(column);

            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("UOM", true);
            columns.Add(column);

            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            // Depends on _hasSerializedItem, which is read when the selector evaluates the
            // predicate.
            column.Map("Serial #", true, () => _hasSerializedItem);
            columns.Add(column);

            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Pallet Allocation", true);
            columns.Add(column);

            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Units Per Case", true, () => ShowUnitPerCaseColumn(), () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.Item.UnitsPerCase.DisplayName);
            columns.Add(column);

            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Num. of Cases", true, () => ShowNumOfCasesColumn(), () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.Item.NumOfCases.DisplayName);
            columns.Add(column);

            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Case Per Pallet", true, () => ShowCasePerPalletColumn(), () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.Item.CasePerPallet.DisplayName);
            columns.Add(column);

            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Num. of Pallets", true, () => ShowNumOfPalletsColumn(), () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.Item.NumOfPallets.DisplayName);
            columns.Add(column);

            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Pallets", true, () => PickOrderFormBuilderSettings?.Pallets?.DisplayOnUi == true, () => PickOrderFormBuilderSettings?.Pallets?.DisplayName);
            columns.Add(column);

            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Picker", true);
            columns.Add(column);

            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Pick Status", true, () => Status == PickOrderStatus.NotTouched);
            columns.Add(column);

            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Location", true, () => PickOrderFormBuilderSettings?.Location?.DisplayOnUi == true, () => PickOrderFormBuilderSettings?.Location?.DisplayName);
            columns.Add(column);

            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Lot #", true, () => PickOrderFormBuilderSettings?.LotNumber?.DisplayOnUi == true, () => PickOrderFormBuilderSettings?.LotNumber?.DisplayName);
            columns.Add(column);

            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Expiration Date", true, () => PickOrderFormBuilderSettings?.ExpirationDate?.DisplayOnUi == true, () => PickOrderFormBuilderSettings?.ExpirationDate?.DisplayName);
            columns.Add(column);

            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("SHO status", true, () => PickOrderFormBuilderSettings?.ShoStatus?.DisplayOnUi == true, () => PickOrderFormBuilderSettings?.ShoStatus?.DisplayName);
            columns.Add(column);

            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("PO #", true, () => PickOrderFormBuilderSettings?.PurchaseOrderNumber?.DisplayOnUi == true, () => PickOrderFormBuilderSettings?.PurchaseOrderNumber?.DisplayName);
            columns.Add(column);

            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Vendor Name", true, () => PickOrderFormBuilderSettings?.VendorName?.DisplayOnUi == true, () => PickOrderFormBuilderSettings?.VendorName?.DisplayName);
            columns.Add(column);

            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Default Pick Location", true, () => ShowDefaultPickLocationColumn());
            columns.Add(column);

            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Brand", true, () => ShowBrandsColumn(), () => PickOrderFormBuilderSettings.Brand.DisplayName);
            columns.Add(column);

            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Category", true);
            columns.Add(column);

            return await ColumnSelector.Init(columns, "Pick Order Edit", true);
        }

        protected override async Task RefreshDataInternal(bool externalRefresh = false)
        {
            // Does nothing when no order Id is set. The externalRefresh argument is not used here.
            if (!Id.HasValue)
            {
                return;
            }

            await RefreshInternal();
        }
    }
}
