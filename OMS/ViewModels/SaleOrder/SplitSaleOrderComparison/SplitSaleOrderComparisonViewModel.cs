/*
 * Splits one sale order's lines among several customers. InitData stores the init model, and
 * InitializeInternal then loads the order lines. It builds the customer rows, either restored from
 * a draft or starting with one blank row, and it builds one filtered comparison row per line. Each
 * customer receives its own clones of _initialItems. SetQty addresses a customer's line by the
 * row's position in Items, so it relies on every customer's Items following that same order.
 * Quantities typed or distributed per customer are summed back into each row by TotalUpdated. Save
 * sends only filled-in customers to the split service, and SaveDraft stores the customer models as
 * JSON in ViewParams.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using MireDex.Client.ViewModels;
using Microsoft.VisualStudio.Threading;
using Newtonsoft.Json;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.SaleOrders;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.Customer;
using OMS.Models.Shared.Filter.Dictionary;
using OMS.Models.Shared.SaleOrder;
using OMS.Models.Shared.SaleOrder.SplitSaleOrderComparison;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Orders.SaleOrder;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Extensions.SaleOrder;
using OMS.Shared.Common.Helpers;
using OMS.UserControls.Orders.SaleOrder.Dialogs;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.SaleOrder.Edit.Dialogs.SaleOrderSplitDistributeItems.Models;
using OMS.ViewModels.SaleOrder.SplitSaleOrderComparison.Enums;
using OMS.ViewModels.SaleOrder.SplitSaleOrderComparison.Models;

namespace OMS.ViewModels.SaleOrder.SplitSaleOrderComparison
{
    public partial class SplitSaleOrderComparisonViewModel : DetailedPanelViewModel
    {
        private readonly CustomerService _customerService;
        private readonly SaleOrderItemService _saleOrderItemService;
        private readonly SaleOrderService _saleOrderService;
        private readonly MessageDialog _messageDialog;
        private readonly ZoneService _zoneService;
        private readonly CustomerTypeService _customerTypeService;
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        /// <summary>
        /// Set by InitData; InitializeInternal and InitCustomers read it without a null check, so
        /// InitData must run first with a SplitSaleOrderComparisonInitModel.
        /// </summary>
        private SplitSaleOrderComparisonInitModel _initModel;
        /// <summary>
        /// Comparison rows built once by InitItems. MapItems, MapCustomers, RestoreCustomers and
        /// AddCustomer all clone from this list.
        /// </summary>
        private IList<SplitSaleOrderComparisonItemModel> _initialItems;
        /// <summary>
        /// Holds every row. ItemsView is the filtered view over it, and most user actions read the
        /// view rather than this collection.
        /// </summary>
        private ObservableRangeCollection<SplitSaleOrderComparisonItemViewModel> _items;
        private ICollectionView _itemsView;
        /// <summary>
        /// Raw order lines as loaded by InitItems, before they become comparison rows.
        /// </summary>
        public IList<SaleOrderItemModel> InitialSaleOrderItems;
        private NameDto _shippingZone;
        private ObservableRangeCollection<NameDto> _zones;
        private CustomerTypeDto _customerType;
        private ObservableRangeCollection<CustomerTypeDto> _customerTypes;
        private string _itemsSearch;
        private bool _showItemsWithEmptyQty;
        private bool _openNewSaleOrders;
        private bool _processDraftSaleOrdersAutomatically;
        private bool _usePriceFromCustomerLevel;
        private SplitSaleOrderComparisonCustomerViewModel _selectedCustomer;
        private ObservableRangeCollection<SplitSaleOrderComparisonCustomerViewModel> _customers;
        private SplitSaleOrderComparisonTabMenu _selectedTabMenu;
        private bool _selectAll;

        public SplitSaleOrderComparisonViewModel(
            CustomerService customerService,
            SaleOrderItemService saleOrderItemService,
            SaleOrderService saleOrderService,
            MessageDialog messageDialog,
            IValidationManager validationManager,
            ViewParams viewParams,
            NavigationManager navigationManager,
            Messenger messenger,
            ZoneService zoneService,
            ITransactionNavigationHelper transactionNavigationHelper,
            CustomerTypeService customerTypeService) : base(validationManager, viewParams, navigationManager, messenger)
        {
            _customerService = customerService;
            _saleOrderItemService = saleOrderItemService;
            _saleOrderService = saleOrderService;
            _messageDialog = messageDialog;
            _transactionNavigationHelper = transactionNavigationHelper;
            _zoneService = zoneService;
            _customerTypeService = customerTypeService;
        }

        /// <summary>
        /// RemoveCustomerCommand is enabled only while a customer is selected (CanDeleteCustomer).
        /// </summary>
        public SimpleAsyncDelegateCommand SaveDraftCommand => GetAsyncCommand(() => SaveDraftCommand, SaveDraft);
        public SimpleAsyncDelegateCommand AddCustomerCommand => GetAsyncCommand(() => AddCustomerCommand, AddCustomer);
        public DelegateCommand RemoveCustomerCommand => GetCommand(() => RemoveCustomerCommand, DeleteCustomer, CanDeleteCustomer);

        public AsyncDelegateCommand<SearchFilterModel> SearchZonesCommand =>
            GetAsyncCommand(() => SearchZonesCommand, SearchZones);

        public AsyncDelegateCommand<SearchFilterModel> SearchCustomerTypesCommand =>
            GetAsyncCommand(() => SearchCustomerTypesCommand, SearchCustomerTypes);

        public DelegateCommand ClearFilterCommand => GetCommand(() => ClearFilterCommand, ClearFilter);
        public DelegateCommand ClearAllCommand => GetCommand(() => ClearAllCommand, ClearAll);
        public DelegateCommand SetQtyCommand => GetCommand(() => SetQtyCommand, SetQty);

        public ObservableRangeCollection<SplitSaleOrderComparisonItemViewModel> Items
        {
            get => _items;
            set
            {
                _items = value;
                RaisePropertyChanged(nameof(Items));
            }
        }

        public ICollectionView ItemsView
        {
            get => _itemsView;
            set
            {
                _itemsView = value;
                RaisePropertyChanged(nameof(ItemsView));
            }
        }

        public NameDto ShippingZone { get => _shippingZone; set { _shippingZone = value; RaisePropertyChanged(nameof(ShippingZone)); } }

        public ObservableRangeCollection<NameDto> Zones
        {
            get => _zones;
            set
            {
                _zones = value;
                RaisePropertyChanged(nameof(Zones));
            }
        }

        public CustomerTypeDto CustomerType { get => _customerType; set { _customerType = value; RaisePropertyChanged(nameof(CustomerType)); } }

        public ObservableRangeCollection<CustomerTypeDto> CustomerTypes
        {
            get => _customerTypes;
            set
            {
                _customerTypes = value;
                RaisePropertyChanged(nameof(CustomerTypes));
            }
        }

        /// <summary>
        /// Both filter setters re-run the row filter through RefreshData without awaiting it.
        /// ClearFilter writes the backing fields directly to avoid these refreshes.
        /// </summary>
        public string ItemsSearch { get => _itemsSearch; set { _itemsSearch = value; RaisePropertyChanged(nameof(ItemsSearch)); RefreshData().Forget(); } }
        public bool ShowItemsWithEmptyQty { get => _showItemsWithEmptyQty; set { _showItemsWithEmptyQty = value; RaisePropertyChanged(nameof(ShowItemsWithEmptyQty)); RefreshData().Forget(); } }
        public bool OpenNewSaleOrders { get => _openNewSaleOrders; set { _openNewSaleOrders = value; RaisePropertyChanged(nameof(OpenNewSaleOrders)); } }
        public bool ProcessDraftSaleOrdersAutomatically { get => _processDraftSaleOrdersAutomatically; set { _processDraftSaleOrdersAutomatically = value; RaisePropertyChanged(nameof(ProcessDraftSaleOrdersAutomatically)); } }
        public bool UsePriceFromCustomerLevel { get => _usePriceFromCustomerLevel; set { _usePriceFromCustomerLevel = value; RaisePropertyChanged(nameof(UsePriceFromCustomerLevel)); } }
        public bool HasUom { get; private set; }
        /// <summary>
        /// Filled in InitData from the init model's sale order status.
        /// </summary>
        public bool NotProcessedSaleOrder { get; private set; }

        public SplitSaleOrderComparisonCustomerViewModel SelectedCustomer
        {
            get => _selectedCustomer;
            set
            {
                _selectedCustomer = value;
                RaisePropertyChanged(nameof(SelectedCustomer));
            }
        }

        public ObservableRangeCollection<SplitSaleOrderComparisonCustomerViewModel> Customers
        {
            get => _customers;
            set
            {
                _customers = value;
                RaisePropertyChanged(nameof(Customers));
            }
        }

        public SplitSaleOrderComparisonTabMenu SelectedTabMenu => _selectedTabMenu;
        private DateTime? _saleOrderShipDate;
        public DateTime? SaleOrderShipDate { get => _saleOrderShipDate; set { _saleOrderShipDate = value; RaisePropertyChanged(() => SaleOrderShipDate); } }
        public bool SelectAll => _selectAll;

        /// <summary>
        /// Is true only when every row visible through ItemsView is selected, so hidden rows do not
        /// count. An empty view yields true, because All on an empty sequence is true.
        /// </summary>
        public void CheckSelectAll()
        {
            if (ItemsView.Cast<SplitSaleOrderComparisonItemViewModel>().All(x => x.Selected))
            {
                _selectAll = true;
            }
            else
            {
                _selectAll = false;
            }

            RaisePropertyChanged(() => SelectAll);
        }
        
        /// <summary>
        /// Recomputes each row's AllocatedQty as the sum of all customers' lines with the same
        /// SaleOrderItemId, counting a null Qty as 0. For example, customers holding 3 and null for
        /// a line give 3. RaiseCanExecuteChanged then lets CanSave see the new totals.
        /// </summary>
        public void TotalUpdated()
        {
            if (Items == null) return;

            foreach (var item in Items)
            {
                item.AllocatedQty = Customers.SelectMany(c => c.Items)
                                             .Where(i => i.SaleOrderItemId == item.SaleOrderItemId)
                                             .Sum(i => i.Qty ?? 0)
                                             .RoundQty();

                // Revalidates the row against the new total and raises Qty so the row's display
                // refreshes.
                item.Validate();
                item.RaisePropertyChanged(() => item.Qty);
            }

            RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Order matters here. Customers need _initialItems to clone from, and TotalUpdated needs
        /// both Customers and Items in place.
        /// </summary>
        protected override async Task<bool> InitializeInternal()
        {
            SaleOrderShipDate = _initModel.ShipDate;
            _initialItems = await InitItems();
            
            await InitCustomers(_initialItems);
            MapItems(_initialItems);
            TotalUpdated();
            
            return await base.InitializeInternal();
        }

        protected override async Task InitData(object param)
        {
            // A null parameter leaves the panel uninitialized.
            if (param == null)
            {
                return;
            }

            _initModel = param as SplitSaleOrderComparisonInitModel;

            if (_initModel != null)
            {
                // Only set when the parameter really is a SplitSaleOrderComparisonInitModel; the
                // 'as' cast gives null for any other type.
                NotProcessedSaleOrder = _initModel.SaleOrderStatus.IsNotProcessed();
                this.RaisePropertyChanged(() => NotProcessedSaleOrder);
            }
            
            await InitializeInternal();
        }

        protected override void ClearDataInternal()
        {
            _initModel = null;
            Customers = null;
            Items = null;
        }

        /// <summary>
        /// Saving is allowed only while no row is over-allocated. A null total counts as 0. For
        /// example, Qty 10 with 12 allocated blocks saving, while 10 with 10 allows it.
        /// </summary>
        protected override bool CanSave()
        {
            if (Items == null)
            {
                return false;
            }

            return Items.All(x => x.Qty >= (x.AllocatedQty ?? 0));
        }

        /// <summary>
        /// Builds one split request per customer that has a CustomerId and at least one positive
        /// line. When nothing qualifies, it returns before calling the service or base.Save.
        /// </summary>
        protected override async Task Save()
        {
            // DTO
            List<SplitSaleOrderCustomerModel> customers = new List<SplitSaleOrderCustomerModel>();
            
            foreach (SplitSaleOrderComparisonCustomerViewModel customer in Customers)
            {
                if (customer.CustomerId.HasValue)
                {
                    // The 'is > 0' pattern drops lines whose Qty is null, zero or negative, as
                    // well as lines with no SaleOrderItemId.
                    List<SplitSaleOrderComparisonCustomerItemViewModel> items = customer.Items.Where(x => x.SaleOrderItemId.HasValue && x.Qty is > 0).ToList();

                    if (items.Count != 0)
                    {
                        SplitSaleOrderCustomerModel customerModel = new SplitSaleOrderCustomerModel
                        {
                            CustomerId = customer.CustomerId.Value, CustomerPoNumber = customer.CustomerPoNumber,
                            PaymentTermId = customer.PaymentTerm?.Id,
                            ShipDate = customer.ShipDate,
                            ShipToId = customer.SelectedShippingAddress?.Id,
                            ZoneId = customer.ShippingZone?.Id,
                            ShippingInstructionId = customer.ShippingMethod?.Id,
                            ProcessDraftSaleOrdersAutomatically = ProcessDraftSaleOrdersAutomatically,
                            UsePriceFromCustomerLevel = UsePriceFromCustomerLevel,
                            Items = new List<SplitSaleOrderItemModel>()
                        };
                        foreach (SplitSaleOrderComparisonCustomerItemViewModel item in items)
                        {
                            customerModel.Items.Add(new SplitSaleOrderItemModel
                            {
                                SaleOrderItemId = item.SaleOrderItemId.Value,
                                Qty = item.Qty ?? 0,
                                UnitOfMeasureId = item.UnitOfMeasureId,
                                Rate = item.Rate ?? 0
                            });
                        }

                        customers.Add(customerModel);
                    }
                }
            }

            if (customers.Count == 0)
            {
                return;
            }

            // Wait(false) is reached whether or not a result comes back, but it is not reached if
            // Split throws.
            Wait(true);
            SplitSaleOrderResult result = await _saleOrderService.Split(customers);

            if (result != null)
            {
                // Each new order is opened in turn, with a one-second wait after every opening.
                if (OpenNewSaleOrders && result.NewSaleOrderIds != null)
                {
                    foreach (long newSaleOrderId in result.NewSaleOrderIds)
                    {
                        _transactionNavigationHelper.OpenTransaction(BusinessObjectType.SaleOrder, newSaleOrderId);
                        await Task.Delay(1000);
                    }
                }
                
                // The split result is handed back through ViewParams under "SplitOrderResult"
                // before base.Save runs. A null result skips both steps.
                ViewParams["SplitOrderResult"] = result;
                await base.Save();
            }

            Wait(false);
        }

        /// <summary>
        /// Destroys every row and every customer view model before clearing both collections, then
        /// destroys and drops the selection.
        /// </summary>
        protected override void DestroyInternal()
        {
            base.DestroyInternal();

            if (Items != null)
            {
                foreach (SplitSaleOrderComparisonItemViewModel item in Items)
                {
                    item.Destroy();
                }
            }

            Items?.Clear();

            if (Customers != null)
            {
                foreach (SplitSaleOrderComparisonCustomerViewModel customer in Customers)
                {
                    customer.Destroy();
                }
            }

            Customers?.Clear();

            SelectedCustomer?.Destroy();
            SelectedCustomer = null;
        }

        /// <summary>
        /// Copies each customer's line models into Model.Items so the JSON carries the quantities.
        /// The list is stored under "SplitOrderDraftJson". InitCustomers later reads a draft from
        /// the init model's SplitOrderDraftJson and deserializes it as
        /// SplitSoComparisonDetailedPanelCustomerModel.
        /// </summary>
        private Task SaveDraft()
        {
            foreach (SplitSaleOrderComparisonCustomerViewModel customerVm in Customers)
            {
                customerVm.Model.Items =
                    customerVm.Items.Select(x => x.Model).ToList();
            }

            var model = Customers.Select(x => x.Model).ToList();
            var json = JsonConvert.SerializeObject(model);
            ViewParams["SplitOrderDraftJson"] = json;
            return base.Save();
        }

        /// <summary>
        /// With a zone or customer type chosen, it appends one row per matching customer, each with
        /// blank details and cloned lines. With neither chosen, or with no matches, it appends a
        /// single blank row instead.
        /// </summary>
        private async Task AddCustomer()
        {
            if (ShippingZone?.Id != null || CustomerType?.Id != null)
            {
                Wait(true);
                IList<CustomerShortDto> customersData =
                    await _customerService.LoadForSaleOrderSplit(ShippingZone?.Id, CustomerType?.Id);

                if (customersData.Count == 0)
                {
                    Wait(false);
                    // Wait is turned off before returning, because the code below that would turn
                    // it off is skipped.
                    MapCustomers(new[] { new SplitSaleOrderComparisonCustomerModel() }, _initialItems, false);
                    return;
                }

                List<SplitSaleOrderComparisonCustomerViewModel> viewModels = new List<SplitSaleOrderComparisonCustomerViewModel>();

                foreach (CustomerShortDto customer in customersData)
                {
                    var itemVm = DependencyLocatorBase.Resolve<SplitSaleOrderComparisonCustomerViewModel>();
                    itemVm.Parent = this;
                    // Initialize is awaited here before Map, whereas MapCustomers and
                    // RestoreCustomers start it without awaiting.
                    await itemVm.Initialize();
                    itemVm.Map(new SplitSaleOrderComparisonCustomerModel(),
                        _initialItems.Select(x => (SplitSaleOrderComparisonItemModel)x.Clone()).ToList());
                    itemVm.Customer = customer;
                    viewModels.Add(itemVm);
                }

                Wait(false);
                Customers.AddRange(viewModels);
            }
            else
            {
                MapCustomers(new[] { new SplitSaleOrderComparisonCustomerModel() }, _initialItems, false);
            }
        }

        /// <summary>
        /// Asks for confirmation, removes the selected customer, then recomputes the row totals so
        /// that customer's quantities stop counting.
        /// </summary>
        private void DeleteCustomer()
        {
            if (SelectedCustomer != null)
            {
                if (_messageDialog.Show(Resources.Dictionary.m_deleteCustomer, MessageBoxButton.YesNo) ==
                    MessageBoxResult.No)
                {
                    return;
                }

                Customers.Remove(SelectedCustomer);
                TotalUpdated();
            }
        }

        private bool CanDeleteCustomer()
        {
            return SelectedCustomer != null;
        }

        /// <summary>
        /// Rebuilds customers from a draft. Each row keeps the draft model and receives fresh
        /// clones of the current lines. Qty and Rate are then copied from draft lines with a
        /// matching SaleOrderItemId. Current lines missing from the draft keep their cloned values,
        /// and draft lines with no current row are ignored.
        /// </summary>
        private void RestoreCustomers(IList<SplitSoComparisonDetailedPanelCustomerModel> customers,
            IList<SplitSaleOrderComparisonItemModel> items)
        {
            var result = new List<SplitSaleOrderComparisonCustomerViewModel>();

            foreach (SplitSoComparisonDetailedPanelCustomerModel model in customers)
            {
                var viewModel = DependencyLocatorBase.Resolve<SplitSaleOrderComparisonCustomerViewModel>();
                viewModel.Parent = this;
                viewModel.Model = model;
                viewModel.Initialize().Forget();
                viewModel.Map(null, items.Select(x => (SplitSaleOrderComparisonItemModel)x.Clone()).ToList());

                if (model.Items != null)
                {
                    foreach (SplitSaleOrderComparisonCustomerItemViewModel customerItemViewModel in viewModel.Items)
                    {
                        SplitSoComparisonCustomerItemDetailedPanelModel itemModel =
                            model.Items.FirstOrDefault(x => x.SaleOrderItemId == customerItemViewModel.SaleOrderItemId);

                        if (itemModel != null)
                        {
                            customerItemViewModel.Qty = itemModel.Qty;
                            customerItemViewModel.Rate = itemModel.Rate;
                        }
                    }
                }

                result.Add(viewModel);
            }

            Customers = new ObservableRangeCollection<SplitSaleOrderComparisonCustomerViewModel>(result);
        }

        /// <summary>
        /// With replaceCustomers true, the collection is replaced. With false, the rows are
        /// appended, which requires Customers to already exist.
        /// </summary>
        private void MapCustomers(IList<SplitSaleOrderComparisonCustomerModel> customers,
            IList<SplitSaleOrderComparisonItemModel> items, bool replaceCustomers = true)
        {
            List<SplitSaleOrderComparisonCustomerViewModel> result = new List<SplitSaleOrderComparisonCustomerViewModel>();

            foreach (SplitSaleOrderComparisonCustomerModel customer in customers)
            {
                var viewModel = DependencyLocatorBase.Resolve<SplitSaleOrderComparisonCustomerViewModel>();
                viewModel.Parent = this;
                viewModel.Initialize().Forget();
                viewModel.Map(customer, items.Select(x => (SplitSaleOrderComparisonItemModel)x.Clone()).ToList());
                result.Add(viewModel);
            }

            if (replaceCustomers)
            {
                Customers = new ObservableRangeCollection<SplitSaleOrderComparisonCustomerViewModel>(result);
            }
            else
            {
                Customers.AddRange(result);
            }
        }

        /// <summary>
        /// Loads the order lines chosen for the split (all lines when none are chosen) and keeps
        /// them in InitialSaleOrderItems; each becomes one comparison row.
        /// </summary>
        private async Task<IList<SplitSaleOrderComparisonItemModel>> InitItems()
        {
            InitialSaleOrderItems = await _saleOrderItemService.LoadItems(_initModel.Id.GetValueOrDefault(), _initModel.SelectedItems);

            return InitialSaleOrderItems.Select(x => new SplitSaleOrderComparisonItemModel
            {
                Id = x.ItemId,
                Name = x.Item?.Name,
                Description = x.Item?.Description,
                Rate = x.Rate ?? 0,
                Cost = x.ItemCost ?? 0,
                Qty = x.Qty,
                UnitOfMeasureId = x.UnitOfMeasure?.Id,
                UnitOfMeasure = x.UnitOfMeasure?.Name,
                SaleOrderItemId = x.Id,
                DynamicDictionaryArea = x.DynamicDictionaryArea?.Name
            }).ToList();
        }

        /// <summary>
        /// A saved draft (SaveDraft's JSON) rebuilds its customers; otherwise the split starts with
        /// one blank customer row.
        /// </summary>
        private Task InitCustomers(IList<SplitSaleOrderComparisonItemModel> items)
        {
            if (!string.IsNullOrEmpty(_initModel.SplitOrderDraftJson))
            {
                RestoreCustomers(JsonConvert.DeserializeObject<List<SplitSoComparisonDetailedPanelCustomerModel>>(_initModel.SplitOrderDraftJson), items);
            }
            else
            {
                MapCustomers(new[] { new SplitSaleOrderComparisonCustomerModel() }, items);
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Each row gets its own Clone of the model. The default collection view of the new Items
        /// gets FilterItems, and RefreshData applies it.
        /// </summary>
        private void MapItems(IList<SplitSaleOrderComparisonItemModel> items)
        {
            List<SplitSaleOrderComparisonItemViewModel> result = new List<SplitSaleOrderComparisonItemViewModel>();

            foreach (SplitSaleOrderComparisonItemModel item in items)
            {
                SplitSaleOrderComparisonItemViewModel viewModel = DependencyLocatorBase.Resolve<SplitSaleOrderComparisonItemViewModel>();
                viewModel.Model = (SplitSaleOrderComparisonItemModel)item.Clone();
                viewModel.Parent = this;
                viewModel.Initialize().Forget();
                result.Add(viewModel);
            }

            Items = new ObservableRangeCollection<SplitSaleOrderComparisonItemViewModel>(result);
            ItemsView = CollectionViewSource.GetDefaultView(Items);
            ItemsView.Filter = FilterItems;
            RefreshData().Forget();
        }

        /// <summary>
        /// With no search text and the empty-quantity switch off, every row passes. With the switch
        /// on, rows whose AllocatedQty is not 0 are hidden. Search is a case-insensitive substring
        /// match on name or description; for example, "bolt" matches "Steel Bolt". Objects that are
        /// not rows always pass.
        /// </summary>
        private bool FilterItems(object obj)
        {
            if (string.IsNullOrEmpty(ItemsSearch) && !ShowItemsWithEmptyQty)
            {
                return true;
            }

            if (obj is SplitSaleOrderComparisonItemViewModel itemViewModel)
            {
                if (ShowItemsWithEmptyQty && itemViewModel.AllocatedQty != 0)
                {
                    return false;
                }

                if (!string.IsNullOrEmpty(ItemsSearch))
                {
                    return (!string.IsNullOrEmpty(itemViewModel.ItemName) &&
                            itemViewModel.ItemName.ToLower().Contains(ItemsSearch.ToLower()))
                           || (!string.IsNullOrEmpty(itemViewModel.ItemDescription) &&
                               itemViewModel.ItemDescription.ToLower().Contains(ItemsSearch.ToLower()));
                }
            }

            return true;
        }

        /// <summary>
        /// After confirmation, empties every customer line's Qty, then refreshes the filters and
        /// the SelectAll state.
        /// </summary>
        private void ClearAll()
        {
            if (_messageDialog.Show(Resources.Dictionary.m_clearAllQtyFromSplit, MessageBoxButton.YesNo) ==
                MessageBoxResult.No)
            {
                return;
            }

            foreach (var customer in Customers)
            {
                foreach (SplitSaleOrderComparisonCustomerItemViewModel item in customer.Items)
                {
                    item.Qty = null;
                }
            }

            RefreshData().Forget();
        }

        /// <summary>
        /// A Skip of 0 starts a new list; any other Skip appends the page. The result is true when
        /// the page returned any zones. SearchCustomerTypes follows the same paging rule.
        /// </summary>
        private async Task<bool> SearchZones(SearchFilterModel filter)
        {
            IList<NameDto> data =
                await _zoneService.SearchByName(new ZoneFilter(filter.GetNameFilter()));

            if (filter.Skip == 0)
            {
                Zones = new ObservableRangeCollection<NameDto>(data);
            }
            else
            {
                Zones.AddRange(data);
            }

            return data.Any();
        }

        private async Task<bool> SearchCustomerTypes(SearchFilterModel filter)
        {
            var data =
                await _customerTypeService.Search(new CustomerTypeFilter(filter.GetNameFilter()));

            if (filter.Skip == 0)
            {
                CustomerTypes = new ObservableRangeCollection<CustomerTypeDto>(data);
            }
            else
            {
                CustomerTypes.AddRange(data);
            }

            return data.Any();
        }

        /// <summary>
        /// Opens the distribution dialog; closing it without a result does nothing. Targets the
        /// selected visible rows, or every visible row when none are selected, so hidden rows are
        /// never changed.
        /// </summary>
        private async void SetQty()
        {
            DialogControl<DistributeQtyResult> dialog = new DialogControl<DistributeQtyResult>(typeof(SaleOrderSplitDistributeItemsControl));

            DistributeQtyResult result = await dialog.ShowDialog();
            if (result == null)
            {
                return;
            }

            List<SplitSaleOrderComparisonItemViewModel> selectedItems = ItemsView.Cast<SplitSaleOrderComparisonItemViewModel>().Where(x => x.Selected).ToList();

            if (selectedItems.Count == 0)
            {
                selectedItems = ItemsView.Cast<SplitSaleOrderComparisonItemViewModel>().ToList();
            }

            // Equal split. A row without a unit of measure is first cut down to a multiple of the
            // customer count. For example, Qty 10 across 3 customers leaves 9, which gives 3 each.
            // AlignQty then gives the leftover 1 to the first customer, producing 4, 3 and 3.
            if (result.DistributeQtyType == DistributeQtyType.Equal)
            {
                if (Customers.Count == 0)
                {
                    return;
                }

                foreach (SplitSaleOrderComparisonItemViewModel item in selectedItems)
                {
                    List<SplitSaleOrderComparisonCustomerItemViewModel> customerItems = new List<SplitSaleOrderComparisonCustomerItemViewModel>();
                    int index = Items.IndexOf(item);

                    decimal? value;
                    
                    if (string.IsNullOrEmpty(item.UnitOfMeasure))
                    {
                        decimal? remainder = item.Qty % Customers.Count;
                        remainder = item.Qty - remainder;
                        value = remainder / Customers.Count;
                    }
                    else
                    {
                        // With a unit of measure, the raw share is divided and rounded by
                        // RoundQty. Any rounding gap then goes to the last customer.
                        value = item.Qty / Customers.Count;
                    }

                    foreach (SplitSaleOrderComparisonCustomerViewModel customer in Customers)
                    {
                        SplitSaleOrderComparisonCustomerItemViewModel customerItem = customer.Items[index];
                        customerItems.Add(customerItem);

                        // A row with no Qty sets every share to 0, and AlignQty then leaves it
                        // untouched.
                        customerItem.Qty = value.GetValueOrDefault().RoundQty();
                    }

                    AlignQty(item.Qty, customerItems, string.IsNullOrEmpty(item.UnitOfMeasure));
                }
            }
            else
            {
                // Rows without a Qty are skipped by both the percent and the fixed-value modes.
                foreach (SplitSaleOrderComparisonItemViewModel item in selectedItems.Where(x => x.Qty != null))
                {
                    int index = Items.IndexOf(item);
                    
                    // Percent mode. Customers of the same company size share that size's
                    // percentage equally. For example, Qty 100 at 60% with 2 customers of that
                    // size gives 100 / 2 * 60 / 100 = 30 each. Customers with no size have their
                    // line emptied and are excluded from AlignQty.
                    if (result.DistributeQtyType == DistributeQtyType.BasedOnPercent)
                    {
                        List<SplitSaleOrderComparisonCustomerItemViewModel> customerItems = new List<SplitSaleOrderComparisonCustomerItemViewModel>();
                        
                        foreach (SplitSaleOrderComparisonCustomerViewModel customer in Customers)
                        {
                            if (customer.Model.CustomerCompanySize.HasValue)
                            {
                                // The count includes the current customer, so it is at least 1 in
                                // practice. The guard only keeps the division from ever using 0.
                                int count = Customers.Count(x => x.CustomerCompanySize == customer.Model.CustomerCompanySize);

                                if (count == 0)
                                {
                                    count = 1;
                                }
                                
                                decimal? rate = result.CompanyValues[customer.Model.CustomerCompanySize.Value];

                                if (rate != null)
                                {
                                    decimal? value = item.Qty / count * rate.Value / 100;
                                    // Lines without a unit of measure round to whole numbers using
                                    // Math.Round's default midpoint-to-even rule. Lines with one
                                    // use RoundQty.
                                    value = string.IsNullOrEmpty(item.UnitOfMeasure) ? Math.Round(value.Value) : value.Value.RoundQty();
                                    customer.Items[index].Qty = value;
                                }
                                
                                // A customer whose size has no rate keeps its old quantity, but it
                                // is still counted in the alignment sum.
                                customerItems.Add(customer.Items[index]);
                            }
                            else
                            {
                                customer.Items[index].Qty = null;
                            }
                        }
 
                        AlignQty(item.Qty, customerItems, string.IsNullOrEmpty(item.UnitOfMeasure));
                    }
                    else
                    {
                        // Fixed mode. Each sized customer's line is set directly to the value
                        // given for its company size, and customers without a size keep their
                        // quantity.
                        foreach (SplitSaleOrderComparisonCustomerViewModel customer in Customers.Where(x => x.Model.CustomerCompanySize.HasValue))
                        {
                            customer.Items[index].Qty = result.CompanyValues[customer.Model.CustomerCompanySize.Value];
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Moves any gap between the target and the current sum onto the first or last line. For
        /// example, a target of 10 over 3, 3 and 3 adds 1. A negative gap lowers that line instead.
        /// It does nothing when the target is null, the list is empty, or the sum already matches.
        /// </summary>
        private void AlignQty(decimal? qty, IList<SplitSaleOrderComparisonCustomerItemViewModel> items, bool alignByFirst = false)
        {
            if (!qty.HasValue || items.Count == 0) return;

            decimal delta = qty.Value - items.Sum(x => x.Qty ?? 0);

            if (delta == 0) return;

            SplitSaleOrderComparisonCustomerItemViewModel customerItem = alignByFirst ? items.First() : items.Last();
            customerItem.Qty = (customerItem.Qty ?? 0) + delta;
        }

        /// <summary>
        /// Writing the fields directly skips both setters' refreshes, so a single RefreshData runs
        /// at the end.
        /// </summary>
        private void ClearFilter()
        {
            _itemsSearch = null;
            RaisePropertyChanged(nameof(ItemsSearch));
            _showItemsWithEmptyQty = false;
            RaisePropertyChanged(nameof(ShowItemsWithEmptyQty));

            RefreshData().Forget();
        }

        /// <summary>
        /// Re-applies the row filter and each customer's line filter. SelectAll is then recomputed
        /// because the set of visible rows may have changed. ItemsView and Customers must both
        /// exist when this runs.
        /// </summary>
        protected override Task RefreshDataInternal(bool externalRefresh = false)
        {
            ItemsView.Refresh();

            foreach (SplitSaleOrderComparisonCustomerViewModel customer in Customers)
            {
                customer.ItemsView.Refresh();
            }
            
            CheckSelectAll();
            
            return Task.CompletedTask;
        }
    }
}
