/*
 * Keeps the bill editor's line-level state in step: item and expense counts, subtotal and total,
 * search filters, the Items Tab error flag, padding rows for new entries, CBM recalculation and
 * save gating. UpdateTotal adds up the non-empty lines and skips group rows, rounds the parts, and
 * then passes Total to the payment panel and the line totals to the delivery totals panel.
 * GroupValidationStateChanged folds line and expense errors into one Items Tab flag, and CanSave
 * joins dictionary, custom field, command, tab, line and expense checks. Save hands the work to
 * SaveInternal and broadcasts BillEdited only when the save succeeds.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.VisualStudio.Threading;
using OMS.Core.Base.Events;
using OMS.Domain.Base.Interfaces;
using OMS.Domain.Models.Bill;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Bill;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.DynamicDictionary;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.Vendor;
using OMS.Models.Shared.Warehouse;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Models;
using OMS.Utils;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.CustomDictionary;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Item.DetailedPanels;
using static OMS.ViewModels.Core.Locators.DependencyLocatorBase;

namespace OMS.ViewModels.Bill.Edit
{
    public partial class BillViewModel : BaseOrderWithCustomDataViewModel<BillModel, BillItemModel, BillItemViewModel>, ISyncEntityViewModel, IIdModel, IHandleEscOrder, IAskAndQuickSaveViewModel<BillModel>, IPaymentBasedViewModel
    {

        public bool UseBrands { get; set; }

        public bool UseCategories { get; set; }

        /// <summary>
        /// Set by UpdateCounts; the setter has no equality check, so each assignment raises a
        /// change notification even when the count is unchanged.
        /// </summary>
        public long ItemsCount
        {
            get => _itemsCount;
            set
            {
                _itemsCount = value;
                RaisePropertyChanged(nameof(ItemsCount), false, true);
            }
        }

        public long ExpensesCount
        {
            get => _expensesCount;
            set
            {
                _expensesCount = value;
                RaisePropertyChanged(nameof(ExpensesCount), false, true);
            }
        }

        public long? FreightCompanyVendorTypeId { get; set; }

        public ObservableCollection<ICustomDictionaryOrderSelectorViewModel> CustomDictionaries
        {
            get => _customDictionaries;
            set => SetProperty(ref _customDictionaries, value);
        }

        public ObservableCollection<ICustomFieldOrderSelectorViewModel> CustomFields
        {
            get => _customFields;
            set => SetProperty(ref _customFields, value);
        }

        /// <summary>
        /// Recomputed on every read from the current lines and gives false when OrderItems is null;
        /// nothing here raises a change notification for it.
        /// </summary>
        public bool HasUom
        {
            get => OrderItems?.Any(x => x.SelectedUnitOfMeasure != null) ?? false;
        }

        /// <summary>
        /// Same pattern as HasUom: true as soon as any line carries a purchase order quantity.
        /// </summary>
        public bool HasPosQty
        {
            get => OrderItems?.Any(x => x.PurchaseOrderItemQty.HasValue) ?? false;
        }

        public ItemVendorPriceHistoryDetailedViewModel PriceHistoryDetailedPanelViewModel { get; set; }

        public DynamicDictionaryInfoDto SCACNumberInfo
        {
            get => _scacNumberInfo;
            set => SetProperty(ref _scacNumberInfo, value);
        }

        public ObservableCollection<NameDescriptionDto> DynamicDictionaryAreas
        {
            get => _dynamicDictionaryAreas;
            set => SetProperty(ref _dynamicDictionaryAreas, value);
        }

        public ObservableCollection<NameDescriptionDto> DynamicDictionaryClasses
        {
            get => _dynamicDictionaryClasses;
            set => SetProperty(ref _dynamicDictionaryClasses, value);
        }

        public bool ShowArea { get; set; }

        public string AreaDictionaryName { get; set; }

        public bool ShowDynamicDictionaryClass { get; set; }

        public string ClassDictionaryName { get; set; }
        public long? ClassDictionaryId { get; set; }

        /// <summary>
        /// Tasks without an Id are ignored and leave the popup open; otherwise the popup closes
        /// before the task opens in the web portal.
        /// </summary>
        private void OpenTaskInWeb(INameModel task)
        {
            if (task?.Id == null)
            {
                return;
            }

            IsOpenTasksWebPopupOpen = false;
            _webPortalNavigationHelper.OpenUserTaskInWeb((long) task.Id);
        }

        /// <summary>
        /// Group footer rows are left out of the item count but group header rows are not, so 3
        /// real lines, 1 group header, 1 footer and 2 empty rows give ItemsCount 4.
        /// </summary>
        public void UpdateCounts()
        {
            ItemsCount = OrderItems.Count(x => !x.IsEmptyItem && !(x is BillGroupFooterItemViewModel));
            ExpensesCount = Expences.Count(x => !x.IsEmptyItem);
        }

        public void UpdateTotal()
        {
            // An expense with no amount adds 0 to the total; empty padding rows are skipped.
            var expenceTotal = Expences.Where(x => !x.IsEmptyItem).Sum(x => x.Amount.GetValueOrDefault());
            // Only plain lines with an amount feed the subtotal; group header and footer rows are
            // excluded, as are lines whose amount is null.
            var subTotal = OrderItems.Where(orderItem => orderItem.Amount.HasValue && !(orderItem is BillGroupFooterItemViewModel) && !(orderItem is BillGroupItemViewModel))
                .Sum(orderItem => orderItem.Amount.Value);

            ExpenceTotal = RoundHelper.RoundTotal(expenceTotal);
            SubTotal = RoundHelper.RoundTotal(subTotal);
            // Total rounds the sum of the already rounded subtotal and expense total, not the sum
            // of the raw values.
            Total = RoundHelper.RoundTotal(SubTotal + ExpenceTotal);

            RaisePropertyChanged(() => ShowPaymentTermsDiscountDateWarning);
            RaisePropertyChanged(() => CurrencyTotal);

            // PaymentPanel must be null or implement IEditViewModelWithPayment, because a direct
            // cast of any other object throws; when it is null the invoice amount is simply not
            // updated.
            if (((IEditViewModelWithPayment)PaymentPanel)?.PaymentViewModel != null)
            {
                ((IEditViewModelWithPayment)PaymentPanel).PaymentViewModel.InvoiceAmount = Total;
            }

            // Delivery totals use the same plain, non-empty lines as the subtotal.
            var toDelivery = OrderItems.Where(x => !x.IsEmptyItem && !(x is BillGroupFooterItemViewModel) && !(x is BillGroupItemViewModel)).ToList();
            if (TransactionPanel?.DeliveryTotals != null)
            {
                TransactionPanel.DeliveryTotals.TotalQty = toDelivery.Sum(x => x.Qty);
                // TotalSku counts distinct item ids, so two lines for the same item count once and
                // lines with no item count zero.
                TransactionPanel.DeliveryTotals.TotalSku = toDelivery.Where(x => x.SelectedItem?.Id != null).Select(x => x.SelectedItem.Id.Value).Distinct().ToList().Count;
                TransactionPanel.DeliveryTotals.TotalAmount = SubTotal;
                TransactionPanel.DeliveryTotals.TotalCases = toDelivery.Sum(x => x.CasePack);
                TransactionPanel.DeliveryTotals.TotalPallets = toDelivery.Sum(x => x.NumberOfPallets);
            }
        }

        /// <summary>
        /// Other event keys are ignored. For Items Tab, a true value is taken as is, but false
        /// clears the flag only if ValidationManager reports no group errors, no non-empty line has
        /// errors and no non-empty expense has errors, so expense errors also show on the Items
        /// Tab.
        /// </summary>
        public void GroupValidationStateChanged(object sender, GenericEventArgs<KeyValuePair<string, bool>> e)
        {
            if ("Info Tab" == e.EventData.Key)
            {
                InfoTabHasErrors = e.EventData.Value;
            }
            if ("Items Tab" == e.EventData.Key)
            {
                if (e.EventData.Value)
                {
                    ItemsTabHasErrors = e.EventData.Value;
                    return;
                }

                if (ValidationManager.HasGroupErrors("Items Tab"))
                {
                    ItemsTabHasErrors = true;
                    return;
                }

                if (OrderItems.Where(x => !x.IsEmptyItem).Any(x => x.HasErrors))
                {
                    ItemsTabHasErrors = true;
                    return;
                }

                var expenseTabHasErrors = Expences.Where(x => !x.IsEmptyItem).Any(x => x.HasErrors);
                ItemsTabHasErrors = expenseTabHasErrors;
            }
        }

        /// <summary>
        /// Initialize is not awaited, so the row is returned and may be added before it finishes
        /// initializing. With needAdd false the caller adds rows itself, which lets
        /// CheckAddNewEmptyExpense add a batch in one go.
        /// </summary>
        public BillExpenseViewModel AddNewEmptyExpense(bool needAdd = true)
        {
            var viewModel = DependencyContainer.Resolve<BillExpenseViewModel>();
            viewModel.ParentViewModel = this;
            viewModel.IsEmptyItem = true;

            viewModel.Initialize().Forget();

            if (needAdd)
            {
                Expences.Add(viewModel);
            }

            return viewModel;
        }

        /// <summary>
        /// Pads only when no empty expense row is left: 10 new rows go in with a single AddRange,
        /// and then the expenses view is refreshed so they show.
        /// </summary>
        public void CheckAddNewEmptyExpense()
        {
            var emptyItemsCount = Expences.Count(x => x.IsEmptyItem);

            if (emptyItemsCount == 0)
            {
                var newExpense = new List<BillExpenseViewModel>();
                for (int i = 0; i < 10; i++)
                {
                    newExpense.Add(AddNewEmptyExpense(false));
                }

                Expences.AddRange(newExpense);

                ExpensesView.Refresh();
            }
        }

        /// <summary>
        /// An empty query lets everything through. Empty rows and rows without an item always pass,
        /// so the entry rows stay visible. Otherwise the match is a case-insensitive substring test
        /// on the item name or any description text; for example the query "bolt" matches the name
        /// "Hex BOLT". When a query is set, objects that are not BillItemViewModel are hidden.
        /// </summary>
        public bool FilterItems(object obj)
        {
            if (string.IsNullOrEmpty(SearchQuery))
            {
                return true;
            }

            if (obj is BillItemViewModel current)
            {
                if (current.IsEmptyItem)
                {
                    return true;
                }

                if (current.SelectedItem == null)
                {
                    return true;
                }

                if (current.SelectedItem.Name.ToUpperInvariant().Contains(SearchQuery.ToUpperInvariant()))
                {
                    return true;
                }

                if (current.Descriptions?.Count > 0 && current.Descriptions.Any(x => !string.IsNullOrEmpty(x.Text) && x.Text.ToUpperInvariant().Contains(SearchQuery.ToUpperInvariant())))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Follows the same rules as FilterItems, but matches on the chart of account name.
        /// </summary>
        public bool FilterExpenses(object obj)
        {
            if (string.IsNullOrEmpty(SearchQuery))
            {
                return true;
            }

            if (obj is BillExpenseViewModel current)
            {
                if (current.IsEmptyItem)
                {
                    return true;
                }

                if (current.ChartOfAccount == null)
                {
                    return true;
                }

                if (current.ChartOfAccount.Name.ToUpperInvariant().Contains(SearchQuery.ToUpperInvariant()))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Builds an empty group sub-row bound to this bill; the row is only returned, not added to
        /// any collection here.
        /// </summary>
        public BillGroupSubItemViewModel InitOrderGroupSubItem()
        {
            var viewModel = DependencyContainer.Resolve<BillGroupSubItemViewModel>();
            viewModel.ParentViewModel = this;
            viewModel.IsEmptyItem = true;

            viewModel.Initialize();
            return viewModel;
        }

        /// <summary>
        /// OrderBy on IsEmptyItem is stable, so real lines keep their current relative order and
        /// empty rows move to the end (false sorts before true). The selection is cleared before
        /// the collection is replaced.
        /// </summary>
        public void ClearSorting()
        {
            OrderItemsView.SortDescriptions.Clear();
            SelectedOrderItem = null;
            var list = OrderItems.OrderBy(x => x.IsEmptyItem).ToList();
            OrderItems.ReplaceRange(list);
            OrderItemsView.Refresh();
            _isSorted = false;
            RaisePropertyChanged(nameof(IsSorted), false, true);
        }

        /// <summary>
        /// Does nothing when there is no delivery totals panel; the case and pallet visibility
        /// flags are set before the panel's Initialize runs.
        /// </summary>
        public async Task InitDeliveryTotals()
        {
            if (TransactionPanel?.DeliveryTotals == null)
            {
                return;
            }

            TransactionPanel.ShowDeliveryTotals = true;
            TransactionPanel.DeliveryTotals.IsExpanded = true;
            TransactionPanel.DeliveryTotals.ShowTotalCases = ShowNumOfCasesColumn();
            TransactionPanel.DeliveryTotals.ShowTotalPallets = ShowNumOfPalletsColumn();
            await TransactionPanel.DeliveryTotals.Initialize();
        }

        /// <summary>
        /// Works only on selected non-empty lines and loads additional info for all their item ids
        /// in one call; lines without an item id are skipped.
        /// </summary>
        private async Task RecalculateCBM()
        {
            Wait(true);
            try
            {

            var selectedItems = OrderItems.Where(x => !x.IsEmptyItem && x.Selected).ToList();
            var selectedIds = selectedItems.Where(x => x.Model.Item.Id.HasValue).Select(x => x.Model.Item.Id.Value).ToList();
            var additionalInfoModels = await _itemService.LoadSellingItemsAdditionalInfo(new LoadSellingItemsAdditionalInfoModel {Ids = selectedIds});

            foreach (var item in selectedItems.Where(x => x.Model.Item.Id.HasValue))
            {
                // First throws if an id has no matching additional info.
                var selectedId = item.Model.Item.Id.Value;
                item.Model.Item.AdditionalInfo = additionalInfoModels.First(x => x.Id == selectedId);

                // A carton CBM rule is picked only when none is selected yet and the item has
                // purchase rules. With a case pack quantity, the rule whose UnitsPerCase equals it
                // is used: for a quantity of 12 and rules for 6 and 12, the 12 rule is chosen, and
                // if none matches the result is null. Without a quantity, the default rule is
                // used. When the rule list is null but a quantity is set, no rule is picked.
                if (item.SelectedCartonCBMRule == null && item.Model.Item.AdditionalInfo.HasPurchaseCartonCBMRules)
                {
                    if (item.Model.Item.AdditionalInfo.PurchaseCartonCBMRules != null && item.QtyCasePack.HasValue)
                    {
                        item.SelectedCartonCBMRule = item.Model.Item.AdditionalInfo.PurchaseCartonCBMRules
                            .FirstOrDefault(x => x.UnitsPerCase == item.QtyCasePack);
                    }
                    else if (item.Model.Item.AdditionalInfo.DefaultPurchaseCartonCBMRule != null)
                    {
                        if (!item.QtyCasePack.HasValue)
                        {
                            item.SelectedCartonCBMRule = item.Model.Item.AdditionalInfo.DefaultPurchaseCartonCBMRule;
                        }
                    }
                }
                // CBM is recalculated for every processed line, whether or not a rule was just
                // assigned.
                item.RecalculateCbm();
            }

            }
            finally
            {
                // Wait(false) also runs if the load or a First call throws, so the busy state
                // is always switched off.
                Wait(false);
            }
        }

        /// <summary>
        /// Uses the same selected, non-empty test as RecalculateCBM, so the command is available
        /// exactly when that method has lines to process.
        /// </summary>
        private bool CanRecalculateCBM()
        {
            if (OrderItems != null)
            {
                return OrderItems.Any(x => x.Selected && !x.IsEmptyItem);
            }

            return false;
        }

        protected override void InitViewParamsInternal()
        {
            // Id, BillMergeModel and BillModelParam are checked in that order and only the first
            // one present is used. BillMergeModel is removed after it is read, so a later pass
            // over ViewParams does not apply it again.
            if (ViewParams.HasValue<long?>("Id"))
            {
                Id = ViewParams.Get<long?>("Id");
            }
            else if (ViewParams.HasValue<BillMergeModel>("BillMergeModel"))
            {
                BillMergeModel = ViewParams.Get<BillMergeModel>("BillMergeModel");
                ViewParams.Remove("BillMergeModel");
            }
            else if (ViewParams.HasValue<BillModel>("BillModelParam"))
            {
                BillModelParam = ViewParams.Get<BillModel>("BillModelParam");
            }

            // The vendor and the landed cost purchase order item ids are read on their own,
            // whichever bill source was used above.
            if (ViewParams.HasValue<VendorListDto>("InputParameter"))
            {
                InitVendor = ViewParams.Get<VendorListDto>("InputParameter");
            }
            if (ViewParams.HasValue<IList<long>>("LandedCostPurchaseOrderItemIds"))
            {
                LandedCostPurchaseOrderItemIds = ViewParams.Get<IList<long>>("LandedCostPurchaseOrderItemIds");
            }
        }

        /// <summary>
        /// The panels are awaited one after another, so each finishes initializing before the next
        /// starts.
        /// </summary>
        protected async Task InitSidePanel()
        {
            await BillActionsManagerPanel.Initialize();
            await LandedCostInfoDetailedPanelViewModel.Initialize();
            await BillLandedCostLinkedDetailedPanelViewModel.Initialize();
            await ItemQuickViewDetailedPanel.Initialize();
        }

        /// <summary>
        /// Mirrors AddNewEmptyExpense for order lines: Initialize is not awaited, and needAdd false
        /// leaves the adding to the caller.
        /// </summary>
        protected override BillItemViewModel AddNewEmptyOrderItemInternal(bool needAdd)
        {
            var viewModel = DependencyContainer.Resolve<BillItemViewModel>();
            viewModel.ParentViewModel = this;
            viewModel.IsEmptyItem = true;

            viewModel.Initialize().Forget();

            if (needAdd)
            {
                OrderItems.Add(viewModel);
            }

            return viewModel;
        }

        /// <summary>
        /// Adds a prepared batch of empty lines in a single AddRange.
        /// </summary>
        protected override void AddNewEmptyOrderItemInternal(IList<BillItemViewModel> list)
        {
            OrderItems.AddRange(list);
        }

        protected override async Task<bool> Save(BaseChildControl window)
        {
            var saved = await SaveInternal(window, false, false, null, false);
            // The bills list reloads on BillEdited, as after the actions manager's save.
            if (saved)
            {
                Messenger.Send(OMS.Utils.Helpers.Messenger.EventMessageTypes.BillEdited, Model);
            }

            return saved;
        }

        /// <summary>
        /// Returns false early on dictionary or custom field errors, a null OrderItems or a save
        /// command that cannot execute. The tab, line and expense checks are all evaluated before
        /// being combined, but inside each Aggregate the &amp;&amp; stops calling IsValid or
        /// Validate after the first failure. For example, if the second of five lines is invalid,
        /// lines three to five are not validated.
        /// </summary>
        protected override bool CanSave(BaseChildControl window)
        {
            if (CustomDictionaries != null)
            {
                if (CustomDictionaries.Any(x => x.HasErrors))
                {
                    return false;
                }
            }

            if (CustomFields != null)
            {
                if (CustomFields.Any(x => x.HasErrors))
                {
                    return false;
                }
            }

            if (OrderItems == null)
            {
                return false;
            }

            if (!_commandExecutionManager.CheckCommandCanExecute("SaveCommand"))
            {
                return false;
            }

            var tabsValidation = base.CanSave(window);
            var orderItemValidation = OrderItems.Aggregate(true, (current, orderItem) => current && orderItem.IsValid());
            var expenseValidation = Expences.Aggregate(true, (current, expense) => current && expense.Validate() == ValidationResult.Successful);

            return tabsValidation && orderItemValidation && expenseValidation;
        }
    }
}
