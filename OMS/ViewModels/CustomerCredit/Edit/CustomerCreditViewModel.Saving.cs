/*
 * Backs the customer credit editor's column picker, save commands, customer lookups and order
 * discount. A save from the window goes through SaveInternal into Save(saveDraft,
 * saveDraftIdOnly). A credit in Draft status is stored through SaveDraftInternal and SaveDraft.
 * Any other credit first gets an id from a draft save if it has none. Its unpaid invoice amount is
 * then spread over the lines by GetAppliedToInvoiceInfo, GetItems turns the lines into models, and
 * the service's Save stores everything. Model.Id, OrderItems, Changed and the Wait busy flag are
 * shared by all these paths. After a save, the user may be asked to apply the available credit;
 * the apply panel's Saved handler then sends the chosen invoice amounts through the service's
 * Save.
 */
using System;
using System.Windows;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Core.Base.Security;
using OMS.Domain.Base.Interfaces;
using OMS.Domain.Models.CustomerCredit;
using OMS.Domain.Models.Discount;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.CustomerCredit.Save;
using OMS.Models.Shared.Filter.Dictionary;
using OMS.Models.Shared.Taxes;
using OMS.Navigation;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Dictionaries;
using OMS.Shared.Common.Discount;
using OMS.Shared.Common.Discount.Interfaces;
using OMS.Shared.Common.Discount.Interfaces.Models;
using OMS.Shared.Common.Discount.Interfaces.Models.Order;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Credits;
using OMS.Shared.Common.Enums.Customer;
using OMS.Shared.Common.Models;
using OMS.Utils;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Base.Order.OrderItem;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Managers.CustomOrderData;
using OMS.ViewModels.Customer.DetailedPanels;
using OMS.ViewModels.Item.DetailedPanels;
using OMS.ViewModels.TransactionPanel;
using OMS.Utils.Helpers.Messenger;

