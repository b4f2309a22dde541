/*
 * Dialog view model for creating, editing or looking up a voucher, driven by the Id, SearchMode
 * and CustomerId values read from ViewParams before InitializeInternal loads the voucher and picks
 * a default warehouse. Entering a number branches in the Number setter: a scanned value goes to
 * SearchByNumber, which in search mode loads the matching voucher's balance, warehouse and
 * transactions. A typed value goes to ValidateNumberUnique, whose asynchronous answer sets
 * IsNumberUnique, re-runs Number's validation and refreshes which commands can execute. The save
 * and bulk-create commands open VoucherBulkCreateDialog and close the hosting dialog with a list
 * of ids, while CloseDialog closes it with null. Warehouses are loaded page by page through
 * SearchWarehouses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using OMS.Attributes;
using OMS.Core.Providers;
using OMS.Helpers.Report;
using OMS.Models;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Vouchers;
using OMS.Models.Shared.Warehouse;
using OMS.Remote.Services;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Orders.SaleOrder;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Models;
using OMS.UserControls.Orders.SaleOrder.PointOfSale.Vouchers;
using OMS.Utils;
using OMS.Utils.Extensions;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Enums;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Core.Settings;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.SaleOrders;
using OMS.Models.Shared.Customer;
using OMS.ViewModels.SaleOrder.PointOfSale.Models;
using OMS.Domain.Models.Address;
using OMS.Domain.Models.OrderDescription;
using OMS.Domain.Models.Note;
using OMS.Shared.Common.Models.Address;
using OMS.Models.Shared.Enums;
using OMS.Models.Shared.SaleOrder.Return;

namespace OMS.ViewModels.SaleOrder.PointOfSale.Vouchers
{
    public partial class VoucherViewModel : ValidationViewModel
    {
        private readonly VoucherService _voucherService;
        private readonly SaleOrderPrintService _saleOrderPrintService;
        private readonly SaleOrderService _saleOrderService;
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        private readonly WarehouseService _warehouseService;
        private readonly CompanySettingsProvider _companySettingsProvider;
        /// <summary>
        /// Created in the constructor and never replaced, because Transactions only exposes a
        /// getter; every load clears and refills it in place, so bindings keep the same collection.
        /// </summary>
        private ObservableRangeCollection<VoucherTransactionDto> _transactions;
        private string _number;
        private decimal? _amount;
        private bool _isNumberUnique;
        private DateTime? _expirationDate;
        private VoucherTransactionDto _selectedTransaction;
        private bool _numberFocused;
        private bool _amountFocused;
        private decimal? _balance;
        private WarehouseDto _selectedWarehouse;
        /// <summary>
        /// Null until the first warehouse search, which replaces it on the first page and appends
        /// to it on later pages.
        /// </summary>
        private ObservableRangeCollection<WarehouseDto> _warehouses;

        public VoucherViewModel(IValidationManager validationManager, NavigationManager navigationManager,
            Messenger messenger, ViewParams viewParams,
            VoucherService voucherService, SaleOrderPrintService saleOrderPrintService,
            SaleOrderService saleOrderService, ITransactionNavigationHelper transactionNavigationHelper,
            WarehouseService warehouseService, CompanySettingsProvider companySettingsProvider
        ) : base(validationManager, navigationManager, messenger, viewParams)
        {
            _voucherService = voucherService;
            _saleOrderPrintService = saleOrderPrintService;
            _saleOrderService = saleOrderService;
            _transactionNavigationHelper = transactionNavigationHelper;
            _warehouseService = warehouseService;
            _companySettingsProvider = companySettingsProvider;
            _transactions = new ObservableRangeCollection<VoucherTransactionDto>();
        }

        /// <summary>
        /// Save stays disabled while validation errors exist; the IsNumberUnique setter calls
        /// RaiseCanExecuteChanged, so each uniqueness result re-evaluates it.
        /// </summary>
        public DelegateCommand SaveCommand => GetCommand<DelegateCommand, BaseDialogContent>(() => SaveCommand, Save, CanSave);

        public DelegateCommand BulkCreateCommand =>
            GetCommand<DelegateCommand, BaseDialogContent>(() => BulkCreateCommand, BulkCreate);

        public DelegateCommand CloseDialogCommand =>
            GetCommand<DelegateCommand, BaseDialogContent>(() => CloseDialogCommand, CloseDialog);

        public DelegateCommand PrintSalesReceiptCommand => GetCommand<DelegateCommand>(() => PrintSalesReceiptCommand, PrintSalesReceipt, CanPrintSalesReceipt);

        public DelegateCommand GenerateNumberCommand => GetCommand<DelegateCommand>(() => GenerateNumberCommand, GenerateNumber, CanGenerateNumber);

        public DelegateCommand OpenOrderCommand =>
            GetCommand<DelegateCommand, INameModel>(() => OpenOrderCommand, OpenOrder, CanOpenOrder);

        public AsyncDelegateCommand<SearchFilterModel> SearchWarehouseByNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchWarehouseByNameCommand, SearchWarehouses);

        public bool NumberFocused { get => _numberFocused; set { _numberFocused = value; RaisePropertyChanged(() => NumberFocused); } }

        public bool AmountFocused { get => _amountFocused; set { _amountFocused = value; RaisePropertyChanged(() => AmountFocused); } }

        public bool SearchMode { get; set; }

        public long? Id { get; set; }

        public long? CustomerId { get; set; }

        [ActionRule(Action = nameof(ValidateExpirationDate), ErrorMessage = "The Expired Date must be equal or greatest than Creating Voucher Date", IsEnableValidationProperty = "IsExpirationDateChanged")]
        public DateTime? ExpirationDate { get => _expirationDate; set => SetProperty(() => ExpirationDate, ref _expirationDate, value); }

        public VoucherTransactionDto SelectedTransaction { get => _selectedTransaction; }

        /// <summary>
        /// The ServerUniqueRule on Number reads this flag, so setting it re-validates Number; the
        /// value arrives asynchronously from ValidateNumberUnique.
        /// </summary>
        public bool IsNumberUnique { get => _isNumberUnique; set { _isNumberUnique = value; RaisePropertyChanged(() => IsNumberUnique); Validate(() => Number); RaiseCanExecuteChanged(); } }

        public bool DisableAmountValidation
        {
            get
            {
                // True for an existing voucher opened outside search mode: Id 5 with SearchMode
                // false gives true, Id 5 in search mode gives false, and no Id gives false.
                return Id.HasValue && !SearchMode;
            }
        }

        [RequiredRule(Order = 0)]
        [ServerUniqueRule(Order = 1, IsUniqueProperty = nameof(IsNumberUnique), ErrorMessage = "Number is not unique.")]
        [StringLengthRule(100, Order = 2)]
        public string Number
        {
            get => _number;
            set
            {
                // A scanned value (ending in a line break) looks the voucher up; a typed one is checked for uniqueness.
                if (SetProperty(() => Number, ref _number, value))
                {
                    // Nothing runs unless SetProperty reports a change.
                    if (ItemSearchHelper.CheckScanValue(value, out _)) SearchByNumber(value); else ValidateNumberUnique();
                }
            }
        }

        public decimal? Balance { get => _balance; set { _balance = value; RaisePropertyChanged(() => Balance); } }


        /// <summary>
        /// The generated number goes through the Number setter, so it takes the same
        /// scan-or-uniqueness path as typed input.
        /// </summary>
        private async void GenerateNumber()
        {
            Number = await _voucherService.GenerateNumber();
        }

        private bool CanGenerateNumber()
        {
            // Numbers can only be generated for a voucher that has no Id yet.
            return !Id.HasValue;
        }

        public decimal? Amount { get => _amount; set { _amount = value; RaisePropertyChanged(() => Amount); } }

        public ObservableRangeCollection<VoucherTransactionDto> Transactions { get => _transactions; }

        public ObservableRangeCollection<WarehouseDto> Warehouses { get => _warehouses; set { _warehouses = value; RaisePropertyChanged(() => Warehouses); } }

        public WarehouseDto SelectedWarehouse { get => _selectedWarehouse; set { _selectedWarehouse = value; RaisePropertyChanged(() => SelectedWarehouse); } }


        private IList<VoucherTransactionDto> MapTransactions(IList<VoucherTransactionDto> list)
        {
            return list;
        }

        /// <summary>
        /// Opens a specific order when clicking on it
        /// </summary>
        private void OpenOrder(INameModel model)
        {
            // CanOpenOrder keeps this from running unless model.Id has a value.
            _transactionNavigationHelper.OpenTransaction(BusinessObjectType.SaleOrder, model.Id, null, null);
        }

        private bool CanOpenOrder(INameModel model)
        {
            if (model == null)
            {
                return false;
            }

            return model.Id.HasValue;
        }

        private async Task<long> SaveInternal()
        {
            // Takes the first id from the dialog result; a null result and an empty list both give
            // 0.
            return (await new DialogControl<IList<long>>(typeof(VoucherBulkCreateDialog)).ShowDialog<object>(message: "Bulk create"))?.FirstOrDefault() ?? 0;
        }

        private async void PrintSalesReceipt()
        {
            // CanPrintSalesReceipt keeps this off until Id is set; if the sale order lookup
            // returns null, nothing is printed.
            var saleOrder = await _saleOrderService.Get(Id.GetValueOrDefault());

            if (saleOrder is null)
            {
                return;
            }

            await _saleOrderPrintService.PrintSaleOrderReceiptReport(null, saleOrder, saleOrder.OrderItems, isPos: true);
        }

        /// <summary>
        /// A receipt can be printed only for a voucher that is already stored.
        /// </summary>
        private bool CanPrintSalesReceipt() => Id.HasValue;

        /// <summary>
        /// Searches for a specific voucher by its number
        /// </summary>
        private async void SearchByNumber(string number)
        {
            // Both guards return before any state changes, so an empty or non-scan value leaves
            // the form as it was.
            if (string.IsNullOrEmpty(number))
            {
                return;
            }

            if (!ItemSearchHelper.CheckScanValue(number, out string value))
            {
                return;
            }

            // Writes the backing field directly, so the setter's scan branch is skipped, and shows
            // the value returned by CheckScanValue right away.
            _number = value;
            RaisePropertyChanged(() => Number);

            if (SearchMode)
            {
                // Only search mode loads a voucher; if nothing matches, Id becomes null, Balance
                // becomes 0, the warehouse becomes null and the old transactions are cleared
                // below.
                var voucher = await _voucherService.GetByNumber(value);
                Id = voucher?.Id;
                Balance = voucher?.Amount ?? 0;
                SelectedWarehouse = voucher?.Warehouse;

                // Uses the stored voucher number when there is one; otherwise it strips one
                // trailing Environment.NewLine from the raw input, e.g. with "\r\n" as the
                // newline, "A100\r\n" (6 chars) becomes Substring(0, 4) = "A100".
                var voucherNumber = string.IsNullOrEmpty(voucher?.Number)
                    ? number.EndsWith(Environment.NewLine)
                    ? number.Substring(0, number.Length - Environment.NewLine.Length)
                    : number
                    : voucher.Number;

                // Assigning through the setter runs its change handling again for the final
                // number.
                Number = voucherNumber;
                Transactions.Clear();

                if (voucher?.Transactions?.Count > 0)
                {
                    Transactions.AddRange(voucher.Transactions);
                }
            }

            // After each accepted scan, focus moves from the number box to the amount box.
            NumberFocused = false;
            AmountFocused = true;

            // Re-checks uniqueness against the possibly updated Id, then announces Id, whose
            // auto-property setter raises no notification.
            ValidateNumberUnique();
            RaisePropertyChanged(() => Id);
        }

        private async void BulkCreate(BaseDialogContent content)
        {
            // The current form values are stored in ViewParams under these keys before the bulk
            // dialog opens.
            ViewParams["ExpirationDate"] = ExpirationDate;
            ViewParams["Amount"] = Amount;
            ViewParams["Warehouse"] = SelectedWarehouse;
            ViewParams["CustomerId"] = CustomerId;
            var result = await new DialogControl<IList<long>>(typeof(VoucherBulkCreateDialog))
                .ShowDialog<object>(null, "Multiple Vouchers", null, true, false, null);

            // A null result leaves this dialog open; otherwise the ids from the bulk dialog become
            // this dialog's result.
            if (result is null)
            {
                return;
            }

            content?.DialogContainer.SetResult(result);
        }

        private async void Save(BaseDialogContent content)
        {
            // Always closes with a one-element list, which is [0] when SaveInternal got nothing
            // back.
            var id = await SaveInternal();

            content?.DialogContainer.SetResult(new List<long> { id });
        }

        private bool CanSave(BaseDialogContent content)
        {
            return !HasErrors;
        }

        private void CloseDialog(BaseDialogContent content)
        {
            // Closes with a null result, the same value BulkCreate treats as no result from its
            // own dialog.
            content?.DialogContainer.SetResult(null);
        }

        private async void ValidateNumberUnique()
        {
            // An empty number counts as unique; the RequiredRule on Number covers that case.
            if (string.IsNullOrEmpty(Number))
            {
                IsNumberUnique = true;
                return;
            }

            // The current Id is sent together with the number being checked.
            IsNumberUnique = await _voucherService.NumberUnique(Number, Id);
        }

        protected override void InitViewParamsInternal()
        {
            // The keys are the property names; these values must be in place before
            // InitializeInternal, which loads by Id.
            Id = ViewParams.Get<long?>(nameof(Id));
            SearchMode = ViewParams.Get<bool>(nameof(SearchMode));
            CustomerId = ViewParams.Get<long?>(nameof(CustomerId));
        }

        protected override async Task<bool> InitializeInternal()
        {
            // With no Id this requests id 0; when a voucher comes back, the form is filled the
            // same way SearchByNumber fills it.
            var model = await _voucherService.Get(Id.GetValueOrDefault());

            if (model is not null)
            {
                var voucher = model;
                Id = voucher?.Id;
                Balance = voucher?.Amount ?? 0;
                SelectedWarehouse = voucher?.Warehouse;

                // This is the same number fallback as in SearchByNumber, but applied to the
                // current Number value rather than to the scanned input.
                var voucherNumber = string.IsNullOrEmpty(voucher?.Number)
                    ? Number.EndsWith(Environment.NewLine)
                        ? Number.Substring(0, Number.Length - Environment.NewLine.Length)
                        : Number
                    : voucher.Number;

                Number = voucherNumber;

                Transactions.Clear();

                if (voucher?.Transactions?.Count > 0)
                {
                    Transactions.AddRange(voucher.Transactions);
                }

                NumberFocused = false;
                AmountFocused = true;

            }

            // Runs when no voucher was loaded and also when the loaded voucher has no warehouse;
            // an unset DefaultWarehouseId falls back to 0.
            if (SelectedWarehouse is null)
            {
                var settings = await _companySettingsProvider.Get();
                var warehouse = await _warehouseService.Get(settings.DefaultWarehouseId.GetValueOrDefault());

                SelectedWarehouse = warehouse;
            }

            return await base.InitializeInternal();
        }

        private async Task<bool> SearchWarehouses(SearchFilterModel filter)
        {
            // Materialized once, so the same array feeds both the collection and the Any check.
            var items = (await _warehouseService.Search(filter.GetNameFilter())).ToArray();

            // Skip 0 marks a new search and replaces the list; later pages, e.g. Skip 20, are
            // appended.
            if (filter.Skip == 0)
            {
                Warehouses = new(items);
            }
            else
            {
                Warehouses.AddRange(items);
            }

            return items.Any();
        }

        private bool ValidateExpirationDate()
        {
            // Only Add mode checks a set date, which must be today or later: yesterday fails,
            // today passes, and a null date or any other view mode passes.
            if (ViewMode == ViewMode.Add)
            {
                if (ExpirationDate.HasValue)
                {
                    return ExpirationDate.Value >= DateTime.Today;
                }

                return true;
            }
            return true;
        }
    }
}
