/*
 * Computes the invoice totals and handles the save and validation state of the invoice edit
 * screen. UpdateTotal sums the non-empty line items, leaving out group item and group footer rows,
 * and the expenses marked IncludeInSOTotal. From them it derives the subtotal, the item discount,
 * tax and the total. It then pushes these figures to the payment panel, the transaction panel's
 * order info and the delivery totals, and finally recalculates group subtotals.
 * GroupValidationStateChanged turns validation group events into the Info and Items tab error
 * flags, and CheckChangedAndQuickSave asks whether to save pending changes before closing,
 * printing or emailing.
 */
using Newtonsoft.Json;
using OMS.Core.Base.Events;
using OMS.Domain.Enums;
using OMS.Domain.Models.Invoice;
using OMS.Domain.Models.Item;
using OMS.Domain.Models.SaleOrders;
using OMS.Models.Shared.Item;
using OMS.Models.Shared.User;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Helpers;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Base.Order.OrderItem;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Helpers.Interfaces;
using OMS.ViewModels.Core.Payments;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.DocumentTags;
using OMS.ViewModels.Invoice.Cost;
using OMS.ViewModels.Invoice.Freight;
using OMS.ViewModels.Invoice.JournalEntry;
using OMS.ViewModels.Invoice.QuickView;
using OMS.ViewModels.Orders.Currency;
using OMS.ViewModels.TransactionPanel;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.SaleRep;
using OMS.Models.Shared.Taxes;
using OMS.Models.Shared.SaleOrder;
using OMS.Models.Shared.Warehouse;
using OMS.Shared.Common.Constants;
using OMS.Shared.Common.Discount.Interfaces.Models;
using OMS.Shared.Common.Discount.Interfaces.Models.Order;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Customer.DetailedPanels;
using OMS.ViewModels.Item.DetailedPanels;
using OMS.Models.Shared.ChartOfAccount;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.Category;
using OMS.Utils;
using OMS.ViewModels.Core.Attributes;
using OMS.Core.Helpers;
using System.Collections.ObjectModel;
using System.Dynamic;
using System.Linq.Expressions;
using System.Printing;
using System.Windows.Input;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Grid;
using MireDex.Client.Extensions;
using Microsoft.VisualStudio.Threading;
using OMS.Models.Shared.Dictionaries.SaleRep;
using OMS.Models.Shared.Item.SellingItem;

namespace OMS.ViewModels.Invoice.Edit
{
    public partial class InvoiceViewModel : BaseOrderWithCustomDataViewModel<InvoiceModel, InvoiceItemModel, InvoiceItemViewModel>, ICustomerPaymentBasedViewModel
    {
        #region Public Properties

        /// <summary>
        /// Null while no customer is selected.
        /// </summary>
        public long? CustomerId => SelectedCustomer?.Id;

        public DocumentUserTasksViewModel UserTasks { get; }

        public int OpenUserTasksCount => UserTasks.OpenUserTasksCount;

        public int CompletedUserTasksCount => UserTasks.CompletedUserTasksCount;

        public DocumentTagAttentionViewModel TagAttention { get; }

        public InvoiceModel InputModel { get; set; }

        public string CompanyNameFromSettings { get; set; }

        protected bool NeedOpenReturn { get; set; }

        public InvoiceJournalEntryViewModel InvoiceJournalEntry { get; set; }

        public bool UseBrands { get; set; }

        public bool UseCategories { get; set; }

        public bool SupportNegativeInventory { get; set; }

        public bool ShowActionManagerSettings { get; set; }

        public bool AutomaticallyTaxRecalculation { get; set; }

        /// <summary>
        /// Falls back to false when no warehouse is set.
        /// </summary>
        public bool IgnoreCustomItemTaxCodes => Warehouse?.IgnoreCustomItemTaxCodes ?? false;

        public bool ShowJournalEntryTab { get; set; }

        public IList<long> InvoiceIds { get; set; }

        /// <summary>
        /// A null InvoiceIds makes the lifted comparison false, so only a non-empty list counts as
        /// merged.
        /// </summary>
        public bool IsMergedInvoice => InvoiceIds?.Count > 0;

