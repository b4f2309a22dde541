/*
 * Backs one row of the add-store dialog: a warehouse, an optional customer and a quantity, all
 * stored directly on the row's model. The row starts empty and is marked filled by the first
 * assignment to any of these three properties, after which it asks its parent to re-check its
 * commands. The parent is held through a weak reference, so a row does not keep the dialog alive.
 * Each row runs its own paged warehouse and customer searches for its own pick lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Customer;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Reports;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Domain.Models.ProductionRequest;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Warehouse;
using OMS.Schedule.Production.ViewModels.ProductionSchedule.CreateProductionMarkeredRequestPanel.Dialogs.Models;
using OMS.UnitOfMeasure.Models;
using OMS.Utils;
using OMS.Utils.Extensions;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.Utils.Helpers.Messenger;
using OMS.Shared.Common;

namespace OMS.Schedule.Production.ViewModels.ProductionSchedule.CreateProductionMarkeredRequestPanel.Dialogs
{
    public class ProductionMarkeredRequestAddStoreItemViewModel : EditViewModel<ProductionMarkeredRequestAddStoreItemModel>
    {
        #region Поля

        /// <summary>
        /// These are per-row services, so each row searches independently of the dialog's own
        /// lists.
        /// </summary>
        private readonly CustomerService _customerService;
        private readonly WarehouseService _warehouseService;
        /// <summary>
        /// Weak link to the owning dialog, set by the dialog when it creates the row.
        /// </summary>
        private WeakReferenceEx<EditViewModel> _parentViewModel;
        /// <summary>
        /// Stays true until a field is set; the dialog skips empty rows in both CanApply and Apply.
        /// </summary>
        private bool _isEmptyItem = true;
        private ObservableRangeCollection<CustomerShortDto> _customers;
        private ObservableRangeCollection<NameDto> _warehouses;
        #endregion
        #region Конструкторы

        public ProductionMarkeredRequestAddStoreItemViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger, 
            CustomerService customerService,
            WarehouseService warehouseService) : base(validationManager, viewParams, navigationManager, messenger)
        {
            _customerService = customerService;
            _warehouseService = warehouseService;
        }
        
        #endregion

        #region Команды
        
        public AsyncDelegateCommand<SearchFilterModel> SearchWarehouseByNameCommand
        {
            get
            {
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
        
        public EditViewModel ParentViewModel
        {
            // Returns null if the parent was never set or the dialog has been collected.
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<EditViewModel>(value);
        }

        /// <summary>
        /// SetData sets this to false directly for restored rows; that path does not notify the
        /// parent.
        /// </summary>
        public bool IsEmptyItem { get => _isEmptyItem; set { _isEmptyItem = value; RaisePropertyChanged(() => IsEmptyItem); } }

        /// <summary>
        /// An entry makes the row a filled one, which the dialog validates and applies, and the
        /// dialog's Apply is checked again.
        /// </summary>
        private void SetNotEmpty()
        {
            IsEmptyItem = false;
            // The null-conditional call skips notification when there is no live parent.
            ParentViewModel?.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Склад
        /// </summary>
        [RequiredRule]
        public NameDto Warehouse { get => Model.Warehouse; set { SetProperty(() => Warehouse, () => Model.Warehouse, Model, value); SetNotEmpty(); } }

        /// <summary>
        /// Заказчик
        /// </summary>
        public CustomerShortDto Customer { get => Model.Customer; set { SetProperty(() => Customer, () => Model.Customer, Model, value); SetNotEmpty(); } }

        /// <summary>
        /// Required, so a filled row with no quantity fails Validate and keeps Apply disabled. Any
        /// assignment, even to null, still marks the row as filled. The dialog sums this value,
        /// treating null as 0.
        /// </summary>
        [RequiredRule]
        public decimal? Qty { get => Model.Qty; set { SetProperty(() => Qty, () => Model.Qty, Model, value); SetNotEmpty(); } }
        
        /// <summary>
        /// Список заказчиков
        /// </summary>
        public ObservableRangeCollection<CustomerShortDto> Customers { get => _customers; set { _customers = value; RaisePropertyChanged(() => Customers); } }

        /// <summary>
        /// Список складов
        /// </summary>
        public ObservableRangeCollection<NameDto> Warehouses { get => _warehouses; set { _warehouses = value; RaisePropertyChanged(() => Warehouses); } }
        
        #endregion
        
        /// <summary>
        /// Uses the same paging as the dialog's search: Skip 0 replaces this row's warehouse list,
        /// later pages are appended, and the result reports whether the page had any entries.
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
        
        /// <summary>
        /// Customer paging follows the same rule, but the full filter is passed to the service.
        /// </summary>
        private async Task<bool> SearchCustomers(SearchFilterModel filter)
        {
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
    }
}