namespace OMS.ViewModels.CustomerCredit.Edit
{
    public partial class CustomerCreditViewModel : BaseOrderWithCustomDataViewModel<CustomerCreditModel, CustomerCreditItemModel, CustomerCreditItemViewModel>,
        IDiscountableOrderModel, IDiscountableOrder, IDiscountable, ISyncEntityViewModel, IIdModel, IHandleEscOrder, IAskAndQuickSaveViewModel<CustomerCreditModel>
    {
        #region Init

        /// <summary>
        /// Each entry pairs a column title with a visibility function and, for most entries, a
        /// display-name function. The lambdas read the form-builder settings each time the selector
        /// calls them, so they follow later setting changes. A missing setting makes a column
        /// hidden (false) or gives it a null display name.
        /// </summary>
        protected override async Task<bool> InitColumnPicker()
        {
            var list = new List<ColumnSelectorItemViewModel>
            {
                DependencyContainer.Resolve<ColumnSelectorItemViewModel>()
                                   .Map("Line #", true, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.CustomerCredit?.LineNumber?.DisplayOnUi ?? false),
                DependencyContainer.Resolve<ColumnSelectorItemViewModel>()
                                   .Map("Area", true, ShowAreaColumn, () => AreaDictionaryName),
                DependencyContainer.Resolve<ColumnSelectorItemViewModel>()
                                    .Map("Item Quick View", true, () => _securityManager.CurrentUser.Roles.Contains(UserRoles.DPUserCanLookupItemDetails)),
                DependencyContainer.Resolve<ColumnSelectorItemViewModel>()
                                    .Map("Description", true, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.CustomerCredit?.Description?.DisplayOnUi ?? false, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.CustomerCredit?.Description?.DisplayName),
                DependencyContainer.Resolve<ColumnSelectorItemViewModel>()
                                   .Map("Brand", true, ShowBrandColumn, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.CustomerCredit?.Brand?.DisplayName),
                DependencyContainer.Resolve<ColumnSelectorItemViewModel>()
                                   .Map("Category", true, ShowCategoryColumn, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.CustomerCredit?.Category?.DisplayName),
                DependencyContainer.Resolve<ColumnSelectorItemViewModel>()
                                    .Map("Original Qty", true, ShowOriginalQtyColumn, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.CustomerCredit?.OriginalQty?.DisplayName),
                DependencyContainer.Resolve<ColumnSelectorItemViewModel>()
                                    .Map("Previously Returned", true, ShowPreviouslyReturnedColumn, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.CustomerCredit?.PreviouslyReturned?.DisplayName),
                DependencyContainer.Resolve<ColumnSelectorItemViewModel>()
                                   .Map("UOM", true, ShowUomColumn, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.CustomerCredit?.UOM?.DisplayName),
                DependencyContainer.Resolve<ColumnSelectorItemViewModel>()
                                   .Map("Damage", true, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.CustomerCredit?.Damaged?.DisplayOnUi ?? false, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.CustomerCredit?.Damaged?.DisplayName),
                DependencyContainer.Resolve<ColumnSelectorItemViewModel>()
                                   .Map("Unit Per Case", true, ShowUnitPerCaseColumn, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.Item?.UnitsPerCase?.DisplayName),
                DependencyContainer.Resolve<ColumnSelectorItemViewModel>()
                                   .Map("Num. of Cases", true, ShowNumOfCasesColumn, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.Item?.NumOfCases?.DisplayName),
                DependencyContainer.Resolve<ColumnSelectorItemViewModel>()
                                   .Map("Case Per Pallet", true, ShowCasePerPalletColumn, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.Item?.CasePerPallet?.DisplayName),
                DependencyContainer.Resolve<ColumnSelectorItemViewModel>()
                                   .Map("Num. of Pallets", true, ShowNumOfPalletsColumn, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.Item?.NumOfPallets?.DisplayName),
                DependencyContainer.Resolve<ColumnSelectorItemViewModel>()
                                   .Map("Lot/Pallet #", true, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.CustomerCredit?.LotNumber?.DisplayOnUi ?? false, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.CustomerCredit?.LotNumber?.DisplayName),
                DependencyContainer.Resolve<ColumnSelectorItemViewModel>()
                                    .Map("Item Cost", true, ShowItemCostColumn, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.CustomerCredit?.ItemCost?.DisplayName),
                DependencyContainer.Resolve<ColumnSelectorItemViewModel>()
                                    .Map("Total Cost", true, ShowTotalCostColumn, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.CustomerCredit?.TotalCost?.DisplayName),
                DependencyContainer.Resolve<ColumnSelectorItemViewModel>()
                                    .Map("Item Location", true, ShowItemLocationColumn, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.CustomerCredit?.Location?.DisplayName),
                DependencyContainer.Resolve<ColumnSelectorItemViewModel>()
                                    .Map("Tax", true, ShowTaxColumn, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.CustomerCredit?.Tax?.DisplayName),
                DependencyContainer.Resolve<ColumnSelectorItemViewModel>()
                                    .Map("Cost", true, () => true, () => "Cost")
            };

            // The list order is the column order handed to the selector, and the string names this
            // column set.
            return await ColumnSelector.Init(list, "CustomerCreditEditColumns", true);
        }

        /// <summary>
        /// Builds a placeholder line that save, validation and item export skip through
        /// IsEmptyItem. Initialize is started but not awaited, so the line is returned before its
        /// initialization finishes. With needAdd false, the caller decides where the line goes.
        /// </summary>
        protected override CustomerCreditItemViewModel AddNewEmptyOrderItemInternal(bool needAdd)
        {
            var model = DependencyContainer.Resolve<CustomerCreditItemViewModel>();
            model.ParentViewModel = this;
            model.IsEmptyItem = true;
            _ = model.Initialize();

            if (needAdd)
                OrderItems.Add(model);
            return model;
        }


        protected override bool CanSave(BaseChildControl window)
        {
            // A null collection blocks saving. This also keeps the Where below from running on
            // null.
            if (OrderItems is null) return false;

            // Empty placeholder lines are not validated. All returns true on an empty sequence, so
            // a credit with only placeholders passes here; CanSaveAndApprove and CanQuickSave add
            // the check for a real line.
            var canSaveChildItems = OrderItems.Where(x => !x.IsEmptyItem).ToArray().All(c => c.IsValid());

            // The transaction panel must exist and report a valid order total; a missing panel
            // blocks saving.
            return base.CanSave(window) && canSaveChildItems && TransactionPanel != null && TransactionPanel.OrderTotalValid;
        }

        private bool CanSaveAndApprove(BaseChildControl window)
        {
            var status = CanSave(window);
            // Approval needs at least one real line, for example one item row beside the trailing
            // placeholder.
            if (status && OrderItems != null)
                return OrderItems.Any(x => !x.IsEmptyItem);
            return false;
        }

        private bool CanQuickSave(BaseChildControl window)
        {
            if (!CanSave(window)) return false;

            // A Pending credit may be quick-saved with no real lines at all. Any other status
            // needs at least one non-empty line, as in CanSaveAndApprove.
            if (Status != CustomerCreditStatus.Pending)
            {
                if (OrderItems is not null)
                    return OrderItems.Any(x => !x.IsEmptyItem);
                return false;
            }

            return true;
        }

        #endregion

        #region Methods

        private void OnUserTasksPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Re-raises the two task counters as this view model's own property changes so
            // bindings on them refresh. Other property names are ignored.
            if (e.PropertyName == nameof(OpenUserTasksCount))
                RaisePropertyChanged(() => OpenUserTasksCount);
            else if (e.PropertyName == nameof(CompletedUserTasksCount))
                RaisePropertyChanged(() => CompletedUserTasksCount);
        }

