/*
 * Drives a gift card edit dialog. It loads a card by Id, or in search mode looks one up by a
 * scanned number, then keeps the number's uniqueness checked against a caller-supplied list and
 * the server. It saves, reopens, bulk-creates or deletes cards through the gift card service. View
 * parameters (Id, SearchMode, ExistingNumbers) are read before InitializeInternal fills the fields
 * from them. Each finishing command hands the dialog container either a list of save results or
 * null. Transactions of the card are listed, and the selected one's sale order can be opened or
 * its receipt printed.
 */
using MireDex.Client.Commands;
using OMS.Attributes;
using OMS.Client.Data.Entities;
using OMS.Core.Base.Offline;
using OMS.Core.Providers;
using OMS.Domain.Models.Filter;
using OMS.Helpers.Report;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.GiftCards;
using OMS.Models.Shared.Warehouse;
using OMS.Remote.Services;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Orders.SaleOrder;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Models;
using OMS.UserControls.Orders.SaleOrder.PointOfSale.GiftCards;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.ViewModels.SaleOrder.PointOfSale.GiftCards
{
    public partial class GiftCardEditViewModel : ValidationViewModel
    {
        private readonly GiftCardService _giftCardService;
        private readonly SaleOrderPrintService _saleOrderPrintService;
        private readonly SaleOrderService _saleOrderService;
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        private readonly WarehouseService _warehouseService;
        private readonly CompanySettingsProvider _companySettingsProvider;
        private readonly MessageDialog _messageDialog;
        private readonly IOfflineManager _offlineManager;

        /// <summary>
        /// Created once in the constructor and never replaced, because Transactions has no setter;
        /// loading and searching only clear it or add to it, so view bindings keep the same
        /// instance.
        /// </summary>
        private ObservableRangeCollection<GiftCardTransactionDto> _transactions;
        private string _number;
        private decimal? _amount;
        private bool _isNumberUnique;
        private bool _active;
        private GiftCardTransactionDto _selectedTransaction;
        private bool _numberFocused;
        private bool _amountFocused;
        private decimal _balance;
        private WarehouseDto _selectedWarehouse;
        private ObservableRangeCollection<WarehouseDto> _warehouses;
        /// <summary>
        /// Offline identifier of the loaded or found card. Together with Id it decides whether a
        /// card already exists when offline, and it is passed to the server uniqueness check.
        /// </summary>
        private long? _offlineId;

        public GiftCardEditViewModel(IValidationManager validationManager,
            NavigationManager navigationManager,
            Messenger messenger,
            MireDex.Client.Utils.ViewParams viewParams,
            GiftCardService giftCardService,
            SaleOrderPrintService saleOrderPrintService,
            SaleOrderService saleOrderService,
            ITransactionNavigationHelper transactionNavigationHelper,
            WarehouseService warehouseService,
            CompanySettingsProvider companySettingsProvider,
            MessageDialog messageDialog,
            IOfflineManager offlineManager) : base(validationManager, navigationManager, messenger, viewParams)
        {
            _giftCardService = giftCardService;
            _saleOrderPrintService = saleOrderPrintService;
            _saleOrderService = saleOrderService;
            _transactionNavigationHelper = transactionNavigationHelper;
            _warehouseService = warehouseService;
            _companySettingsProvider = companySettingsProvider;
            _messageDialog = messageDialog;
            _offlineManager = offlineManager;
            _transactions = new ObservableRangeCollection<GiftCardTransactionDto>();
        }

        #region Commands

        public AsyncDelegateCommand<BaseDialogContent> SaveCommand => GetAsyncCommand(() => SaveCommand, Save, CanSave);
        /// <summary>
        /// Besides having no validation errors, reopening needs an entered Amount; without this
        /// guard SaveInternal would send 0.
        /// </summary>
        public AsyncDelegateCommand<BaseDialogContent> ReopenCommand => GetAsyncCommand(() => ReopenCommand, Reopen, obj => CanSave(obj) && Amount.HasValue);
        public AsyncDelegateCommand<BaseDialogContent> BulkCreateCommand => GetAsyncCommand(() => BulkCreateCommand, BulkCreate);
        public DelegateCommand CloseDialogCommand => GetCommand(() => CloseDialogCommand, CloseDialog);
        public SimpleAsyncDelegateCommand PrintSalesReceiptCommand => GetAsyncCommand(() => PrintSalesReceiptCommand, PrintSalesReceipt, CanPrintSalesReceipt);
        public SimpleAsyncDelegateCommand GenerateNumberCommand => GetAsyncCommand(() => GenerateNumberCommand, GenerateNumber, CanGenerateNumber);
        public DelegateCommand OpenOrderCommand => GetCommand(() => OpenOrderCommand, OpenOrder, CanOpenOrder);
        public AsyncDelegateCommand<BaseDialogContent> DeleteGiftCardCommand => GetAsyncCommand<AsyncDelegateCommand<BaseDialogContent>, BaseDialogContent>(() => DeleteGiftCardCommand, DeleteGiftCard, CanDeleteGiftCard);
        public AsyncDelegateCommand<SearchFilterModel> SearchWarehouseByNameCommand => GetAsyncCommand(() => SearchWarehouseByNameCommand, SearchWarehouses);
        #endregion

        public bool NumberFocused { get => _numberFocused; set => _numberFocused = value; }

        public bool AmountFocused { get => _amountFocused; set => _amountFocused = value; }

        public bool SearchMode { get; set; }

        public long? Id { get; set; }

        public GiftCardTransactionDto SelectedTransaction => _selectedTransaction;
        /// <summary>
        /// Setting this flag reruns validation of Number, whose ServerUniqueRule reads it through
        /// IsUniqueProperty, and refreshes command states so Save follows the new HasErrors value.
        /// </summary>
        public bool IsNumberUnique { get => _isNumberUnique; set { _isNumberUnique = value; Validate(() => Number); RaiseCanExecuteChanged(); } }
        public bool Active { get => _active; set => _active = value; }

        /// <summary>
        /// Amount is required for new cards and in search mode; for a card opened by Id in normal
        /// mode this is true and the RequiredRule on Amount is switched off.
        /// </summary>
        public bool DisableAmountValidation => Id != null && !SearchMode;

        [RequiredRule(Order = 0)]
        [ServerUniqueRule(Order = 1, ErrorMessage = "Number is not unique.", IsUniqueProperty = nameof(IsNumberUnique))]
        [StringLengthRule(100, Order = 2)]
        public string Number
        {
            get => _number;
            // Only a real change does anything. A value that ItemSearchHelper.CheckScanValue
            // accepts goes to SearchByNumber, and any other value only gets a uniqueness check.
            // The returned task is discarded, so the setter returns before either finishes.
            set { if (SetProperty(() => Number, ref _number, value)) _ = ItemSearchHelper.CheckScanValue(value, out _) ? SearchByNumber(value) : ValidateNumberUnique(); }
        }

        public decimal Balance
        {
            get => _balance;
            set => _balance = value;
        }

        private async Task<bool> GenerateNumber()
        {
            // Assigning through the property sends the generated number down the same
            // search-or-uniqueness path as typed input.
            Number = await _giftCardService.GenerateNumber();
            return true;
        }

        private bool CanGenerateNumber()
        {
            // A number can only be generated while no Id is set, that is, for a new card.
            return Id == null;
        }

        [RequiredRule(Order = 0, IsDisableValidationProperty = nameof(DisableAmountValidation))]
        public decimal? Amount
        {
            get => _amount;
            set => SetProperty(() => Amount, ref _amount, value);
        }

        public ObservableRangeCollection<GiftCardTransactionDto> Transactions
        {
            get => _transactions;
        }

        public ObservableRangeCollection<WarehouseDto> Warehouses
        {
            get => _warehouses;
            set => _warehouses = value;
        }

        public WarehouseDto SelectedWarehouse
        {
            get => _selectedWarehouse;
            set => SetProperty(() => SelectedWarehouse, ref _selectedWarehouse, value);
        }
        public bool CanDelete { get; set; }
        public bool IsOffline { get; set; }

        public List<string> ExistingNumbers { get; set; }

        protected override void InitViewParamsInternal()
        {
            // Missing keys give default values: no Id, search mode off, and a null ExistingNumbers
            // list, which ValidateNumberUnique treats like an empty list.
            Id = ViewParams.Get<long?>("Id");
            SearchMode = ViewParams.Get<bool>("SearchMode");
            ExistingNumbers = ViewParams.Get<List<string>>("ExistingNumbers");
        }

        /// <summary>
        /// A card opened by its Id shows its number, balance, store, state and transactions.
        /// </summary>
        protected override async Task<bool> InitializeInternal()
        {
            if (Id != null)
            {
                // If the service returns null, the null-conditional reads leave Number null,
                // Balance 0, Active false and deletion disabled.
                var card = await _giftCardService.Get(Id);
                _offlineId = card?.OfflineId;
                Number = card?.Number;
                Balance = card?.Amount ?? default;
                SelectedWarehouse = card?.Warehouse;
                Active = card?.Active ?? false;
                CanDelete = card?.CanDelete ?? false;
                // The lifted comparison is false when either the card or its Transactions is null,
                // so AddRange never receives null.
                if (card?.Transactions?.Count > 0)
                {
                    Transactions.AddRange(card.Transactions);
                }
            }

            return await base.InitializeInternal();
        }

        private IList<GiftCardTransactionDto> MapTransactions(IList<GiftCardTransactionDto> list)
        {
            return list;
        }

        private void OpenOrder(INameModel model)
        {
            // The order opened is the one whose Id comes in the command parameter; whether the
            // command is enabled depends only on the selected transaction having a sale order.
            _transactionNavigationHelper.OpenTransaction(BusinessObjectType.SaleOrder, model.Id);
        }

        private bool CanOpenOrder(INameModel model)
        {
            return SelectedTransaction?.SaleOrder != null;
        }

        private bool CanPrintSalesReceipt()
        {
            // The receipt is for the sale order linked to the selected transaction.
            return SelectedTransaction?.SaleOrder != null;
        }

        private async Task<ErrorResultModel<SaveGiftCardResultModel>> SaveInternal(bool reopen)
        {
            // A missing Amount is sent as 0, and the current Active flag and warehouse go with it.
            var dto = new GiftCardDto()
            {
                Id = Id,
                Number = Number,
                Amount = Amount ?? 0,
                Active = Active,
                Warehouse = SelectedWarehouse
            };

            var models = await _giftCardService.Save(dto, reopen);
            // The service returns a list; only its first entry is passed on, or null when the list
            // is empty.
            return models.FirstOrDefault();
        }

        private async Task<bool> PrintSalesReceipt()
        {
            // The busy indicator wraps both loading the full sale order and printing its receipt.
            // SaleOrder is not null here because CanPrintSalesReceipt gates the command.
            Wait(true);
            var order = await _saleOrderService.Get(SelectedTransaction.SaleOrder.Id.Value, OMS.Models.Shared.Enums.OrderLoadType.Default);
            await _saleOrderPrintService.PrintSaleOrderReceiptReport(null, order, order.OrderItems, null, false, 1, false, false);
            Wait(false);
            return true;
        }

        private async Task SearchByNumber(string number)
        {
            // CheckScanValue supplies the normalised number. It is written to the backing field
            // directly, so the Number setter and its search path do not run again here, and the
            // view is told about the change by hand.
            if (!string.IsNullOrEmpty(number) && ItemSearchHelper.CheckScanValue(number, out var newNumber))
            {
                _number = newNumber;
                RaisePropertyChanged(() => Number);

                if (SearchMode)
                {
                    // Only in search mode is the card looked up. A miss clears Id and _offlineId,
                    // zeroes Balance, drops the warehouse and marks the card inactive.
                    var gif = await _giftCardService.GetByNumber(newNumber);
                    Id = gif?.Id;
                    Balance = gif?.Amount ?? default;
                    SelectedWarehouse = gif?.Warehouse;
                    Active = gif?.Active ?? false;
                    _offlineId = gif?.OfflineId;
                    RaisePropertiesChanged(nameof(Balance), nameof(SelectedWarehouse), nameof(Active));
                    // A found card shows its own stored number. Otherwise the typed text is kept
                    // with one trailing newline removed, e.g. scanner input "GC100" followed by
                    // Environment.NewLine becomes "GC100".
                    var initialNumber = string.IsNullOrEmpty(gif?.Number) ?
                        number.EndsWith(Environment.NewLine) ? number.Substring(0, number.Length - Environment.NewLine.Length) : number :
                        gif.Number;
                    // When this value differs from the one stored in the field above, the setter
                    // runs its search-or-check path again.
                    Number = initialNumber;
                    Transactions.Clear();
                    if (gif?.Transactions?.Count > 0)
                    {
                        Transactions.AddRange(gif.Transactions);
                    }
                }
                // After a scan, the focus flags move the cursor from the number field to the
                // amount field.
                NumberFocused = false;
                AmountFocused = true;
                // The check runs after Id and _offlineId are updated, so the server receives the
                // found card's identifiers with the number.
                await ValidateNumberUnique();
                RaisePropertyChanged(() => Id);
            }
        }

        private async Task<bool> BulkCreate(BaseDialogContent content)
        {
            // Amount and warehouse reach the bulk dialog through the shared ViewParams. A null
            // result means that dialog was cancelled, so this dialog stays open; otherwise the
            // bulk results become this dialog's result.
            ViewParams["Amount"] = Amount;
            ViewParams["Warehouse"] = SelectedWarehouse;
            var result = await new DialogControl<IList<ErrorResultModel<SaveGiftCardResultModel>>>(typeof(GiftCardBulkCreateDialog)).ShowDialog<object>(null, "Multiple Gift Cards");
            if (result == null)
            {
                return false;
            }

            content?.DialogContainer.SetResult(result.ToList());
            return true;
        }

        private async Task<bool> Save(BaseDialogContent content)
        {
            // In search mode a save is a reopen. When offline, reopening is refused only if the
            // card already exists, shown by either Id or _offlineId; a new card found by no lookup
            // can still be saved.
            var reopen = SearchMode;
            if (_offlineManager.IsOffline && reopen && (Id != null || _offlineId != null))
            {
                _messageDialog.Show("Refill / reopen Gift Card is not allowed in offline mode.", MessageType.Warning);
                return false;
            }
            var result = await SaveInternal(reopen);
            // The single result is wrapped in a list so the dialog result has the same shape as
            // the list from BulkCreate.
            List<ErrorResultModel<SaveGiftCardResultModel>> models = new() { result };
            content?.DialogContainer.SetResult(models);
            return true;
        }

        private async Task<bool> Reopen(BaseDialogContent content)
        {
            // Unlike Save, the explicit reopen command is refused whenever the app is offline,
            // whether or not the card exists.
            if (_offlineManager.IsOffline)
            {
                _messageDialog.Show("Refill / reopen Gift Card is not allowed in offline mode.", MessageType.Warning);
                return false;
            }
            var result = await SaveInternal(true);
            List<ErrorResultModel<SaveGiftCardResultModel>> models = new() { result };
            content?.DialogContainer.SetResult(models);
            return true;
        }

        private bool CanSave(BaseDialogContent content)
        {
            // Enabling depends on validation errors alone, so while a uniqueness check is still
            // pending the previous state stays until IsNumberUnique is set.
            return !HasErrors;
        }

        private void CloseDialog(BaseDialogContent content)
        {
            // A null result closes the dialog with no saved cards.
            content?.DialogContainer.SetResult(null);
        }

        private async Task ValidateNumberUnique()
        {
            // An empty number counts as unique, so the RequiredRule alone reports it.
            if (string.IsNullOrEmpty(Number))
            {
                IsNumberUnique = true;
                return;
            }
            else if (ExistingNumbers?.Contains(Number) == true)
            {
                IsNumberUnique = false;
                return;
            }
            // Id and _offlineId are passed along with the number to the server check.
            IsNumberUnique = await _giftCardService.NumberUnique(Number, Id, _offlineId);
        }

        private async Task<bool> SearchWarehouses(SearchFilterModel filter)
        {
            var models = await _warehouseService.Search(filter.GetNameFilter());
            var arrModels = models.ToArray();
            // A Skip of 0 starts a new search: the list is replaced and change notification is
            // raised by hand, because the Warehouses setter raises none. Later pages are appended
            // to the existing list.
            if (filter.Skip == 0)
            {
                Warehouses = new ObservableRangeCollection<WarehouseDto>(arrModels);
                RaisePropertyChanged(() => Warehouses);
            }
            else
            {
                Warehouses.AddRange(arrModels);
            }
            // The result is false when the page came back empty.
            return arrModels.Any();
        }

        private bool CanDeleteGiftCard(BaseDialogContent content)
        {
            return CanDelete;
        }

        private async Task<bool> DeleteGiftCard(BaseDialogContent content)
        {
            // Only an explicit No answer cancels the delete; a rejected delete on the server shows
            // an error and keeps the dialog open.
            var msg = _messageDialog.Show(Resources.Dictionary.m_deleteGriftCard, MessageType.Question, System.Windows.MessageBoxButton.YesNo);
            if (msg == System.Windows.MessageBoxResult.No)
            {
                return false;
            }
            if (!await _giftCardService.Delete(Id))
            {
                _messageDialog.Show(Resources.Dictionary.m_canNotDeleteGiftCard, MessageType.Error);
                return false;
            }
            // A successful delete closes the dialog with a null result, the same as CloseDialog.
            content?.DialogContainer.SetResult(null);
            return true;
        }

        private async Task ChangeGiftCardStatus()
        {
            // Without an Id there is no stored card to change. Otherwise the new Active flag is
            // sent to the service, then a GiftCardChanged message carrying the Id and flag is sent
            // so other listeners can update.
            if (Id == null)
            {
                return;
            }
            await _giftCardService.ChangeGiftCardStatus(Id, Active);
            Messenger.Send(EventMessageTypes.GiftCardChanged, new GiftCardDto() { Id = Id, Active = Active });
        }
    }
}