        public OrderCurrencyViewModel<InvoiceModel> OrderCurrencyViewModel { get; private set; }

        public ItemVendorPriceHistoryDetailedViewModel PriceHistoryDetailedPanelViewModel { get; set; }

        public InvoiceQuickViewPanelViewModel InvoiceQuickViewPanel { get; set; }

        public InvoiceFreightPanelViewModel FreightPanel { get; set; }

        public CustomerQuickViewDetailedPanelViewModel CustomerQuickViewDetailedPanel { get; set; }

        public bool SupportTax { get; set; }

        public IList<long> DeletedItemIds { get; set; }

        public bool IsAllowUpdate { get; set; }

        public bool UseExpenses { get; set; }

        public bool AutomaticallyRoundUpQty { get; set; }

        public InvoiceCostViewModel InvoiceCost { get; private set; }

        public bool NeedReorganizeDiscount { get; set; }

        public bool ShowArea { get; set; }

        public string AreaDictionaryName { get; set; }

        protected bool ExcludeWarehouseTypeStores { get; set; }

        protected bool ExcludeSalesTypeInAllocationStores { get; set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// The event data pairs a group name with whether that group now has errors. The Info Tab
        /// flag copies the value directly. For the Items Tab, an error sets the flag at once. A
        /// cleared group only clears the flag after the whole group, every non-empty order item and
        /// every non-empty expense have been found error-free.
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

                var hasErrors = Expenses.Where(x => !x.IsEmptyItem).Any(x => x.HasErrors);
                ItemsTabHasErrors = hasErrors;
            }
        }

        /// <summary>
        /// Returns true when the caller may go on: nothing changed, the user chose No, or the quick
        /// save succeeded. Returns false when the user cancels or the save is refused or fails.
        /// </summary>
        public async Task<bool> CheckChangedAndQuickSave(string message = null, bool isPrintingOrEmailing = false)
        {
            // Unsaved new payments force Changed so that the prompt always appears, and their
            // wording replaces any message the caller passed.
            if (PaymentPanel?.PaymentViewModel?.HasNewPayments ?? false)
            {
                message = isPrintingOrEmailing ? Resources.Dictionary.m_DoYouWantToSaveSaleOrderBeforePrintingEmailingPayments : Resources.Dictionary.m_DoYouWantToSaveSaleOrderBeforeClosingPaymentsLoose;
                Changed = true;
            }

            // Used only when neither the caller nor the payment check supplied a message.
            if (string.IsNullOrWhiteSpace(message))
            {
                message = isPrintingOrEmailing ? Resources.Dictionary.m_DoYouWantToSaveOrderBeforePrintingEmailing : Resources.Dictionary.m_DoYouWantToSaveInvoiceBeforeClosing;
            }

            if (!Changed)
            {
                return true;
            }

            // Yes falls through to the checks below; No proceeds without saving and leaves Changed
            // set.
            var result = _messageDialog.Show(message, MessageType.Question, MessageBoxButton.YesNoCancel);
            switch (result)
            {
                case MessageBoxResult.Cancel:
                    return false;
                case MessageBoxResult.No:
                    return true;
            }

            // Each pre-save check shows its own message and stops the action without saving.
            if (SelectedCustomer is null)
            {
                _messageDialog.Show(Resources.Dictionary.CustomerFieldIsRequired, MessageType.Warning, MessageBoxButton.OK);
                return false;
            }

            if (OrderItems.All(x => x.IsEmptyItem))
            {
                _messageDialog.Show(Resources.Dictionary.m_atleastOneInvoiceItemErrorMessage, MessageType.Info);
                return false;
            }

            if (!CanSave(null))
            {
                _messageDialog.Show(Resources.Dictionary.m_InvalidModel, MessageType.Warning, MessageBoxButton.OK);
                return false;
            }
            
            // Changed is cleared only after QuickSave succeeds. If QuickSave fails or throws, the
            // flag stays set and the action stops.
            if (!await QuickSave())
                return false;
            Changed = false;
            return true;
        }