        /// <summary>
        /// Null when no line is selected or the selected line has no item.
        /// </summary>
        protected override long? GetSelectedItemId() => SelectedOrderItem?.SelectedItem?.Id;

        #endregion

        #region Commands

        private async Task<CustomerCreditSaveResultModel> SaveInternal()
        {
            // The first delegate passes the panel flag through to a full draft save. The second
            // does an id-only draft save, which leaves Changed as it was because the full save
            // follows.
            return await Save(dontShowVendorCreditPanel => SaveDraftInternal(dontShowVendorCreditPanel: dontShowVendorCreditPanel), () => SaveDraftInternal(true));
        }

        protected override async Task<bool> Save(BaseChildControl window)
        {
            // The window is hidden while the save runs and is shown again once it is done.
            window.Visibility = System.Windows.Visibility.Hidden;
            try
            {
                // Null means nothing was stored, so the approve message and the apply question are
                // both skipped.
                var results = await SaveInternal();
                if (results == null)
                {
                    return false;
                }

                // The credit list reloads on this message.
                Messenger.Send(EventMessageTypes.ApproveCredit, Model);

                // The offer to apply available credit uses the view model's current Total.
                if (results.VendorCreditNeedToApply)
                    await ApplyAvailableCreditQuestion(CustomerId, results.CustomerCreditId, Total, results.AvailableAmount);
                // The finally below runs on this path as well as on failure, so the window is
                // never left hidden.
                return true;
            }
            finally
            {
                window.Visibility = System.Windows.Visibility.Visible;
            }
        }

        /// <summary>
        /// Saves an open credit in one call: its lines, the invoice amounts it is applied to, the
        /// return reason and the vendor credit chosen in the vendor-credit panel. A credit that is
        /// still a draft is saved as a draft (saveDraft), and a new credit is first stored as a
        /// draft for its id (saveDraftIdOnly), which the applied invoice amounts are read by.
        /// Null when nothing was saved.
        /// </summary>
        private async Task<CustomerCreditSaveResultModel> Save(Func<bool, Task<bool>> saveDraft, Func<Task<bool>> saveDraftIdOnly)
        {
            // A draft skips the invoice application. Its result carries only the new id and is
            // null if the draft save failed or produced no id.
            if (Status == CustomerCreditStatus.Draft)
            {
                return await saveDraft(false) && Model.Id.HasValue
                    ? new CustomerCreditSaveResultModel { CustomerCreditId = Model.Id.Value }
                    : null;
            }

            // An existing id skips the draft step. Otherwise the id-only draft must succeed and
            // must leave an id behind, because the unpaid-amount lookup below needs Model.Id.
            if (!Model.Id.HasValue && (!await saveDraftIdOnly() || !Model.Id.HasValue))
            {
                return null;
            }

            // Every Wait(true) here is paired with the Wait(false) in finally, even when a service
            // call throws.
            Wait(true);
            try
            {
                // The credit's unpaid invoice amount caps how much of the lines
                // GetAppliedToInvoiceInfo spreads across invoices.
                var unpaidAmount = await _customerCreditService.LoadUnpaidInvoiceAmountByCreditId(Model.Id.Value);
                var invoiceAmounts = await GetAppliedToInvoiceInfo(unpaidAmount);
                var items = GetItems(OrderItems.Where(x => !x.IsEmptyItem).ToList());

                // Vendor credit data is sent only when the vendor-credit panel produced a result.
                // Otherwise both arguments are null.
                var result = await _customerCreditService.Save(Model, items, invoiceAmounts, ReturnReason,
                    CreateVendorCreditResult?.CommonVendor, CreateVendorCreditResult?.Items, false);
                // On a null result, Model.Id and Changed stay untouched, so the editor still
                // counts as unsaved.
                if (result != null)
                {
                    Model.Id = result.CustomerCreditId;
                    Changed = false;
                }

                return result;
            }
            finally
            {
                Wait(false);
            }
        }

