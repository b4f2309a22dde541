/*
 * Shows a searchable list of recurring orders. Each row wraps a RecurringOrderListModel and points
 * back to the list, so checking or unchecking a row re-evaluates the list's bulk commands. Before
 * each search, the list copies its name, source number, customer and vendor fields into the
 * filter, and it fills the customer and vendor pickers one page at a time. Delete, activate and
 * stop act on the checked rows after a confirmation prompt. Opening a source order shows either
 * the sale-order or the bill quick-view panel and hides the other. Editing passes the selected id
 * through ViewParams, opens a dialog and then reruns the search.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.RecurringOrder;
using OMS.Models.Shared.Filter.Vendor;
using OMS.Models.Shared.Vendor;
using OMS.Navigation;
using OMS.Remote.Services;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Dictionaries;
using OMS.ViewModels.Bill.QuickView;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Dictionary.RecurringOrder.Model;
using OMS.ViewModels.SaleOrder.QuickView;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Models;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using MireDex.Client.ViewModels;

namespace OMS.ViewModels.Dictionary.RecurringOrder
{
    public class RecurringOrderListItemViewModel : NotificationObject<RecurringOrderListModel>, IBaseUListItemModel
    {
        private bool _selected;
        private WeakReferenceEx<RecurringOrderListViewModel> _parentViewModel;
      

        public RecurringOrderListViewModel ParentViewModel
        {
            get
            {
                // Returns null until a parent has been assigned, because the wrapper field is
                // still null; Selected uses ?. and so tolerates that.
                return _parentViewModel?.Target;
            }
            set
            {
                _parentViewModel = new WeakReferenceEx<RecurringOrderListViewModel>(value);
            }
        }

        /// <summary>
        /// Every change to the check mark asks the parent to raise CanExecuteChanged, so Delete,
        /// Activate and Stop, which all use CanExecuteOnSelected, re-check their state as soon as
        /// any row is toggled.
        /// </summary>
        public bool Selected { get => _selected; set { _selected = value; RaisePropertyChanged(() => Selected); ParentViewModel?.RaiseCanExecuteChanged(); } }

        public Guid? Id
        {
            get { return Model.Id; }
            set
            {
                // Writes straight into the wrapped model's Id rather than a backing field, so the
                // id sent to the service is the one the model holds.
                SetProperty(() => Id, () => Model.Id, Model, value);
            }
        }

        public string Name => Model.Name;

        public string CustomerName => Model.CustomerName;

        public string VendorName => Model.VendorName;

        public string SourceNumber => Model.SourceNumber;

        public BusinessObjectType SourceType => Model.SourceType;

        public RecurringOrderFrequency Frequency => Model.Frequency;

        public DateTime StartDate => Model.StartDate;

        public DateTime? NextRunDate => Model.NextRunDate;

        public DateTime? LastRunDate => Model.LastRunDate;

        public bool IsActive => Model.IsActive;
    }

    public class RecurringOrderListViewModel : ListViewModel<RecurringOrderListModel, RecurringOrderFilter, RecurringOrderListItemViewModel>
    {
        private readonly RecurringOrderService _service;
        private readonly CustomerService _customerService;
        private readonly VendorService _vendorService;
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        private readonly MessageDialog _messageDialog;
        private readonly NavigationExplorer _navigationExplorer;

        private string _name;
        private string _sourceOrderNumber;
        private bool _selectAll;
        private CustomerShortDto _customer;
        private ObservableRangeCollection<CustomerShortDto> _customers;
        private VendorListDto _vendor;
        private ObservableRangeCollection<VendorListDto> _vendors;

        public RecurringOrderListViewModel(ViewParams viewParams,
                                     RecurringOrderService service,
                                     NavigationManager navigationManager,
                                     Messenger messenger,
                                     CustomerService customerService,
                                     VendorService vendorService,
                                     ITransactionNavigationHelper transactionNavigationHelper,
                                     MessageDialog messageDialog,
                                     NavigationExplorer navigationExplorer,
                                     SaleOrderQuickViewPanelViewModel saleOrderQuickViewPanelViewModel,
                                     BillQuickViewDetailedPanelViewModel billQuickViewDetailedPanel)
            : base(viewParams, service, navigationManager, messenger)
        {
            _service = service;
            _customerService = customerService;
            _vendorService = vendorService;
            _transactionNavigationHelper = transactionNavigationHelper;
            _navigationExplorer = navigationExplorer;
            _messageDialog = messageDialog;

            SaleOrderQuickViewDetailedPanel = saleOrderQuickViewPanelViewModel;
            BillQuickViewDetailedPanel = billQuickViewDetailedPanel;
        }

        #region Commands

        /// <summary>
        /// The three bulk commands share the rule "at least one row checked";
        /// OpenSourceOrderCommand has no such predicate and relies on its own null check of
        /// SelectedModel.
        /// </summary>
        public SimpleAsyncDelegateCommand DeleteCommand => GetAsyncCommand(() => DeleteCommand, DeleteRecurringOrder, CanExecuteOnSelected);
        public SimpleAsyncDelegateCommand ActivateCommand => GetAsyncCommand(() => ActivateCommand, ActivateRecurringOrder, CanExecuteOnSelected);
        public SimpleAsyncDelegateCommand StopCommand => GetAsyncCommand(() => StopCommand, StopRecurringOrder, CanExecuteOnSelected);
        public SimpleAsyncDelegateCommand OpenSourceOrderCommand => GetAsyncCommand(() => OpenSourceOrderCommand, OpenSourceOrder);

        public AsyncDelegateCommand<SearchFilterModel> SearchCustomersCommand => GetAsyncCommand(() => SearchCustomersCommand, SearchCustomersByName);
        public AsyncDelegateCommand<SearchFilterModel> SearchVendorsCommand => GetAsyncCommand(() => SearchVendorsCommand, SearchVendorsByName);

        #endregion Commands

        public bool SelectAll => _selectAll;

        public string Name { get => _name; set => SetProperty(ref _name, value); }
        public string SourceOrderNumber { get => _sourceOrderNumber; set => SetProperty(ref _sourceOrderNumber, value); }

        public CustomerShortDto Customer { get => _customer; set => SetProperty(ref _customer, value); }
        /// <summary>
        /// The setter raises no change notification; SearchCustomersByName raises it itself after
        /// it replaces the collection.
        /// </summary>
        public ObservableRangeCollection<CustomerShortDto> Customers { get => _customers; set => _customers = value; }

        public VendorListDto Vendor { get => _vendor; set => SetProperty(ref _vendor, value); }
        public ObservableRangeCollection<VendorListDto> Vendors { get => _vendors; set => _vendors = value; }

        public SaleOrderQuickViewPanelViewModel SaleOrderQuickViewDetailedPanel { private set; get; }
        public BillQuickViewDetailedPanelViewModel BillQuickViewDetailedPanel { private set; get; }

        /// <summary>
        /// The parent is set before the model so that Selected can reach the list. Select is lazy,
        /// so the rows are created when the caller enumerates the result.
        /// </summary>
        protected override IEnumerable<RecurringOrderListItemViewModel> MapSearchResultToItems(IEnumerable<RecurringOrderListModel> items)
        {
            return items.Select(x =>
            {
                var item = new RecurringOrderListItemViewModel { ParentViewModel = this };
                item.SetModel(x);
                return item;
            });
        }

        protected override async Task<bool> InitializeInternal()
        {
            // Both quick-view panels are initialized one after the other, before the base
            // initialization, so they are ready before OpenSourceOrder can use them.
            await SaleOrderQuickViewDetailedPanel.Initialize();
            await BillQuickViewDetailedPanel.Initialize();

            return await base.InitializeInternal();
        }

        protected override void EditModel()
        {
            if (SelectedModel == null)
            {
                return;
            }
            // Only the selected id is stored, under the "InputModel" key of the shared ViewParams,
            // before the dialog is shown.
            ViewParams["InputModel"] = new RecurringOrderInputModel { Id = SelectedModel.Model.Id };
            _navigationExplorer.ShowRecurringOrderDialog();
            // The reload is started without awaiting and runs after ShowRecurringOrderDialog
            // returns, so EditModel returns while the list is still refreshing.
            Search().Forget();
        }

        protected override void ApplySearchParams()
        {
            base.ApplySearchParams();

            // The base parameters are applied first and these fields are written afterwards; a
            // null Customer or Vendor leaves the matching id in the filter null.
            Filter.Name = Name;
            Filter.SourceOrderNumber = SourceOrderNumber;
            Filter.CustomerId = Customer?.Id;
            Filter.VendorId = Vendor?.Id;
        }

        protected override async Task ClearFilter()
        {
            Name = null;
            SourceOrderNumber = null;
            Customer = null;
            Vendor = null;

            // The four criteria are reset through their properties, which raises change
            // notifications for the bound fields, and only then is the list reloaded.
            await RefreshData();
        }

        private async Task<bool> SearchCustomersByName(SearchFilterModel filter)
        {
            var items = await _customerService.SearchCustomersByName(filter);

            // A Skip of 0 means a new search: the collection is replaced and the change is raised
            // so the picker binds to the new instance. Any other Skip appends the next page. For
            // example, Skip 0 returning 20 customers gives 20 entries, and a later Skip 20
            // returning 5 gives 25.
            if (filter.Skip == 0)
            {
                Customers = new ObservableRangeCollection<CustomerShortDto>(items);
                RaisePropertyChanged(() => Customers);
            }
            else
            {
                Customers.AddRange(items);
            }

            // True whenever the page returned anything, so an empty page tells the caller there is
            // nothing more to load.
            return items.Any();
        }

        private async Task<bool> SearchVendorsByName(SearchFilterModel filter)
        {
            // Only the name part of the incoming filter is turned into a VendorBaseFilter;
            // replacing or appending follows the same Skip rule as the customer search.
            var items = await _vendorService.SearchVendors(VendorBaseFilter.FromNameFilter(filter.GetNameFilter()));

            if (filter.Skip == 0)
            {
                Vendors = new ObservableRangeCollection<VendorListDto>(items);
                RaisePropertyChanged(() => Vendors);
            }
            else
            {
                Vendors.AddRange(items);
            }

            return items.Any();
        }

        private async Task OpenSourceOrder()
        {
            if (SelectedModel?.Model == null)
            {
                return;
            }

            // These are two separate checks; a source type other than SaleOrder or Bill shows no
            // panel. The other panel is hidden first so that only one panel is visible at a time.
            if (SelectedModel.Model.SourceType == BusinessObjectType.SaleOrder)
            {
                BillQuickViewDetailedPanel.IsVisiblePanel = false;
                await SaleOrderQuickViewDetailedPanel.ShowAsync(SelectedModel.Model.SourceId);
            }

            if (SelectedModel.Model.SourceType == BusinessObjectType.Bill)
            {
                SaleOrderQuickViewDetailedPanel.IsVisiblePanel = false;
                await BillQuickViewDetailedPanel.ShowAsync(SelectedModel.Model.SourceId);
            }
        }

        private bool CanExecuteOnSelected()
        {
            // Returns true when any row is checked, whatever its IsActive value. Activate can
            // therefore be enabled when every checked row is already active.
            return Items.Any(x => x.Selected);
        }

        private async Task DeleteRecurringOrder()
        {
            // The checked rows are captured before the prompt; rows without an Id are never sent
            // and stay in the list.
            var selectedItems = Items.Where(x => x.Selected && x.Id.HasValue).ToList();

            var confirmResult = _messageDialog.Show(Resources.Dictionary.q_Delete, MessageType.Question, MessageBoxButton.OKCancel);

            // Cancel does nothing. If the service returns false, the rows stay in place and no
            // message is shown.
            if (confirmResult == MessageBoxResult.OK)
            {
                var idsForDelete = selectedItems.Select(x => x.Id.Value).ToList();
                
                var result = await _service.Delete(idsForDelete);

                if (result)
                {
                    // Only the rows whose ids were sent are removed locally; the list is not
                    // reloaded, unlike after Activate or Stop.
                    Items.RemoveRange(selectedItems);
                    _messageDialog.Show(Resources.Dictionary.i_Deleted, MessageType.Info, MessageBoxButton.OK);
                }
            }
        }

        private async Task ActivateRecurringOrder()
        {
            // Only checked rows that are inactive are sent. The prompt still appears when this
            // filtered list is empty.
            var selectedItems = Items.Where(x => x.Selected && x.Id.HasValue && !x.IsActive).ToList();

            var confirmResult = _messageDialog.Show(Resources.Dictionary.q_Activate, MessageType.Question, MessageBoxButton.OKCancel);

            if (confirmResult == MessageBoxResult.OK)
            {
                var idsForActivate = selectedItems.Select(x => x.Id.Value).ToList();
                
                var result = await _service.Activate(idsForActivate);

                if (result)
                {
                    // IsActive and the run dates come from the model and have no setters here, so
                    // the whole list is reloaded to show the new state.
                    await RefreshData();
                    _messageDialog.Show(Resources.Dictionary.i_Activated, MessageType.Info, MessageBoxButton.OK);
                }
            }
        }

        private async Task StopRecurringOrder()
        {
            // Mirrors Activate: only checked rows that are currently active are sent to Stop.
            var selectedItems = Items.Where(x => x.Selected && x.Id.HasValue && x.IsActive).ToList();

            var confirmResult = _messageDialog.Show(Resources.Dictionary.q_Stop, MessageType.Question, MessageBoxButton.OKCancel);

            if (confirmResult == MessageBoxResult.OK)
            {
                var idsForStop = selectedItems.Select(x => x.Id.Value).ToList();
                
                var result = await _service.Stop(idsForStop);

                if (result)
                {
                    await RefreshData();
                    _messageDialog.Show(Resources.Dictionary.i_Stopped, MessageType.Info, MessageBoxButton.OK);
                }
            }
        }
    }
}
