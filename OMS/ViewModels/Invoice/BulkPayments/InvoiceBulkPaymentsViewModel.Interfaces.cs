/*
 * Handles bulk payment of the open orders of a customer, vendor or trucking target. Choosing a
 * customer offers to save the unsaved payment and clears the amounts. It then refuses a customer
 * on hold, loads the company warehouses as tender locations and refreshes the order list. When
 * credit hold is on and credit is available, the payment panel is initialized against the page's
 * open balance plus that credit. Payment, tip, description and store location properties have no
 * state of their own: each access wraps the payment panel's view model in a fresh tender object.
 * Selection changes from rows, ranges and the checkbox list trigger a payment and total
 * recalculation, which is skipped while the payment is being initialized.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using OMS.Domain.Base.Interfaces;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.ChartOfAccount;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Filter.Payments;
using OMS.Models.Shared.Payment;
using OMS.Models.Shared.Settings;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Invoice;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.Core.Payments.Interfaces.PaymentParts;
using OMS.View.Core;
using OMS.Models.Shared.Warehouse;
using OMS.Shared.Common.Extensions;
using OMS.Utils.Extensions;
using OMS.Shared.Common;
using OMS.Shared.Common.Models.Order;
using OMS.Domain.Models.Payment;
using OMS.Models.Shared.JournalEntry;
using MoreLinq.Extensions;

namespace OMS.ViewModels.Invoice.BulkPayments
{
    public partial class InvoiceBulkPaymentsViewModel : SelectableListViewModel<OrderForPaymentDto, OrderForPaymentFilter, InvoiceBulkPaymentsItemViewModel>,
        ICustomerPaymentBasedViewModel, IPaymentBasedViewModel, IBulkPaymentBasedViewModel, IInvoiceListViewModel,
        ISelectableParentViewModel, ISyncEntityViewModel, IIdModel, IEditableWriteOffViewModel, IHandleEscOrder
    {
        /// <summary>
        /// Loads the customer by id and hands it to the customer overload below. The id must have a
        /// value, because .Value is read without a check.
        /// </summary>
        public async Task<bool> SetModelCustomer(long? id)
        {
            var customer = await _customerService.LoadById(id.Value);
            return await SetModelCustomer(customer);
        }

        /// <summary>
        /// Loads the customer and selects it as a trucking target, so OrderType changes before the
        /// shared customer setup and list refresh run.
        /// </summary>
        public async Task<bool> SetModelTruckingTarget(long id)
        {
            var customer = await _customerService.LoadById(id);
            return await this.SetModelCustomerTruckingTarget(customer);
        }

        #region Interface members: ICustomerPaymentBasedViewModel

        /// <summary>
        /// Steps run in a fixed order. First the pending payment is offered for saving while it
        /// still belongs to the previous customer. Then the customer is taken, and the credit path
        /// runs only if that succeeded and the company uses payment credit hold. Example: page open
        /// balances 100 and 50 with 30 of credit give a payment balance of 180.
        /// </summary>
        public async Task<bool> SetModelCustomer(CustomerShortDto customer)
        {
            await AskForPayment();
            var company = await _companySettingsProvider.Get();
            var result = await this.SetModelCustomerCore(customer);
            if (result && company.UsePaymentCreditHold == true)
            {
                // Kept in the field so the initialization below can add it to the page balance.
                this.creditAmount = this.CheckCredit();
                if (this.creditAmount > 0)
                {
                    // true sums every row on the current page, whatever is selected.
                    await this.UpdateBalanceWithCurrentPage(true);

                    var data = new PaymentInitializationData
                    {
                        BalanceAmount = this.balanceAmount + this.creditAmount

                    };

                    // Returns here without the RefreshData below, because SetModelCustomerCore has
                    // already refreshed the list.
                    await InitForProcessPayment(data);
                    return result;
                }
            }
            // Also reached when the customer was refused, so the list is refreshed either way.
            await RefreshData();
            return result;
        }

        /// <summary>
        /// The payment service decides how the customer's credit spreads over the orders. Each
        /// result is matched back to a selected row by invoice id and written into it. Results
        /// whose invoice is not among the selected rows are ignored. The totals and commands are
        /// refreshed at the end even when Items is null.
        /// </summary>
        public async Task<bool> ApplayCreditsToPayments()
        {
            this.IsBusy = true;

            if (Items != null)
            {
                // The list is refreshed before the selected rows are collected, so the results are
                // matched against the rows as they stand after the refresh.
                await RefreshData();

                var items = Items.Where(c => c.Selected).ToList();

                // The customer, the panel's payment date and the entered total go to the service;
                // a null total is sent as 0.
                var availableCreditAmount = new CustomerAvailableCreditAmountDto
                {
                    Customer = this.SelectedCustomer,
                    Date = PaymentPanel?.PaymentViewModel?.PaymentDate,
                    Amount = this.Payment ?? 0
                };

                var result = await _paymentService.ApplyCreditsToOrders(availableCreditAmount);

                foreach (var credit in result)
                {
                    // Reset for every result, so no amount carries over from the previous invoice.
                    decimal currentOpenBalanceAmount = 0,
                            paidAmount = 0,
                            discount = 0,
                            creditAmount = 0;

                    var invoiceListItemViewModel = items.FirstOrDefault(c => c.Model.Id == credit.Invoice.Id);
                    // A related payment is one the row already lists under the invoice's
                    // PaymentId; its amount is added to the applied payment further down.
                    var payment = invoiceListItemViewModel?.RelatedPayments?.FirstOrDefault(c => c.Id == credit.Invoice.PaymentId);

                    if (invoiceListItemViewModel == null)
                    {
                        continue;
                    }

                    currentOpenBalanceAmount = invoiceListItemViewModel.OpenBalance;
                    paidAmount = invoiceListItemViewModel.PaidAmount;

                    // Without a related payment, the row's existing credit is kept and added to
                    // the newly applied credit.
                    if (payment == null)
                    {
                        discount = invoiceListItemViewModel.DiscountAmount ?? 0;
                        creditAmount = invoiceListItemViewModel.CreditAmount ?? 0;
                    }

                    // The balances start from the item's current values, so the open balance is
                    // reduced and the paid amount raised by the applied amount.
                    currentOpenBalanceAmount -= credit.Invoice.Payment + credit.Invoice.Credit;
                    paidAmount += credit.Invoice.Payment + credit.Invoice.Credit;

                    // Example: open balance 200, paid 50, existing credit 10, no related payment,
                    // and a result of payment 40, credit 20, discount 5. This calls SetPayment(40,
                    // 5, 30, 140, 110).
                    invoiceListItemViewModel?.SetPayment(credit.Invoice.Payment + (payment?.Amount ?? 0), credit.Invoice.Discount, credit.Invoice.Credit + creditAmount, currentOpenBalanceAmount, paidAmount);
                    // SetSelection does not notify the parent, so changing many rows does not
                    // re-enter SelectionChanged and recalculate totals once per row.
                    invoiceListItemViewModel?.SetSelection(credit.IsApplayedCredit);
                }
            }

            // Takes the applied credits off the credit panel, then recomputes the totals and
            // command states once for the whole batch.
            RaiseAppliedCreditCommand();
            this.IsBusy = false;
            return true;
        }

        #endregion

        /// <summary>
        /// Returns false, leaving _savedCustomer and the list as they were, when the customer is
        /// not taken or is on hold.
        /// </summary>
        protected async Task<bool> SetModelCustomerCore(CustomerShortDto customer)
        {
            // Goes through PaymentChanged, which zeroes every check, card and cash tender on the
            // panel, so no amount of the previous customer carries over.
            Payment = 0;

            if (!await this.SetCustomerProperties(customer))
            {
                return false;
            }

            if (!await CheckCustomerOnHold())
            {
                return false;
            }

            // Recorded only after both checks pass, so a refused customer never becomes the saved
            // one.
            this._savedCustomer = this.SelectedCustomer;

            await RefreshData();

            return true;
        }

        #region Interface members: IPaymentBasedViewModel

        #region Properties

        /// <summary>
        /// Sums NumberOfChecks, with null counted as 0, over the selected rows that pass the lookup
        /// filter. DefaultIfEmpty makes an empty set sum to 0, so the value is null only when Items
        /// is null.
        /// </summary>
        public decimal? NumberOfChecks
        {
            get => Items?.Where(x => x.Selected && Items.FirstOrDefault(c => c.Id == x.Id && c.Type == x.Type) == null).Select(y => y.NumberOfChecks ?? 0).DefaultIfEmpty()?.Sum();
        }

        public decimal? Payment
        {
            // Cash, check and card amounts are added together. Before the payment panel exists,
            // CreatePayment returns null and so does the whole sum. Each call builds its own
            // wrapper over the same panel view model.
            get { return CreatePayment()?.Cash.Amount + CreatePayment()?.Check.Amount + CreatePayment()?.CreditCard.Amount; }

            // Any amount written here becomes a single cash amount; see PaymentChanged.
            set => PaymentChanged(value);
        }

        public decimal? AmountDue { get; private set; }

        private bool hasInvalidPayment;
        private bool isInfoButtonsVisible;
        private bool isCustomerHasSingleCreditCard;
        private bool isJournalEntryPayment;
        private decimal? WriteOffAmountTotalBackingField;

        public bool HasInvalidPayment
        {
            get
            {
                return hasInvalidPayment;
            }
            // Only this class decides whether the payment is invalid; change notification fires
            // only on a real change.
            private set
            {
                if (value == hasInvalidPayment)
                {
                    return;
                }

                hasInvalidPayment = value;
                OnPropertyChanged();
            }
        }

        public bool IsInfoButtonsVisible
        {
            get
            {
                return isInfoButtonsVisible;
            }
            set
            {
                if (value == isInfoButtonsVisible)
                {
                    return;
                }

                isInfoButtonsVisible = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// This and the following tender properties read and write the payment panel directly, with
        /// no null check. They therefore need the panel to be set up before they are used.
        /// </summary>
        public string CashTip
        {
            get => CreatePayment().Cash.CashTipDescription;
            set
            {
                if (CreatePayment().Cash.CashTipDescription == value)
                {
                    return;
                }

                CreatePayment().Cash.CashTipDescription = value;
                OnPropertyChanged();
            }
        }

        public decimal? CashTipAmount
        {
            get => CreatePayment().Cash.CashTipAmount;
            set
            {
                if (CreatePayment().Cash.CashTipAmount == value)
                {
                    return;
                }

                CreatePayment().Cash.CashTipAmount = value;
                OnPropertyChanged();
            }
        }

        public string CashDescription
        {
            get => CreatePayment().Cash.Description;
            set
            {
                if (CreatePayment().Cash.Description == value)
                {
                    return;
                }

                CreatePayment().Cash.Description = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The getter reads only the cash description, but the setter writes all three tenders. The
        /// equality check also compares against cash only, so when cash already holds the value,
        /// check and card are left as they are.
        /// </summary>
        public string Description
        {
            get => CreatePayment().Cash.Description;
            set
            {
                if (CreatePayment().Cash.Description == value)
                {
                    return;
                }

                CreatePayment().Cash.Description = value;
                CreatePayment().CreditCard.Description = value;
                CreatePayment().Check.Description = value;

                OnPropertyChanged();
            }
        }

        public string CheckDescription
        {
            get => CreatePayment().Check.Description;
            set
            {
                if (CreatePayment().Check.Description == value)
                {
                    return;
                }

                CreatePayment().Check.Description = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Stored on the credit card tender only.
        /// </summary>
        public string CardCodeSecurity
        {
            get => CreatePayment().CreditCard.SecurityCode;
            set
            {
                if (CreatePayment().CreditCard.SecurityCode == value)
                {
                    return;
                }

                CreatePayment().CreditCard.SecurityCode = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Set by both credit card lookups: true only when exactly one card is found.
        /// </summary>
        public bool IsCustomerHasSingleCreditCard
        {
            get
            {
                return isCustomerHasSingleCreditCard;
            }
            set
            {
                if (value == isCustomerHasSingleCreditCard)
                {
                    return;
                }

                isCustomerHasSingleCreditCard = value;
                OnPropertyChanged();
            }
        }

        public long? PaidBy { get; set; }

        public bool IsJournalEntryPayment
        {
            get => this.isJournalEntryPayment;
            set
            {
                if (value == isJournalEntryPayment)
                {
                    return;
                }

                this.isJournalEntryPayment = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Unlike WriteOffAmountTotal, this raises no change notification; both are reset to 0 by
        /// InitForProcessPayment.
        /// </summary>
        public decimal? WriteOffAmount { get; set; }

        public decimal? WriteOffAmountTotal
        {
            get
            {
                return WriteOffAmountTotalBackingField;
            }
            set
            {
                if (value == WriteOffAmountTotalBackingField)
                {
                    return;
                }

                WriteOffAmountTotalBackingField = value;
                OnPropertyChanged();
            }
        }

        #endregion

        public async Task<bool> GetCustomerCreditCardInfo()
        {
            // The screen's busy indicator stands for the wait while the account is initialized.
            this.IsBusy = true;
            var result = await GetCustomerCreditCardInfoCore();
            this.IsBusy = false;

            // A null result from the main lookup falls back to the suspendable source. The busy
            // indicator is already off at that point.
            return result == null ? await GetCustomerCreditCardInfoFromSuspendable() : result.Value;
        }

        /// <summary>
        /// Order matters. The balance and panel are set up first, and only then are the payment and
        /// write-offs zeroed, so the new payment starts empty against the new balance.
        /// </summary>
        public async Task<bool> InitForProcessPayment(IPaymentInitializationData data)
        {
            await InitPaymentData(data);

            this.Payment = 0;
            this.WriteOffAmount = 0;
            this.WriteOffAmountTotal = 0;

            return true;
        }

        /// <summary>
        /// A tender that has no store location takes the first location flagged Default, or else
        /// the panel's warehouse. Every tender's description is then set from the cash tender's
        /// location name. Example: with no default location and warehouse 3, all three tenders get
        /// location 3 and the name of warehouse 3.
        /// </summary>
        public bool SetDefaultStoreLocation()
        {
            if (!CreatePayment().Cash.StoreLocation.HasValue)
            {
                var defaultStoreLocation = OtherLocations?.FirstOrDefault(c => c.Default == true);

                this.CreatePayment().Cash.StoreLocation = defaultStoreLocation?.ToStoreLocationDto() ?? this.WarehouseLocation;
            }

            // Cash is resolved first because its name is what the check and card descriptions also
            // take, even when those tenders already had another location.
            this.CreatePayment().Cash.StoreLocationDescription = defaultStoreLocationText;

            if (!CreatePayment().Check.StoreLocation.HasValue)
            {
                var defaultStoreLocation = OtherLocations?.FirstOrDefault(c => c.Default == true);

                this.CreatePayment().Check.StoreLocation = defaultStoreLocation?.ToStoreLocationDto() ?? this.WarehouseLocation;
            }

            this.CreatePayment().Check.StoreLocationDescription = defaultStoreLocationText;

            if (!CreatePayment().CreditCard.StoreLocation.HasValue)
            {
                var defaultStoreLocation = OtherLocations?.FirstOrDefault(c => c.Default == true);

                this.CreatePayment().CreditCard.StoreLocation = defaultStoreLocation?.ToStoreLocationDto() ?? this.WarehouseLocation;
            }

            this.CreatePayment().CreditCard.StoreLocationDescription = defaultStoreLocationText;

            return true;
        }

        /// <summary>
        /// Example: a balance of 180 and a payment of 150 give 30; the result is negative when the
        /// payment exceeds the balance.
        /// </summary>
        public decimal CalculateWriteOffAmount(decimal paymentAmount)
        {
            return BalanceAmount - paymentAmount;
        }

        #endregion

        #region Interface members: ISelectableParentViewModel

        /// <summary>
        /// Called by the rows when their selection changes. While InitPaymentData is running the
        /// recalculation is skipped, so setting up the panel does not trigger it again.
        /// </summary>
        public async void SelectionChanged()
        {
            this.IsBusy = true;

            if (!isInitialization)
            {
                await RaiseProcessPaymentConvertedCommand();
                UpdateTotal();
            }

            this.IsBusy = false;
        }

        #endregion

        #region Interface members: ISyncEntityViewModel

        /// <summary>
        /// Only changes that name the customer-location service reload the cached locations;
        /// anything else returns false untouched.
        /// </summary>
        public async Task<bool> TrySync(AggregateClosure changes)
        {
            return await this.TrySyncCacheData<ICustomerOtherLocation, CustomerOtherLocationFilter,
                    CustomerOtherLocationModel, CustomerOtherLocationChanges>(ApiClient.ServiceClientName.CustomerOtherLocationChanges,
                this.customerOtherLocations, changes);
        }

        #endregion

        /// <summary>
        /// Reads the credit tender of the panel without a null check, so it needs the panel to be
        /// set up.
        /// </summary>
        public decimal? CreditPayment
        {
            get { return CreatePayment().CreditPayment.Amount; }
        }

        #region Properties

        #region Property OutstandingBalance

        /// <summary>
        /// A real change also raises OutstandingBalanceIsChanged. That flag stays true until
        /// someone sets it back to false.
        /// </summary>
        private decimal? _OutstandingBalance = default(decimal?);
        /// <summary>Gets the OutstandingBalance property.</summary>
        public decimal? OutstandingBalance
        {
            get { return _OutstandingBalance; }
            private set
            {
                if (object.Equals(_OutstandingBalance, value) == false)
                {
                    _OutstandingBalance = value;
                    OnPropertyChanged();
                    OutstandingBalanceIsChanged = true;
                }
            }
        }
        #endregion
        #region Property OutstandingBalanceIsChanged

        private bool _OutstandingBalanceIsChanged = default(bool);
        /// <summary>Gets the OutstandingBalanceIsChanged property.</summary>
        public bool OutstandingBalanceIsChanged
        {
            get { return _OutstandingBalanceIsChanged; }
            set
            {
                if (object.Equals(_OutstandingBalanceIsChanged, value) == false)
                {
                    _OutstandingBalanceIsChanged = value;
                    OnPropertyChanged();
                }
            }
        }

        #endregion

        #region Method: SetOutstandingBalance

        /// <summary>
        /// Setting an equal value leaves both the balance and the change flag as they were.
        /// </summary>
        public void SetOutstandingBalance(decimal? outstandingBalance)
        {
            this.OutstandingBalance = outstandingBalance;
        }

        #endregion

        #endregion

        #region Interface members: IInvoiceListViewModel

        /// <summary>
        /// The parameter is "start.end", with both indices inclusive. Example: "2.4" clears every
        /// row, then sets rows 2, 3 and 4. A parameter without a dot, with non-numeric parts or
        /// with an index past the end of Items throws. SetSelection does not notify the parent, so
        /// the recalculation runs once afterwards.
        /// </summary>
        public new async void SelectRange(object parameter, bool select)
        {
            Items.ForEach(x => x.SetSelection(false));
            var splits = ((string)parameter).Split('.');

            int startIndex = int.Parse(splits[0]);
            int endIndex = int.Parse(splits[1]);

            for (var index = startIndex; index <= endIndex; index++)
            {
                Items[index].SetSelection(select);
            }
            _selectAll = false;
            RaiseProcessPaymentConvertedCommand();
        }

        public bool IsCustomer
        {
            get { return this.OrderType == null || this.OrderType == OrderType.Customer; }
        }

        public bool IsVendor
        {
            get { return this.OrderType == OrderType.Vendor; }
        }

        public bool IsTruckingTarget
        {
            get { return this.OrderType == OrderType.TruckingTarget; }
        }

        public bool CanEditCustomer { get; protected set; }

        /// <summary>
        /// Accepts any id and returns true with no other effect.
        /// </summary>
        public bool SelectParentById(long id)
        {
            return true;
        }

        #endregion

        #region Checkbox list

        /// <summary>
        /// The parameter is a row id as text. With no Items or an unparseable id nothing happens.
        /// Only the first row with that id is changed, whatever its type, and its payment is reset
        /// to zero.
        /// </summary>
        public void CheckboxListToggleItem(object parameter, bool value)
        {
            if (Items == null)
            {
                return;
            }

            long id;

            if (!long.TryParse((string)parameter, out id))
            {
                return;
            }

            var item = Items.OfType<InvoiceBulkPaymentsItemViewModel>().FirstOrDefault(it => it.Id == id);
            item?.SetSelection(value);
            item?.SetPayment(0, 0);
        }

        /// <summary>
        /// Unlike the single toggle, this assumes Items is set. Every row is selected or cleared
        /// and has its payment reset to zero.
        /// </summary>
        public void CheckboxListSetAll(bool value)
        {
            Items.ForEach(x =>
            {
                x.SetSelection(value);
                x.SetPayment(0, 0);
            });
        }

        #endregion

        /// <summary>
        /// Always reports true.
        /// </summary>
        public async Task<bool> CheckForDueInSomeMonthList()
        {
            return true;
        }

        #region Event handlers

        /// <summary>
        /// Rebuilds the key map after every change to the list, so lookups by key follow the
        /// current rows.
        /// </summary>
        private async void InvoiceBulkPaymentsViewModel_SelectableListChanged(object sender, OMS.Core.Base.Events.GenericEventArgs<IList<InvoiceBulkPaymentsItemViewModel>> e)
        {
            AssignItemKeys();
        }

        #endregion

        #region Interface members: IEditableWriteOffViewModel

        public bool HasError { get; private set; }

        public bool CanWriteOffError { get; private set; }

        public void RecalculatePayments()
        {
            // true is passed through to the recalculation as skipItemCredits.
            RecalculatePayments(true);
        }

        #endregion

        /// <summary>
        /// Customer credit found in SetModelCustomer, added to the page balance when the payment is
        /// initialized.
        /// </summary>
        private decimal creditAmount;
        /// <summary>
        /// Sum of open balances from UpdateBalanceWithCurrentPage; it is separate from
        /// _balanceAmount, which backs BalanceAmount.
        /// </summary>
        private decimal balanceAmount;
        /// <summary>
        /// True only while InitPaymentData runs; SelectionChanged skips its recalculation in that
        /// window.
        /// </summary>
        private bool isInitialization;
        private decimal _balanceAmount;
        private OrderType _orderType;
        private readonly List<CustomerOtherLocationModel> customerOtherLocations = new List<CustomerOtherLocationModel>();
        /// <summary>
        /// Rows keyed by id and type; AssignItemKeys fills it.
        /// </summary>
        private readonly Dictionary<(long?, BusinessObjectType), InvoiceBulkPaymentsItemViewModel> _itemsByKey =
            new Dictionary<(long?, BusinessObjectType), InvoiceBulkPaymentsItemViewModel>();

        /// <summary>
        /// Whose orders are paid: a customer's (also when unset), a vendor's or a trucking target's.
        /// </summary>
        public OrderType OrderType
        {
            get => _orderType;
            set
            {
                // Every derived role flag is announced too, because each depends on this value
                // alone.
                _orderType = value;
                RaisePropertyChanged(nameof(OrderType));
                RaisePropertyChanged(nameof(IsCustomer));
                RaisePropertyChanged(nameof(IsVendor));
                RaisePropertyChanged(nameof(IsTruckingTarget));
            }
        }

        /// <summary>
        /// The balance the payment is taken against, set when the payment is initialized.
        /// </summary>
        public decimal BalanceAmount
        {
            get => _balanceAmount;
            private set
            {
                _balanceAmount = value;
                RaisePropertyChanged(nameof(BalanceAmount));
            }
        }

        /// <summary>
        /// The customer's locations a tender can be taken at; the default one comes first in use.
        /// </summary>
        public IList<CustomerOtherLocationModel> OtherLocations => customerOtherLocations;

        /// <summary>
        /// The payment's own warehouse as a store location, or null when none is chosen.
        /// </summary>
        public StoreLocationDto? WarehouseLocation
        {
            get
            {
                var warehouse = PaymentPanel?.PaymentViewModel?.Warehouse;
                // Null when there is no panel, no warehouse, or a warehouse without an id.
                return warehouse?.Id != null ? new StoreLocationDto(warehouse.Id.Value, warehouse.Name) : (StoreLocationDto?)null;
            }
        }

        /// <summary>
        /// The description each tender's store location is shown with: the cash tender's location.
        /// </summary>
        private string defaultStoreLocationText => CreatePayment()?.Cash.StoreLocation?.Name;

        /// <summary>
        /// The tenders of the payment panel, one of each kind, or null before the panel is set up.
        /// </summary>
        private InvoiceBulkPaymentTenders CreatePayment()
        {
            // A new wrapper on every call; the tender state itself lives in the panel view model.
            var payment = PaymentPanel?.PaymentViewModel;
            return payment == null ? null : new InvoiceBulkPaymentTenders(payment);
        }

        /// <summary>
        /// Takes the amount entered as the payment as cash, the other tenders cleared; a null or zero
        /// amount clears them all.
        /// </summary>
        private void PaymentChanged(decimal? value)
        {
            var payment = PaymentPanel?.PaymentViewModel;
            if (payment == null)
            {
                return;
            }

            // Clearing touches only the tenders that stand; a cash tender is created only for an
            // amount to take.
            payment.Checks.ForEach(x => x.Amount = 0);
            payment.Cards.ForEach(x => x.Amount = 0);
            payment.Cash.ForEach(x => x.Amount = 0);
            // Example: with 75 entered, every existing tender goes to 0 and the cash tender from
            // AddCash takes 75. The panel total is then updated before Payment is announced.
            if (value.GetValueOrDefault() != 0)
            {
                CreatePayment().AddCash().Amount = value.Value;
            }

            payment.UpdateTotal(false);
            RaisePropertyChanged(nameof(Payment));
        }

        /// <summary>
        /// Selects the customer as a trucking target whose orders are paid.
        /// </summary>
        private async Task<bool> SetModelCustomerTruckingTarget(CustomerShortDto customer)
        {
            // Set before the shared setup so the role flags already read trucking target when the
            // list is refreshed.
            OrderType = OrderType.TruckingTarget;
            return await SetModelCustomerCore(customer);
        }

        /// <summary>
        /// Before the customer changes, offers to save the payment entered and not saved yet.
        /// </summary>
        private async Task AskForPayment()
        {
            // Nothing is asked when the payment is already saved, nothing was entered, or it
            // cannot be saved. Answering No leaves the amounts for SetModelCustomerCore to clear.
            if (PaymentId.HasValue || Payment.GetValueOrDefault() == 0 || !CanSavePayment())
            {
                return;
            }

            if (_messageDialog.Show(Resources.Dictionary.m_saveEnteredPaymentBeforeChangingCustomer, MessageType.Question, System.Windows.MessageBoxButton.YesNo) == System.Windows.MessageBoxResult.Yes)
            {
                await SavePayment();
            }
        }

        /// <summary>
        /// The customer's credit that can be applied to the payment.
        /// </summary>
        private decimal CheckCredit()
        {
            return AvailableCredits;
        }

        /// <summary>
        /// Takes the balance from the open orders of the current page: the selected ones, or all of
        /// them when none is selected or allItems is set.
        /// </summary>
        private Task UpdateBalanceWithCurrentPage(bool allItems)
        {
            // Example: open balances 100, 40 and 60 with only the 40 row selected give 40. With
            // allItems set, or with no row selected, they give 200. The work is synchronous, so a
            // completed task is returned.
            var items = Items?.ToList() ?? new List<InvoiceBulkPaymentsItemViewModel>();
            var selected = items.Where(x => x.Selected).ToList();
            balanceAmount = (allItems || !selected.Any() ? items : selected).Sum(x => x.OpenBalance);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Sets the balance the payment is taken against and initializes the payment panel.
        /// </summary>
        private async Task InitPaymentData(IPaymentInitializationData data)
        {
            // The finally block clears the flag even when InitPayment throws, so later selection
            // changes are not skipped for good.
            isInitialization = true;
            try
            {
                // Null data sets a balance of 0.
                BalanceAmount = data?.BalanceAmount ?? 0;
                await InitPayment();
            }
            finally
            {
                isInitialization = false;
            }
        }

        /// <summary>
        /// After credits were applied, takes them off the credit panel and refreshes the totals and
        /// the commands.
        /// </summary>
        private void RaiseAppliedCreditCommand()
        {
            CheckApplyedCredit();
            UpdateTotal();
            RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Recalculates the payments over the selected orders after the selection or the amounts
        /// changed.
        /// </summary>
        private Task RaiseProcessPaymentConvertedCommand()
        {
            RecalculatePayments(false);
            RaiseCanExecuteChanged();
            return Task.CompletedTask;
        }

        /// <summary>
        /// Makes the customer the selected one and loads its locations; false when it was not taken.
        /// </summary>
        private async Task<bool> SetCustomerProperties(CustomerShortDto customer)
        {
            // The saved-customer handler may decline the change, so success is judged by comparing
            // ids afterwards. A null customer with none selected compares equal and passes.
            await OnSavedCustomerChanged(customer);
            if (SelectedCustomer?.Id != customer?.Id)
            {
                return false;
            }

            await LoadCustomerOtherLocations();
            return true;
        }

        /// <summary>
        /// A customer on hold is refused, as the point of sale refuses it.
        /// </summary>
        private async Task<bool> CheckCustomerOnHold()
        {
            var customer = SelectedCustomer;
            // With no customer there is nothing to check, so it is let through.
            if (customer?.Id == null)
            {
                return true;
            }

            var customerHoldOnInfo = await _customerService.GetSaleOrderHoldOnStatusAsync(customer.Id.Value, 0);
            if (customerHoldOnInfo?.IsOnHold == true)
            {
                _messageDialog.Show(string.Format(Resources.Dictionary.m_OnHoldCannotBeOperatedUntill, customer.Name, customerHoldOnInfo.FormattedHoldOnDate), MessageType.Warning);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Loads the customer's credit cards for the payment; null when there is no customer.
        /// </summary>
        private async Task<bool?> GetCustomerCreditCardInfoCore()
        {
            // Null rather than false, so GetCustomerCreditCardInfo falls back to the cards already
            // on the panel.
            if (SelectedCustomer?.Id == null)
            {
                return null;
            }

            var cards = await _customerService.SearchCreditCards(new OMS.Models.Shared.Filter.CustomerCreditCardFilter
            {
                CustomerId = SelectedCustomer.Id,
                IsForPayment = true,
                WarehouseId = GetWarehouseId()
            });
            IsCustomerHasSingleCreditCard = cards?.Count == 1;
            return cards?.Any() == true;
        }

        /// <summary>
        /// Reads the cards the payment panel already holds.
        /// </summary>
        private Task<bool> GetCustomerCreditCardInfoFromSuspendable()
        {
            var cards = PaymentPanel?.PaymentViewModel?.Cards;
            IsCustomerHasSingleCreditCard = cards?.Count == 1;
            return Task.FromResult(cards?.Any() == true);
        }

        /// <summary>
        /// The company's locations, each a location the customer's tenders can be taken at; the
        /// default warehouse is the default location.
        /// </summary>
        private async Task<IList<CustomerOtherLocationModel>> LoadCustomerOtherLocationModels()
        {
            var settings = await _companySettingsProvider.Get();
            // The second argument is the negation of the company's
            // ShowWarehouseTypeStoreInStoreDropdown setting. Warehouses without an id are dropped,
            // and IsDefault becomes the location's Default flag.
            var warehouses = await _warehouseService.Search(new OMS.Domain.Models.Filter.SearchFilterModel().GetNameFilter(), !settings.ShowWarehouseTypeStoreInStoreDropdown);
            return (warehouses ?? new List<WarehouseDto>())
                .Where(x => x.Id.HasValue)
                .Select(x => new CustomerOtherLocationModel { Id = x.Id, Name = x.Name, Default = x.IsDefault, CustomerId = SelectedCustomer?.Id })
                .ToList();
        }

        private async Task LoadCustomerOtherLocations()
        {
            var locations = await LoadCustomerOtherLocationModels();
            // Cleared only after loading finishes, so the old locations remain while the load is
            // awaited.
            customerOtherLocations.Clear();
            customerOtherLocations.AddRange(locations);
        }

        /// <summary>
        /// Reloads the cached locations when the changes name their service; true when it did.
        /// </summary>
        private async Task<bool> TrySyncCacheData<TEntity, TFilter, TModel, TChanges>(string serviceClientName, IList<TModel> cache, AggregateClosure changes)
            where TModel : TEntity
        {
            // A null change set counts as no match.
            if (changes == null || !changes.Contains(serviceClientName))
            {
                return false;
            }

            var locations = await LoadCustomerOtherLocationModels();
            cache.Clear();
            // In the one call from TrySync, TModel is CustomerOtherLocationModel, so every loaded
            // location passes the type filter.
            foreach (var location in locations.OfType<TModel>())
            {
                cache.Add(location);
            }

            return true;
        }

        /// <summary>
        /// Keys the rows by id and type, so a row can be found by its key.
        /// </summary>
        private void AssignItemKeys()
        {
            // Rows sharing an id and type collapse to the last one, since the indexer overwrites
            // earlier entries.
            _itemsByKey.Clear();
            foreach (var item in Items ?? Enumerable.Empty<InvoiceBulkPaymentsItemViewModel>())
            {
                _itemsByKey[(item.Id, item.Type)] = item;
            }
        }
    }
}