        /// <summary>
        /// Saves the credit as a draft: the lines are read through getItems (null for none), the
        /// server's answer goes to onResponse. With idOnly only the id of the stored draft is
        /// taken over; otherwise the editor is marked saved. Returns whether it was stored.
        /// </summary>
        private async Task<bool> SaveDraft(Func<IList<CustomerCreditItemViewModel>, IList<CustomerCreditItemModel>> getItems,
            Func<CustomerCreditSaveResultModel, Task> onResponse, bool idOnly, string commandName)
        {
            // When the manager refuses, for example while the same command is still running,
            // nothing is saved. SetCommandFinished is then not called, because the finally is only
            // reached by a run that passed this check.
            if (!_commandExecutionManager.CheckCommandCanExecute(commandName))
            {
                return false;
            }

            Wait(true);
            try
            {
                // getItems may return null for no lines; the next call then sends an empty list
                // instead.
                var items = getItems(OrderItems.Where(x => !x.IsEmptyItem).ToList());
                var id = await _customerCreditService.SaveDraft(Model, items ?? new List<CustomerCreditItemModel>(),
                    CreateVendorCreditResult?.CommonVendor, CreateVendorCreditResult?.Items);
                // The id is taken over even for id-only saves, which is what lets Save(saveDraft,
                // saveDraftIdOnly) continue with Model.Id.
                Model.Id = id;
                // Files attached before the first save are uploaded now that the credit has an id.
                AttachFilesList.SourceId = id;
                // The upload is awaited before Changed is reset, so a failed upload leaves the
                // editor unsaved.
                await UploadAttachedQueue(id);
                if (!idOnly)
                {
                    Changed = false;
                }

                // The response built here holds only the id, so onResponse sees no vendor-credit
                // values from the server.
                await onResponse(new CustomerCreditSaveResultModel { CustomerCreditId = id });
                return true;
            }
            finally
            {
                // The command is released before the busy indicator clears, so it can be started
                // again once the editor is free.
                _commandExecutionManager.SetCommandFinished(commandName);
                Wait(false);
            }
        }

        /// <summary>
        /// Asks whether the available amount of the saved credit goes onto the customer's open
        /// invoices; yes opens the apply panel with those invoices.
        /// </summary>
        private async Task ApplyAvailableCreditQuestion(long? customerId, long creditId, decimal? total, decimal availableAmount)
        {
            // No customer, or zero or negative available credit, means no question is asked.
            if (customerId == null || availableAmount <= 0)
            {
                return;
            }

            // N2 formats to two decimals. For example, 25 of 100 shows as "25.00 of 100.00", and a
            // null total shows as 0.00.
            if (_messageDialog.Show($"The credit has {availableAmount:N2} of {total.GetValueOrDefault():N2} available. Apply it to the customer's open invoices?",
                    MessageType.Question, MessageBoxButton.YesNo) != MessageBoxResult.Yes)
            {
                return;
            }

            // Only stored lines have ids, so unsaved lines are not sent for the invoice lookup.
            var creditItemIds = OrderItems.Where(x => !x.IsEmptyItem && x.Id.HasValue).Select(x => x.Id.Value).ToList();
            var info = await _customerCreditService.LoadCustomerInvoiceInfo(customerId.Value, creditItemIds);
            CreditApplyViewModel.Show(info);
        }