        /// <summary>
        /// Returns false without opening the panel when no id is given.
        /// </summary>
        public bool ShowInvoiceQuickView(long? invoiceId)
        {
            if (!invoiceId.HasValue) return false;
            InvoiceQuickViewPanel.Show(invoiceId.Value);
            return true;
        }

        #endregion

        /// <summary>
        /// Recomputes every total from the current rows, so it can be called after any row edit. It
        /// returns without touching any total while SuppressCalculateAmount is set or before
        /// OrderItems exists.
        /// </summary>
        public void UpdateTotal()
        {
            if (SuppressCalculateAmount)
            {
                return;
            }

            if (OrderItems is null)
            {
                return;
            }

            // Group item and group footer rows are left out of every item sum below.
            var existingItems = OrderItems.Where(x => !x.IsEmptyItem && !(x is InvoiceGroupItemViewModel) && x is not InvoiceGroupFooterItemViewModel).ToList();
            // Expenses are merged by name for display, with a null amount counted as 0; for
            // example, Freight rows of 10 and 5 become one Freight entry of 15.
            var existingExpenses = Expenses.Where(x => !x.IsEmptyItem && x.IncludeInSOTotal).GroupBy(x => x.Name).Select(x => new SaleOrderExpensesModel
            {
                Name = x.Key,
                Amount = x.Sum(y => y.Amount ?? 0)
            }).ToList();
            ExpensesTotals = new ObservableRangeCollection<SaleOrderExpensesModel>(existingExpenses);
            RaisePropertyChanged(() => ExpensesTotals);
            // Null when Expenses is null, in which case no expense is added to the total.
            var expensesAmount = Expenses?.Where(x => x.IncludeInSOTotal).Sum(x => x.Amount ?? 0);
            // Each line counts net of its own discount; for example, Amount 100 with
            // DiscountAmount 10 adds 90.
            var subTotal = existingItems.Sum(x => (x.Amount ?? 0) - (x.DiscountAmount ?? 0));
            SubTotal = RoundHelper.RoundTotal(subTotal, MidpointRounding.AwayFromZero);

            // Stays null when no item carries a discount, so ItemsDiscountAmount keeps "no
            // discount" apart from a zero discount.
            decimal? discountAmount = null;

            foreach (var orderItemViewModel in existingItems.Where(x => x.DiscountAmount != null))
            {
                discountAmount = discountAmount ?? 0;

                // ReSharper disable once PossibleInvalidOperationException
                discountAmount += orderItemViewModel.DiscountAmount.Value;
            }

            ItemsDiscountAmount = discountAmount == null ? discountAmount : RoundHelper.RoundTotal(discountAmount.Value, MidpointRounding.AwayFromZero);
            // Runs after SubTotal and ItemsDiscountAmount are set and before DiscountRate and
            // DiscountAmount are read below.
            RecalculateDiscount();

            // Tax comes from the same item rows as the subtotal plus the non-empty expenses
            // included in the total.
            var tax = OrderItems.Where(x => !x.IsEmptyItem && x is not InvoiceGroupFooterItemViewModel && !(x is InvoiceGroupItemViewModel)).Sum(x => x.TaxAmount);
            tax += Expenses?.Where(x => !x.IsEmptyItem && x.IncludeInSOTotal).Sum(x => x.TaxAmount) ?? 0;
            var includeTaxInNonTaxableAmounts = DiscountRate != null && DiscountTaxable;
            // A taxable order discount shrinks tax by the same percentage; for example,
            // DiscountRate 10 and tax 50 give discountTax 5 and TaxAmount 45.
            var discountTax = (DiscountRate != null && includeTaxInNonTaxableAmounts) ? DiscountRate.Value / 100 * tax : 0;
            TaxAmount = RoundHelper.RoundTotal(tax - discountTax, MidpointRounding.AwayFromZero);

            // calculate invoice Total with in discount and expenses take into account
            decimal totalVal;
            // Total = SubTotal − order discount + TaxAmount + expenses; for example, 90 − 9 + 45 +
            // 15 = 141. The expense part is added unrounded.
            totalVal = SubTotal;
            if (DiscountAmount != null)
                totalVal -= DiscountAmount.Value;
            totalVal += TaxAmount;
            if (expensesAmount != null)
                totalVal += expensesAmount.Value;

            Total = totalVal;
            // The payment amount and order info are updated only when both the payment view model
            // and the order info exist.
            if (PaymentPanel?.PaymentViewModel != null)
            {
                if (TransactionPanel?.OrderInfo != null)
                {
                    PaymentPanel.PaymentViewModel.InvoiceAmount = Total;
                    TransactionPanel.OrderInfo.Total = Total;
                    TransactionPanel.OrderInfo.Due = PaymentPanel.PaymentViewModel.AmountDue;
                }
            }
            RefreshContractLockDifference();

            // Quantity skips rows with no item and service-type items; the SKU count counts each
            // distinct item id once, however many lines use it.
            var sumQty = existingItems.Where(x => x.Model.Item != null && !x.Model.ItemType.IsServiceType()).Sum(x => x.Qty ?? 0);
            var numberOfSkus = existingItems.Where(x => x.Model.Item?.Id != null).Select(x => x.Model.Item.Id).Distinct().ToList().Count;

            var sumWeight = existingItems.Sum(x => x.Model.Weight ?? 0);
            var sumCases = existingItems.Sum(x => x.CasePack);
            var sumPallets = existingItems.Sum(x => x.NumberOfPallets);


            TotalWeight = RoundHelper.RoundWeight(sumWeight, MidpointRounding.AwayFromZero);

            // The delivery totals get these figures only once the transaction panel has created
            // them.
            if (TransactionPanel?.DeliveryTotals != null)
            {
                TransactionPanel.DeliveryTotals.TotalQty = sumQty;
                TransactionPanel.DeliveryTotals.TotalSku = numberOfSkus;
                TransactionPanel.DeliveryTotals.TotalAmount = Total;
                TransactionPanel.DeliveryTotals.TotalWeight = TotalWeight;
                TransactionPanel.DeliveryTotals.TotalCases = sumCases;
                TransactionPanel.DeliveryTotals.TotalPallets = sumPallets;
            }

            UpdatePaymentTermTransactionInfo();

            // Runs last so that group subtotals see the refreshed line values.
            CalculateSubtotalAmount();
        }

