/*
 * Backs a dialog that creates several vouchers at once, with one row view model per voucher.
 * Setting Qty resizes the row list. The shared Amount, ExpirationDate and SelectedWarehouse are
 * copied into every existing row and into each new row. Removing a row lowers the stored quantity
 * without rebuilding the list. Saving turns every row into a VoucherDto, sends the batch to the
 * voucher service and hands the returned ids back to the dialog as its result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Models.Shared.Vouchers;
using OMS.Remote.Services;
using OMS.Remote.Services.Dictionaries;
using OMS.Models.Shared.Warehouse;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Navigation;
using OMS.Core.Providers;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Validation;
using OMS.Utils;
using System.Linq.Expressions;
using OMS.View.Core.Controls.Dialog;
using OMS.View.Core.Models;

namespace OMS.ViewModels.SaleOrder.PointOfSale.Vouchers
{
    public class VoucherBulkCreateViewModel : ValidationViewModel
    {
        #region Поля

        /// <summary>
        /// Backing field for Qty. RemoveItem writes it directly so that the row list is not
        /// rebuilt.
        /// </summary>
        private int? _qty;
        private decimal? _amount;
        private DateTime? _expirationDate;
        private ObservableRangeCollection<VoucherBulkCreateItemViewModel> _items;
        private VoucherBulkCreateItemViewModel _selectedItem;
        private WarehouseDto _selectedWarehouse;
        private ObservableRangeCollection<WarehouseDto> _warehouses;
        private SetFocusModel _saveFocusModel;

        private readonly WarehouseService _warehouseService;
        private readonly VoucherService _voucherService;
        private readonly CompanySettingsProvider _companySettingsProvider;
        private readonly CommandExecutionManager _commandExecutionManager;

        #endregion

        #region Свойства

        /// <summary>
        /// Upper bound checked by the validation rule on Qty and by ReInitItems, which ignores
        /// larger values.
        /// </summary>
        public int MaxQty { get; set; } = 1000;

        #endregion

        #region Ctor

        public VoucherBulkCreateViewModel(
            IValidationManager validationManager,
            NavigationManager navigationManager,
            Messenger messenger,
            ViewParams viewParams,
            WarehouseService warehouseService,
            VoucherService voucherService,
            CompanySettingsProvider companySettingsProvider,
            CommandExecutionManager commandExecutionManager) : base(validationManager, navigationManager, messenger, viewParams)
        {
            _warehouseService = warehouseService;
            _voucherService = voucherService;
            _companySettingsProvider = companySettingsProvider;
            _commandExecutionManager = commandExecutionManager;
        }

        #endregion

        #region Команды

        public AsyncDelegateCommand<Domain.Models.Filter.SearchFilterModel> SearchWarehouseByNameCommand => GetAsyncCommand(() => SearchWarehouseByNameCommand, SearchWarehouses);

        public DelegateCommand RemoveItemCommand => GetCommand<VoucherBulkCreateItemViewModel>(() => RemoveItemCommand, RemoveItem);

        public DelegateCommand SaveCommand => GetCommand<BaseDialogContent>(() => SaveCommand, Save, CanSave);

        public DelegateCommand CloseDialogCommand => GetCommand<BaseDialogContent>(() => CloseDialogCommand, CloseDialog);

        public SimpleAsyncDelegateCommand GenerateNumbersCommand => GetAsyncCommand(() => GenerateNumbersCommand, GenerateNumberAsync);

        #endregion

        #region Публичные свойства

        /// <summary>
        /// The rule flags a Qty above MaxQty. ReInitItems still runs after every set, but returns
        /// without touching the rows when the value is null or too large.
        /// </summary>
        [LessThanOrEqualsNumericRule(OppositeProperty = nameof(MaxQty))]
        public int? Qty { get => _qty; set { SetProperty(() => Qty, ref _qty, value); ReInitItems(); } }

        public decimal? Amount
        {
            get => _amount;
            set
            {
                _amount = value;
                RaisePropertyChanged(() => Amount);
                // A value changed after Qty reaches the rows already made.
                foreach (var item in Items ?? Enumerable.Empty<VoucherBulkCreateItemViewModel>())
                    item.Amount = value;
            }
        }

        public DateTime? ExpirationDate
        {
            get => _expirationDate;
            set
            {
                _expirationDate = value;
                RaisePropertyChanged(() => ExpirationDate);
                foreach (var item in Items ?? Enumerable.Empty<VoucherBulkCreateItemViewModel>())
                    item.ExpirationDate = value;
            }
        }

        public WarehouseDto SelectedWarehouse
        {
            get => _selectedWarehouse;
            set
            {
                _selectedWarehouse = value;
                RaisePropertyChanged(() => SelectedWarehouse);
                foreach (var item in Items ?? Enumerable.Empty<VoucherBulkCreateItemViewModel>())
                    item.SelectedWarehouse = value;
            }
        }

        public ObservableRangeCollection<WarehouseDto> Warehouses
        {
            get => _warehouses;
            set
            {
                _warehouses = value;
                RaisePropertyChanged(() => Warehouses);
            }
        }

        public ObservableRangeCollection<VoucherBulkCreateItemViewModel> Items
        {
            get => _items;
            set
            {
                _items = value;
                RaisePropertyChanged(() => Items);
            }
        }

        public VoucherBulkCreateItemViewModel SelectedItem => _selectedItem;

        public SetFocusModel SaveFocusModel
        {
            get => _saveFocusModel;
            set
            {
                _saveFocusModel = value;
                RaisePropertyChanged(() => SaveFocusModel);
            }
        }

        /// <summary>
        /// Sums the row amounts and is null only when Items is null. A list that is empty or has
        /// only null amounts gives 0. Callers raise the change for it after the row list changes.
        /// </summary>
        public decimal? TotalAmount => Items?.Sum(x => x.Amount);

        public long? CustomerId { get; set; }

        #endregion

        #region Методы

        /// <summary>
        /// Moves focus to the row after changedItem, or to the first row when none is given. For
        /// example, with 3 rows, passing the third row gives index 3, which is not below Count, so
        /// focus goes to the save button instead. An item not found in Items gives IndexOf -1 and
        /// so also focuses the first row.
        /// </summary>
        public void ChangeFocus(VoucherBulkCreateItemViewModel changedItem = null)
        {
            var index = (changedItem == null ? -1 : Items.IndexOf(changedItem)) + 1;
            if (index < Items.Count)
            {
                Items.ElementAt(index).ScanNumberFocusModel = new SetFocusModel { Focus = true };
            }
            else
            {
                SaveFocusModel = new SetFocusModel { Focus = true };
            }
        }

        /// <summary>
        /// The count includes the row being checked, so a result of 1 means no other row has the
        /// same number.
        /// </summary>
        public bool NumberUniqueLocal(string number) => Items.Count(x => x.Number == number) <= 1;

        #endregion

        #region Инициализация

        /// <summary>
        /// Optional values passed to the dialog are applied through the property setters, so they
        /// also reach any rows that already exist. The warehouse is read under the key "Warehouse",
        /// not the property name.
        /// </summary>
        protected override async Task<bool> InitializeInternal()
        {
            await base.InitializeInternal();

            if (ViewParams.HasValue<decimal?>(nameof(Amount)))
            {
                Amount = ViewParams.Get<decimal?>(nameof(Amount));
            }

            if (ViewParams.HasValue<DateTime?>(nameof(ExpirationDate)))
            {
                ExpirationDate = ViewParams.Get<DateTime?>(nameof(ExpirationDate));
            }

            if (ViewParams.HasValue<WarehouseDto>("Warehouse"))
            {
                SelectedWarehouse = ViewParams.Get<WarehouseDto>("Warehouse");
            }

            if (ViewParams.HasValue<long?>(nameof(CustomerId)))
            {
                CustomerId = ViewParams.Get<long?>(nameof(CustomerId));
            }

            var settings = await _companySettingsProvider.Get();

            // This runs after the passed-in values are applied. When the company setting is false,
            // the user's default warehouse replaces any warehouse that was passed in.
            if (!settings.GiftCardCanOnlyBeUsedIsEmptyByDefault)
            {
                SelectedWarehouse = await _warehouseService.GetDefaultByUserOrEmpty();
            }

            return true;
        }

        #endregion



        #region Вспомогательные функции

        /// <summary>
        /// Resizes the rows to match Qty while keeping existing rows and their entered data. For
        /// example, with 3 rows, Qty 5 appends 2 new rows and Qty 2 keeps the first two. A null
        /// Qty, a Qty above MaxQty or an unchanged count leaves the list as it is.
        /// </summary>
        void ReInitItems()
        {
            if (Qty is null || Qty > MaxQty)
            {
                return;
            }

            var items = Items?.ToList() ?? [];
            if (items.Count == Qty.Value)
            {
                return;
            }

            if (items.Count > Qty)
            {
                items = items.Take((int)Qty).ToList();
            }
            else if (items.Count < Qty)
            {
                var count = Qty - items.Count;
                for (int i = 0; i < count; i++)
                {
                    // New rows are linked back to this view model and start with the current
                    // shared amount, expiration date and warehouse.
                    var item = DependencyLocatorBase.Initialize<VoucherBulkCreateItemViewModel>();
                    item.ParentViewModel = this;
                    item.Amount = Amount;
                    item.ExpirationDate = ExpirationDate;
                    item.SelectedWarehouse = SelectedWarehouse;
                    items.Add(item);
                }
            }
            // A new collection is assigned rather than editing the old one, so the Items setter
            // raises its change for bindings.
            Items = new ObservableRangeCollection<VoucherBulkCreateItemViewModel>(items);
            RaisePropertyChanged(() => TotalAmount);
        }

        /// <summary>
        /// Handles paged warehouse search. A Skip of 0 starts a new result list and later pages are
        /// appended. The return value tells the caller whether this page had any results.
        /// </summary>
        async Task<bool> SearchWarehouses(Domain.Models.Filter.SearchFilterModel filter)
        {
            var items = await _warehouseService.Search(filter.GetNameFilter());

            if (filter.Skip == 0)
            {
                Warehouses = [.. items];
            }
            else
            {
                Warehouses.AddRange(items);
            }

            return items.Any();
        }

        /// <summary>
        /// Updates Qty to match the remaining rows and refreshes its binding, the command states
        /// and TotalAmount.
        /// </summary>
        private void RemoveItem(VoucherBulkCreateItemViewModel item)
        {
            Items.Remove(item);
            _qty = Items.Count;
            RaisePropertyChanged(() => Qty);
            RaiseCanExecuteChanged();
            RaisePropertyChanged(() => TotalAmount);
        }

        /// <summary>
        /// Saving needs both the dialog's own errors and every row to be valid.
        /// </summary>
        private bool CanSave(BaseDialogContent content) => !HasErrors && !HasUnhandledErrors && Items != null && Items.All(x => x.IsValid);

        /// <summary>
        /// Every voucher in the batch gets the same CustomerId. The ids returned by the service
        /// become the dialog's result.
        /// </summary>
        private async void Save(BaseDialogContent content)
        {
            var request = Items.Select(x => new VoucherDto
            {
                Number = x.Number,
                Amount = x.Amount,
                ExpirationDate = x.ExpirationDate,
                Warehouse = x.SelectedWarehouse,
                CustomerId = CustomerId,
            }).ToList();

            var ids = await _voucherService.Save(request.ToArray());

            content?.DialogContainer.SetResult(ids);
        }

        /// <summary>
        /// Closing without saving gives the dialog a null result, unlike the id list that Save
        /// returns.
        /// </summary>
        private void CloseDialog(BaseDialogContent content) => content?.DialogContainer.SetResult(null);

        /// <summary>
        /// Fills only rows whose number is blank. The request asks for Qty numbers, or 1 when Qty
        /// is null, not for the count of blank rows. For example, with 5 rows and 2 blank, 5
        /// numbers are requested and the first two are used. If fewer numbers come back than there
        /// are blank rows, the rest receive the default value.
        /// </summary>
        private async Task GenerateNumberAsync()
        {
            var items = Items.Where(x => string.IsNullOrWhiteSpace(x.Number)).ToList();

            var numbers = (await _voucherService.GenerateMultipleNumbers(Qty ?? 1)).ToList();

            foreach (var item in items)
            {
                item.Number = numbers.FirstOrDefault();
                if (numbers.Count > 0)
                {
                    numbers.RemoveAt(0);
                }
            }
        }

        #endregion
    }
}
