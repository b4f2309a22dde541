/*
 * Edit screen commands and helpers for an invoice or proposal. Each command property hands its own
 * getter expression and a handler, plus an optional can-run check, to GetCommand or
 * GetAsyncCommand from the base view model. The handlers filter the item grid, decide whether a
 * save may run and close the window after a successful save, round up line quantities, reload the
 * screen after a proforma recalculation, build the payment that travels with a save, and page
 * through sales-tax items. Most of them read shared state such as Type, OrderItems, PaymentPanel,
 * Model and the search text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.Invoice;
using OMS.Domain.Models.Payment;
using OMS.Models.Shared.Filter.Dictionary;
using OMS.Models.Shared.Taxes;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Dictionaries;
using OMS.Shared.Common.Enums.Invoice;
using OMS.Utils;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.Core.Validation;
using OMS.Controls.Helpers;
using MireDex.Client.Commands;

namespace OMS.ViewModels.Invoice.Edit
{
    public partial class InvoiceViewModel : BaseOrderWithCustomDataViewModel<InvoiceModel, InvoiceItemModel, InvoiceItemViewModel>, ICustomerPaymentBasedViewModel
    {
        /// <summary>
        /// Receives the child window, so the delete handler can act on the window that hosts this
        /// screen.
        /// </summary>
        public AsyncDelegateCommand<BaseChildControl> DeleteInvoiceCommand => GetAsyncCommand<AsyncDelegateCommand<BaseChildControl>, BaseChildControl>(() => DeleteInvoiceCommand, DeleteInvoice);
        public DelegateCommand ConvertToInReviewCommand => GetCommand(() => ConvertToInReviewCommand, ConvertToInReview);
        /// <summary>
        /// Clearing SearchQuery to null makes ItemsFilter pass every row, unless the attention-only
        /// flag is on.
        /// </summary>
        public DelegateCommand ClearFilterCommand => GetCommand(() => ClearFilterCommand, () => SearchQuery = null);
        public DelegateCommand ClearExpenseFilterCommand => GetCommand(() => ClearExpenseFilterCommand, () => SearchExpenseQuery = null);
        public DelegateCommand ShowCurrencyCommand => GetCommand(() => ShowCurrencyCommand, ShowCurrency);
        public DelegateCommand ViewItemPriceHistoryCommand => GetCommand<DelegateCommand, InvoiceItemViewModel>(() => ViewItemPriceHistoryCommand, ViewItemPriceHistory);
        public AsyncDelegateCommand<SearchFilterModel> SearchRepByNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchRepByNameCommand, SearchRepByName);
        public AsyncDelegateCommand<SearchFilterModel> SearchPaymentTermsByNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchPaymentTermsByNameCommand, SearchPaymentTermsByName);
        public DelegateCommand ShowTrackingInfoCommand => GetCommand(() => ShowTrackingInfoCommand, ShowTrackingInfo);
        public AsyncDelegateCommand<SearchFilterModel> SearchWarehousesCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchWarehousesCommand, SearchWarehouses);
        public AsyncDelegateCommand<SearchFilterModel> SearchAllocationWarehousesCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchAllocationWarehousesCommand, SearchAllocationWarehouses);
        /// <summary>
        /// The button is enabled only while CanAddSubtotalLine returns true.
        /// </summary>
        public DelegateCommand AddSubtotalLineCommand => GetCommand(() => AddSubtotalLineCommand, AddSubtotalLine, CanAddSubtotalLine);
        public AsyncDelegateCommand<SearchFilterModel> SearchChartOfAccountsCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchChartOfAccountsCommand, SearchChartOfAccounts);
        /// <summary>
        /// Bulk round up is enabled only while UseCases is true.
        /// </summary>
        public DelegateCommand BulkRoundUpCommand => GetCommand(() => BulkRoundUpCommand, BulkRoundUp, () => UseCases);
        public AsyncDelegateCommand<InvoiceItemViewModel> RoundUpItemCommand => GetAsyncCommand<AsyncDelegateCommand<InvoiceItemViewModel>, InvoiceItemViewModel>(() => RoundUpItemCommand, RoundUpItem);
        public DelegateCommand RoundUpSelectedItemCommand => GetCommand<DelegateCommand, InvoiceItemViewModel>(() => RoundUpSelectedItemCommand, RoundUpSelectedItem);
        public SimpleAsyncDelegateCommand CreateAdvanceBillingSaleOrderCommand => GetAsyncCommand(() => CreateAdvanceBillingSaleOrderCommand, CreateAdvanceBillingSaleOrder);
        public SimpleAsyncDelegateCommand RecalculateTaxOrderLevelCommand => GetAsyncCommand(() => RecalculateTaxOrderLevelCommand, RecalculateTaxOrderLevel);
        /// <summary>
        /// Item-level tax recalculation is enabled only while CanRecalculateTaxItemLevel returns
        /// true.
        /// </summary>
        public SimpleAsyncDelegateCommand RecalculateTaxItemLevelCommand => GetAsyncCommand(() => RecalculateTaxItemLevelCommand, RecalculateTaxItemLevel, CanRecalculateTaxItemLevel);

        /// <summary>
        /// Grid filter predicate. With no search text and the attention-only flag off, every row
        /// passes; otherwise the attention-only flag hides rows that need no attention, and search
        /// text passes rows only on a case-insensitive name or description match.
        /// </summary>
        public bool ItemsFilter(object obj)
        {
            // Quick exit: with nothing to filter on, no row needs to be inspected.
            if (string.IsNullOrEmpty(SearchQuery) && !ShowOnlyAttentionItems)
                return true;

            if (obj is InvoiceItemViewModel item)
            {
                // Blank rows and rows with no product chosen always pass, even under a search or
                // the attention-only flag. This check also makes SelectedItem non-null for the
                // name test below.
                if (item.IsEmptyItem || item.SelectedItem == null)
                    return true;

                // The attention-only flag is applied before the text match, so a row must pass
                // both filters.
                if (ShowOnlyAttentionItems && !item.HasAttentionNeeded)
                    return false;

                if (string.IsNullOrEmpty(SearchQuery))
                    return true;

                // Both sides are upper-cased with the invariant culture, so the query "bolt"
                // matches an item named "Hex BOLT".
                if (!string.IsNullOrEmpty(SearchQuery) && item.SelectedItem.Name.ToUpperInvariant().Contains(SearchQuery.ToUpperInvariant()))
                    return true;

                // Description lines with empty text are skipped. A hit in any one description line
                // is enough for the row to pass.
                if (!string.IsNullOrEmpty(SearchQuery) && item.Descriptions.Any(x => !string.IsNullOrEmpty(x.Text) && x.Text.ToUpperInvariant().Contains(SearchQuery.ToUpperInvariant())))
                    return true;
            }

            // A row reaches this point when the search text matches neither its name nor its
            // descriptions.
            return false;
        }

        protected override async Task<bool> Save(BaseChildControl window)
        {
            // When SaveBase returns false, the window stays open so the user can correct the data.
            var result = await SaveBase();

            if (result) //Если сохранился, тогда закрываем окно
                _navigationExplorer.CloseWindow(window);

            return result;
        }

        protected override bool CanSave(BaseChildControl window)
        {
            if (OrderItems == null)
                return false;

            // Only non-empty rows are validated. A single row that returns Fail disables saving.
            if (OrderItems.Where(x => !x.IsEmptyItem).Where(x => x.Validate() == ValidationResult.Fail).ToList().Any())
                return false;

            // When Expenses is null, the comparison with true is false, so a missing expense list
            // does not block the save.
            if (Expenses?.Where(x => !x.IsEmptyItem).Where(x => x.Validate() == ValidationResult.Fail).ToList()?.Any() == true)
                return false;

            if (CustomDictionaries != null)
                if (CustomDictionaries.Any(x => x.HasErrors))
                    return false;

            if (CustomFields != null)
                if (CustomFields.Any(x => x.HasErrors))
                    return false;

            if (InvoiceJournalEntry.InvoiceCOGSJournalEntryItemViewModels != null)
                if (InvoiceJournalEntry.InvoiceCOGSJournalEntryItemViewModels.Any(x => x.HasErrors))
                    return false;

            // Only the Invoice type needs a payment view model. When the new total is above zero
            // and is being written off, a write-off account is required. For example, NewTotal 50
            // with WriteOffPayment set and no account disables the save.
            if (Type == InvoiceType.Invoice)
                if (PaymentPanel?.PaymentViewModel == null || (PaymentPanel.PaymentViewModel.NewTotal > 0 &&
                                                               PaymentPanel.PaymentViewModel.WriteOffPayment &&
                                                               PaymentPanel.PaymentViewModel.WriteOffChartOfAccount == null))
                    return false;

            // The base class checks run last, after every invoice-specific rule has passed.
            return base.CanSave(window);
        }

        private void BulkRoundUp()
        {
            // Rows whose quantity is locked are skipped, and so are blank rows. The loop runs over
            // a copied list of the matching rows.
            foreach (var item in OrderItems.Where(x => x.CanChangeQty && !x.IsEmptyItem).ToList())
                item.Roundup();
        }

        /// <summary>
        /// The "Round up item" button: rounds the chosen line as the bulk round up rounds each line.
        /// </summary>
        private void RoundUpSelectedItem(InvoiceItemViewModel item)
        {
            if (item is { CanChangeQty: true, IsEmptyItem: false })
            {
                item.Roundup();
            }
        }

        private async Task<bool> RoundUpItem(InvoiceItemViewModel item)
        {
            // When the helper rejects the focus change, nothing is rounded and the command reports
            // false.
            if (LostFocusHelper.IsNotCorrectTextEditLostFocus()) return false;

            // Automatic rounding needs both the UseCases flag and the AutomaticallyRoundUpQty
            // flag, as well as an editable, non-blank row.
            if (UseCases && AutomaticallyRoundUpQty && item.CanChangeQty && !item.IsEmptyItem)
            {
                // The rounding runs one second after the command fires, so the command's task
                // stays pending for that time.
                await Task.Delay(1000);

                item.Roundup();
            }

            return true;
        }

        private async Task<bool> RecalculateProformaInvoice(BaseChildControl window)
        {
            // An invoice that has not been saved has no server record to recalculate.
            if (!Id.HasValue)
                return false;

            Wait(true);

            var newInvoice = await _invoiceService.RecalculateProformaInvoice(Id);

            Wait(false);

            // The success message is shown before the returned id is checked, so it appears in
            // both outcomes below.
            _sendNotificationManager.Success("The Proforma was recalculated successfully.");

            // When the service returns no new id, there is nothing to reload and the window
            // closes.
            if (!newInvoice.HasValue)
            {
                _navigationExplorer.CloseWindow(window);
                return true;
            }

            // The screen switches to the recalculated invoice. ViewParams is updated before Init,
            // so the init manager loads the new id.
            Id = newInvoice.Value;

            ViewParams[nameof(Id)] = newInvoice.Value;

            await _invoiceInitManager.Init(this);

            return true;
        }

        private ReceivePaymentModel GetReceivePaymentModel()
        {
            // Proposals carry no payment, so they get null. For any other type, PaymentPanel is
            // dereferenced directly, which is why GetPaymentModel checks it first.
            return Type == InvoiceType.Proposal ? null : PaymentPanel.PaymentViewModel.GetModel();
        }

        /// <summary>
        /// The payment that goes with a save. Break stops the save when an invoice that carries
        /// a payment has no payment view model to take it from.
        /// </summary>
        private ReceivePaymentModelResponse GetPaymentModel()
        {
            // A proposal never sets Break, because it takes no payment.
            if (Type != InvoiceType.Proposal && PaymentPanel?.PaymentViewModel == null)
                return new ReceivePaymentModelResponse { Break = true };

            return new ReceivePaymentModelResponse { Payment = GetReceivePaymentModel() };
        }

        /// <summary>
        /// Copies the parts of the current payment onto the Model, so a report rendered from the
        /// Model lists them.
        /// </summary>
        private void SetPaymentPartsToModel()
        {
            // Proposals yield null here, so their Model keeps its existing payment parts.
            var payment = GetReceivePaymentModel();
            if (payment != null)
                Model.PaymentParts = _invoiceReportsManager.GetPaymentParts(payment);
        }

        /// <summary>
        /// The actions manager opens on save or approval only when the company setting
        /// (InvoiceShowActionsManagerOnSave) asks for it, and only for a saved invoice, whose Id
        /// the panel needs.
        /// </summary>
        private bool CanShowActionsManager()
        {
            // Both conditions are required. An invoice that has not been saved fails this check
            // even when the setting is on.
            return ShowActionManagerSettings && Model.Id.HasValue;
        }

        private async Task<bool> SearchTaxItemsByName(SearchFilterModel filter)
        {
            // The search is limited to active items of the sales-tax type. The search text,
            // ordering, update-date range and paging come from the filter.
            var tmpTaxItems = await _taxItemService.Search(new TaxItemFilter()
            {
                Name = filter.Search,
                OrderBy = filter.OrderBy,
                OrderDirection = filter.OrderDirection,
                UpdatedFrom = filter.UpdatedFrom,
                UpdatedTo = filter.UpdatedTo,
                ActiveState = ActiveState.Active,
                TaxTypes = new List<TaxType>() { TaxType.SalesTax },
                Skip = filter.Skip,
                Take = filter.Take
            }, false);

            // A Skip of 0 starts a new search and replaces the list. Any later page is appended to
            // the rows already loaded.
            if (filter.Skip == 0)
                TaxItems = new ObservableRangeCollection<TaxItemDto>(tmpTaxItems);
            else
                TaxItems.AddRange(tmpTaxItems);

            // Returns true when this page returned any rows, and false on an empty page.
            return tmpTaxItems.Any();
        }
    }
}