        /// <summary>
        /// The apply panel's Save: the chosen invoice amounts go out through the credit's own save.
        /// </summary>
        private async void CreditApplyViewModelOnSaved(object sender, EventArgs e)
        {
            // Reads the invoice-id to amount map that was placed in the shared ViewParams under
            // "OutputParameter".
            var invoiceAmounts = ViewParams.Get<Dictionary<long, decimal>>("OutputParameter");
            // A missing or empty map, or a credit without an id, means nothing is sent.
            if (invoiceAmounts == null || !invoiceAmounts.Any() || !Model.Id.HasValue)
            {
                return;
            }

            // Vendor credit arguments are null here, so this save sends no vendor credit data. The
            // result is not used, and Changed and Model.Id stay as they were.
            await _customerCreditService.Save(Model, GetItems(OrderItems.Where(x => !x.IsEmptyItem).ToList()), invoiceAmounts, ReturnReason, null, null, false);
        }

        protected bool CanDeleteOrderItem()
        {
            // Group footer rows are summary rows, so delete is refused for them as well as when no
            // row is selected.
            if (SelectedOrderItem is null || SelectedOrderItem is CustomerCreditGroupFooterItemViewModel) return false;
            return true;
        }

        protected override void AddNewEmptyOrderItemInternal(IList<CustomerCreditItemViewModel> list)
        {
            // Batch version of the add: the given lines go onto the end of OrderItems in order.
            OrderItems.AddRange(list);
        }

        /// <summary>
        /// Flattens the visible lines into models for the service. Group sub-items are skipped at
        /// the top level because they are sent as ChildItems of their group. Custom order data is
        /// copied onto every model before it is added.
        /// </summary>
        private IList<CustomerCreditItemModel> GetItems(IList<CustomerCreditItemViewModel> notEmptyItems)
        {
            var items = new List<CustomerCreditItemModel>();

            foreach (var order in notEmptyItems)
                if (order is not CustomerCreditGroupSubItemViewModel)
                    if (order is CustomerCreditGroupItemViewModel group)
                    {
                        var model = group.Model;
                        CustomOrderDataManager.MapCustomOrderDataToModel(model, group);
                        // The group's quantity comes from its view model, so an edit on the group
                        // row reaches the saved model.
                        model.Qty = group.Qty;
                        List<CustomerCreditItemModel> childItems = new List<CustomerCreditItemModel>();
                        foreach (var child in group.GroupItems)
                        {
                            var childModel = child.Model;
                            CustomOrderDataManager.MapCustomOrderDataToModel(childModel, child);
                            childItems.Add(childModel);
                        }

                        model.ChildItems = childItems;
                        items.Add(model);
                    }
                    else
                    {
                        CustomOrderDataManager.MapCustomOrderDataToModel(order.Model, order);
                        items.Add(order.Model);
                    }
            return items;
        }

        /// <summary>
        /// idOnly is used by the new-credit path in Save(saveDraft, saveDraftIdOnly).
        /// dontShowVendorCreditPanel suppresses the apply question after the draft is stored.
        /// </summary>
        private async Task<bool> SaveDraftInternal(bool idOnly = false, bool dontShowVendorCreditPanel = false)
        {
            return await SaveDraft(
                items =>
                {
                    // With no real lines, getItems returns null and SaveDraft sends an empty list.
                    if (items.Any())
                    {
                        return GetItems(items);
                    }
                    return null;
                },
                response =>
                {
                    // The question is asked only when the panel is allowed and the response says
                    // vendor credit must be applied.
                    if (!dontShowVendorCreditPanel && response.VendorCreditNeedToApply)
                        return ApplyAvailableCreditQuestion(CustomerId, response.CustomerCreditId, Total, response.AvailableAmount);
                    return Task.CompletedTask;
                },
                idOnly,
                nameof(SaveDraftInternal));
        }

