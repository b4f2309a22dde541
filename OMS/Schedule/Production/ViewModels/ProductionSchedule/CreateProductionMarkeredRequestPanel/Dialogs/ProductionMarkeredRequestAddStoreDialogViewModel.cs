/*
 * Drives a dialog where the user picks a warehouse and spreads a quantity over rows of store
 * items, each row being its own item view model. InitializeInternal creates the collections and
 * one blank row, so SetData must be called after it. SetData copies the limit Qty, puts any
 * existing rows ahead of the blank row and preselects the warehouse. Rows keep a weak link back to
 * this dialog and call RaiseCanExecuteChanged when edited, which re-runs CanApply against the sum
 * limit, the validation state and each filled row's validation. Apply returns the warehouse and
 * the models of non-empty rows, while Close returns null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Customer;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Dictionaries;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Models.Shared.Base;
using OMS.Schedule.Production.ViewModels.ProductionSchedule.CreateProductionMarkeredRequestPanel.Dialogs.Models;
using OMS.UnitOfMeasure.Models;
using OMS.Utils;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.Utils.Helpers.Messenger;
using System.Linq.Expressions;
using OMS.Domain.Models.ProductionRequest;
using OMS.Models.Shared.Warehouse;
using OMS.View.Core.Controls.Dialog;

namespace OMS.Schedule.Production.ViewModels.ProductionSchedule.CreateProductionMarkeredRequestPanel.Dialogs
{
    public class ProductionMarkeredRequestAddStoreDialogViewModel : EditViewModel
    {
        #region Поля

        /// <summary>
        /// Services behind the paged name searches that fill the dialog's warehouse and customer
        /// pick lists.
        /// </summary>
        private readonly WarehouseService _warehouseService;
        private readonly CustomerService _customerService;

        /// <summary>
        /// Upper limit for the sum of row quantities; while it is null the sum check in
        /// ShowSumError never fires.
        /// </summary>
        private decimal? _qty;
        private NameDto _selectedWarehouse;
        private ObservableRangeCollection<CustomerShortDto> _customers;
        private ObservableRangeCollection<NameDto> _warehouses;
        /// <summary>
        /// Created in InitializeInternal; SetData, AddStoreItem and CanApply all assume it is not
        /// null.
        /// </summary>
        private ObservableRangeCollection<ProductionMarkeredRequestAddStoreItemViewModel> _storeItemsList;
        
        #endregion

        #region Конструкторы

        public ProductionMarkeredRequestAddStoreDialogViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger, WarehouseService warehouseService, CustomerService customerService) : base(validationManager, viewParams, navigationManager, messenger)
        {
            _warehouseService = warehouseService;
            _customerService = customerService;
        }
        #endregion
        #region Команды
        public DelegateCommand CloseDialogCommand
        {
            get
            {
                // The dialog passes itself as the command parameter so the handler can set its
                // result.
                return GetCommand<DelegateCommand, BaseDialogContent>(() => CloseDialogCommand, CloseDialog);
            }
        }
        public DelegateCommand ApplyCommand
        {
            get
            {
                // Enabled only while CanApply returns true; re-checked whenever this dialog or an
                // edited row calls RaiseCanExecuteChanged.
                return GetCommand<DelegateCommand, BaseDialogContent>(() => ApplyCommand, Apply, CanApply);
            }
        }

        /// <summary>
        /// Apply stays disabled while the row total exceeds Qty, while no warehouse is chosen, or
        /// while any filled row fails validation; rows still marked empty are skipped so the
        /// trailing blank row never blocks it.
        /// </summary>
        private bool CanApply(BaseDialogContent arg)
        {
            if (ShowSumError || HasErrors)
            {
                return false;
            }

            // With no rows at all, All returns true, so only the sum and warehouse checks can
            // block Apply.
            return StoreItemsList.All(x => x.IsEmptyItem || x.Validate() == ValidationResult.Successful);
        }

        public DelegateCommand AddStoreItemCommand
        {
            get
            {
                // Appends another blank row for the user to fill.
                return GetCommand<DelegateCommand>(() => AddStoreItemCommand, AddStoreItem);
            }
        }

        public DelegateCommand RemoveStoreItemCommand
        {
            get
            {
                // The row to drop arrives as the command parameter.
                return GetCommand<DelegateCommand, ProductionMarkeredRequestAddStoreItemViewModel>(() => RemoveStoreItemCommand, RemoveStoreItem);
            }
        }

        public AsyncDelegateCommand<SearchFilterModel> SearchWarehouseByNameCommand
        {
            get
            {
                // Paged lookup of warehouses by name, served by SearchWarehouses.
                return GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchWarehouseByNameCommand, SearchWarehouses);
            }
        }

        public AsyncDelegateCommand<SearchFilterModel> SearchCustomerByNameCommand
        {
            get
            {
                return GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchCustomerByNameCommand, SearchCustomers);
            }
        }
        #endregion
        #region Свойства

        /// <summary>
        /// Список заказчиков
        /// </summary>
        public ObservableRangeCollection<CustomerShortDto> Customers { get => _customers; set { _customers = value; RaisePropertyChanged(() => Customers); } }

        /// <summary>
        /// Список складов
        /// </summary>
        public ObservableRangeCollection<NameDto> Warehouses { get => _warehouses; set { _warehouses = value; RaisePropertyChanged(() => Warehouses); } }

        public ObservableRangeCollection<ProductionMarkeredRequestAddStoreItemViewModel> StoreItemsList { get => _storeItemsList; set { _storeItemsList = value; RaisePropertyChanged(() => StoreItemsList); } }

        public decimal? Qty { get => _qty; set { _qty = value; RaisePropertyChanged(() => Qty); } }

        /// <summary>
        /// RequiredRule flags the dialog as invalid until a warehouse is chosen; the value is
        /// stored through SetProperty.
        /// </summary>
        [RequiredRule]
        public NameDto SelectedWarehouse { get => _selectedWarehouse; set => SetProperty(() => SelectedWarehouse, ref _selectedWarehouse, value); }

        /// <summary>
        /// True only when both the row total and Qty are known and the total is strictly larger.
        /// Rows with no Qty count as 0, so with Qty 10 and rows of 4, 7 and blank the total is 11
        /// and the error shows, while a total of exactly 10 passes.
        /// </summary>
        public bool ShowSumError
        {
            get
            {
                var sum = StoreItemsList?.Sum(x => x.Qty ?? 0);
                var limit = Qty;
                // A lifted comparison on nullable decimals is already false when either side is
                // null, for example when StoreItemsList is null, so the HasValue checks only
                // restate that.
                return sum > limit && sum.HasValue && limit.HasValue;
            }
        }

        #endregion

        #region Методы

        /// <summary>
        /// Requires InitializeInternal to have run, since it inserts into StoreItemsList; null or
        /// empty Items adds nothing.
        /// </summary>
        public void SetData(ProductionMarkeredRequestAddStoreDialogModel param)
        {
            Qty = param.Qty;
            if (param.Items?.Count > 0)
            {
                // Inserting at index 0 keeps the blank row made in InitializeInternal last, after
                // the restored rows.
                StoreItemsList.InsertRange(param.Items.Select(x =>
                {
                    var target = DependencyLocatorBase.DependencyContainer.Resolve<ProductionMarkeredRequestAddStoreItemViewModel>();
                    target.ParentViewModel = this;
                    target.Model = x;
                    // Restored rows are marked filled so that CanApply validates them and Apply
                    // returns them.
                    target.IsEmptyItem = false;
                    return target;
                }), 0);
            }

            // A null warehouse leaves the current selection unchanged rather than clearing it.
            if (param.Warehouse != null)
            {
                SelectedWarehouse = param.Warehouse;
            }
        }

        protected override Task<bool> InitializeInternal()
        {
            Warehouses = new ObservableRangeCollection<NameDto>();
            StoreItemsList = new ObservableRangeCollection<ProductionMarkeredRequestAddStoreItemViewModel>();
            // The dialog opens with one blank row, which CanApply and Apply skip while it stays
            // empty.
            AddStoreItem();
            return base.InitializeInternal();
        }
        
        /// <summary>
        /// Skip 0 starts a new search and replaces the list, while later pages are appended. The
        /// result reports whether this page had any warehouses; for example, a page at Skip 20 that
        /// returns nothing yields false.
        /// </summary>
        private async Task<bool> SearchWarehouses(SearchFilterModel filter)
        {
            var warehouses = (await _warehouseService.SearchByName(filter.GetNameFilter())).ToArray();

            if (filter.Skip == 0)
            {
                Warehouses = new ObservableRangeCollection<NameDto>(warehouses);
            }
            else
            {
                Warehouses.AddRange(warehouses);
            }

            return warehouses.Any();
        }
        
        private async Task<bool> SearchCustomers(SearchFilterModel filter)
        {
            // Unlike the warehouse search, the whole filter is handed to the service instead of
            // just its name part.
            var enteredCustomers = await _customerService.SearchCustomersByName(filter);
            if (filter.Skip == 0)
            {
                Customers = new ObservableRangeCollection<CustomerShortDto>(enteredCustomers);
            }
            else
            {
                Customers.AddRange(enteredCustomers);
            }
            return enteredCustomers.Any();
        }

        private void CloseDialog(BaseDialogContent dialog)
        {
            // Sets a null result, in contrast to the result object from Apply; a null dialog does
            // nothing.
            dialog?.DialogContainer.SetResult(null);
        }

        private void Apply(BaseDialogContent dialog)
        {
            // Only filled rows go out, as their models; the trailing blank row and any untouched
            // rows are dropped.
            var result = new ProductionMarkeredRequestAddStoreDialogResult
            {
                Warehouse = SelectedWarehouse,
                Items = StoreItemsList
                    .Where(x => !x.IsEmptyItem)
                    .Select(x => x.Model)
                    .ToList()
            };
            
            dialog?.DialogContainer.SetResult(result);
        }

        private void AddStoreItem()
        {
            // A fresh row starts with IsEmptyItem true, so it blocks nothing until the user enters
            // a value.
            var model = new ProductionMarkeredRequestAddStoreItemModel();
            var target = DependencyLocatorBase.DependencyContainer.Resolve<ProductionMarkeredRequestAddStoreItemViewModel>();
            target.ParentViewModel = this;
            target.Model = model;
            StoreItemsList.Add(target);

            // Re-evaluates command availability, Apply included, after the row list has grown.
            RaiseCanExecuteChanged();
        }

        private void RemoveStoreItem(ProductionMarkeredRequestAddStoreItemViewModel model)
        {
            StoreItemsList.Remove(model);
            // Removing a row lowers the total, so the sum error and Apply are both refreshed.
            RaisePropertyChanged(() => ShowSumError);
            RaiseCanExecuteChanged();
        }
        #endregion
    }
}