        /// <summary>
        /// Does nothing without delivery totals. It shows them in their own area rather than on the
        /// transaction panel and sets the cases and pallets visibility before Initialize runs.
        /// </summary>
        public async Task InitDeliveryTotals()
        {

            if (TransactionPanel?.DeliveryTotals == null)
            {
                return;
            }
            TransactionPanel.ShowDeliveryTotals = true;
            TransactionPanel.HideDeliveryTotalsOnTransactionPanel = true;
            TransactionPanel.DeliveryTotals.ShowTotalCases = ShowNumOfCasesColumn();
            TransactionPanel.DeliveryTotals.ShowTotalPallets = ShowNumOfPalletsColumn();

            await TransactionPanel.DeliveryTotals.Initialize();
        }

        /// <summary>
        /// Unlike UpdateTotal, this keeps group item rows and drops only empty and footer rows. The
        /// explicit cast throws if a kept row does not implement ICalculateSubtotalBase.
        /// </summary>
        public void CalculateSubtotalAmount()
        {
            var items = OrderItems.Where(x => !x.IsEmptyItem && x is not InvoiceGroupFooterItemViewModel).Select(x => (ICalculateSubtotalBase)x).ToList();
            _calculateSubtotalAmountHelper.CalculateSubtotalAmount(items);
        }

        /// <summary>
        /// The existing payment is deleted before refilling, so the panel is rebuilt from this view
        /// model and the optional ids rather than merged with stale data.
        /// </summary>
        public async Task ReloadPayment(bool setIsView, IList<long> ids = null)
        {
            PaymentPanel.DeletePayment();
            await PaymentPanel.FillPayment(this, setIsView, ids);
        }
    }
}