        private async Task<bool> SearchCustomersByName(SearchFilterModel filter)
        {
            // Paged search. The Skip of the filter decides below whether the page replaces the
            // list or is appended to it.
            var list = await _customerService.SearchCustomersByName(filter, false, null, null, ShowCustomerDisplayName);
            // Skip 0 starts a new search, so earlier results are dropped. Later pages are
            // appended.
            if (filter.Skip == 0)
                Customers = new ObservableRangeCollection<CustomerShortDto>(list);
            else
                Customers.AddRange(list);

            // False when this page is empty, which tells the caller there are no more results.
            return list.Any();
        }

        private async Task<bool> SearchTaxItemsByName(SearchFilterModel filter)
        {
            // Only purchase-tax items are searched, in every active state. Name, order, date range
            // and paging come from the filter.
            var result = await _taxItemService.Search(new TaxItemFilter
            {
                Name = filter.Search,
                OrderBy = filter.OrderBy,
                OrderDirection = filter.OrderDirection,
                UpdatedFrom = filter.UpdatedFrom,
                UpdatedTo = filter.UpdatedTo,

                ActiveState = ActiveState.All,
                TaxTypes = new List<Shared.Common.Enums.Dictionaries.TaxType> { Shared.Common.Enums.Dictionaries.TaxType.PurchaseTax },

                Skip = filter.Skip,
                Take = filter.Take
            }, false);

            if (filter.Skip == 0)
                TaxItems = new ObservableRangeCollection<TaxItemDto>(result);
            else
                TaxItems.AddRange(result);

            // Returns true whatever the page holds.
            return true;
        }

        #endregion

        #region Customer

        private void AddNewCustomer(string customerName)
        {
            // These ViewParams entries pass the typed name and the customer order type to the
            // quick-add window.
            ViewParams["AddNewSearch"] = customerName;
            ViewParams["InputParameter"] = true;
            ViewParams["OrderType"] = CompanyType.Customer;
            var res = _navigationExplorer.ShowQuickAddCustomerWindow();
            // Result is a nullable bool; null or false means the window closed without adding a
            // customer.
            if (res.Result.HasValue && res.Result.Value)
            {
                CustomerShortDto result = res.GetOutputResult<CustomerShortDto>();

                // A customer without an id is not added. A new one is inserted first in the list
                // and then selected.
                if (result?.Id != null)
                {
                    Customers.Insert(0, result);
                    SelectedCustomer = result;
                }
            }
        }

        private void ShowCustomerQuickView()
        {
            // Without a selected customer id, the quick view is not opened.
            if (SelectedCustomer == null || SelectedCustomer.Id == null)
                return;

            CustomerQuickViewDetailedPanel.Show(SelectedCustomer.Id.Value);
            // The customer and item quick views are exclusive: opening one hides the other.
            ItemQuickViewDetailedPanel.IsVisiblePanel = false;
        }

        private void OpenItemQuickView(long? itemId)
        {
            if (itemId == null)
                return;

            ItemQuickViewDetailedPanel.Show(itemId.Value);
            CustomerQuickViewDetailedPanel.IsVisiblePanel = false;
        }

        /// <summary>
        /// Guards OpenCustomerTransactions, which reads SelectedCustomer without a null check.
        /// </summary>
        private bool CanOpenCustomerTransactions() => SelectedCustomer?.Id != null;

        private void OpenCustomerTransactions()
        {
            // The customer list reads its initial name and phone filters from these ViewParams
            // keys.
            ViewParams["OpenCustomerListName"] = SelectedCustomer.Name;
            ViewParams["OpenCustomerLisPhone"] = SelectedCustomer.MainPhone;
            _navigationExplorer.ShowCustomerList();
        }

        private async Task SetCustomer(CustomerShortDto value)
        {
            // Selecting the same customer again does nothing. A null value clears the customer
            // only when one is set.
            if (CustomerId != value?.Id)
            {
                // SelectCustomer loads the customer's details, addresses, sales rep, tax and quick
                // view, so the previous customer's values do not stay.
                await SelectCustomer(value);
                ItemQuickViewDetailedPanel.IsVisiblePanel = false;
            }

            await Task.CompletedTask;
        }

        #endregion

        #region Take From Invoices

        /// <summary>
        /// Spreads unpaidAmount greedily over the stored lines. Take an unpaid amount of 150 and
        /// two lines worth 100 and 80, in item-cost order. The first line takes all 100, leaving
        /// 50. The second line is worth more than 50, so it gets a partial amount and the loop
        /// stops. An unpaid amount of zero or less, or no stored lines, gives an empty map.
        /// </summary>
        private async Task<Dictionary<long, decimal>> GetAppliedToInvoiceInfo(decimal unpaidAmount)
        {
            // The strategy converts a line's price into a line amount and back.
            var orderItemAmountPriceChangedStrategy = new OrderItemAmountPriceChangedStrategy();
            Dictionary<long, decimal> keyValues = new Dictionary<long, decimal>();
            // Sorting by price descending means the most expensive lines absorb the credit first,
            // so fewer lines end up partly applied.
            // The amounts are keyed by the stored line id, so lines not stored yet are left out.
            var sortedItems = OrderItems.Where(x => !x.IsEmptyItem && x.Id.HasValue).OrderByDescending(x => x.ItemCost);

            foreach (var item in sortedItems)
            {
                if (unpaidAmount <= 0)
                    break;
                // The full amount of the line at its current item cost.
                var amount = orderItemAmountPriceChangedStrategy.GetAmountByPrice(item, item.ItemCost);
                if (amount <= unpaidAmount)
                {
                    keyValues.Add(item.Id.Value, amount);
                    unpaidAmount -= amount;
                }
                else
                {
                    // Finds the price that would make this line worth exactly the remaining
                    // amount.
                    var priceByAmount = orderItemAmountPriceChangedStrategy.GetPriceByAmount(item, unpaidAmount);
                    // The amount is recomputed from that price, so the stored value is one the
                    // line's price can produce. Rounding may make it differ slightly from the
                    // remainder.
                    var applyAmount = orderItemAmountPriceChangedStrategy.GetAmountByPrice(item, priceByAmount);

                    keyValues.Add(item.Id.Value, applyAmount);
                    break;
                }
            }
            return keyValues;
        }
        #endregion

        #region DiscountPirceCalculator

        /// <summary>
        /// Opens the discount dialog with the current subtotal and discount. Deleting is offered
        /// only when a rate exists. Cancelling, or closing without a DiscountPriceResult, leaves
        /// the discount unchanged.
        /// </summary>
        private void ApplyDiscountToOrder()
        {
            ViewParams["DiscountPriceInitParam"] = new DiscountPriceInitParam
            {
                Amount = this.SubTotal,
                CanDelete = this.DiscountRate != null,
                
                DiscountAmount = this.DiscountAmount,
                DiscountRate = this.DiscountRate,
                DiscountTaxable = this.DiscountTaxable,
                BusinessObjectType = BusinessObjectType.CustomerCredit,
            };
            var res = _navigationExplorer.ShowDiscountPriceDialog(BusinessObjectType.CustomerCredit);
            if (res.Result.HasValue && res.Result.Value && res.HasOutputResult<DiscountPriceResult>())
            {
                var result = res.GetOutputResult<DiscountPriceResult>();


                // A delete request, or a rate of 0, clears amount and rate and sets taxable to
                // false; otherwise all three values are taken over. The total is then recalculated
                // either way.
                if (result.Delete || result.DiscountRate == 0)
                {
                    this.DiscountAmount = null;
                    this.DiscountRate = null;
                    this.DiscountTaxable = false;
                }
                else
                {
                    this.DiscountAmount = result.DiscountAmount;
                    this.DiscountRate = result.DiscountRate;
                    this.DiscountTaxable = result.DiscountTaxable;
                }

                UpdateTotal();
            }
        }

        private void RecalculateDiscount()
        {
            // Without a rate, nothing is recalculated, so a discount without a rate keeps its
            // amount.
            if (this.DiscountRate.HasValue)
            {
                _discountManager.RecalculateDiscountAmount(this);
            }
        }
        #endregion
    }
}
