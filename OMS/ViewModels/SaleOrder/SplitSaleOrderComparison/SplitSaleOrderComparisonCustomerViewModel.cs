/*
 * Holds one customer's column in a split sale-order comparison: it edits that customer's header
 * data (customer, ship-to address, zone, payment term, ship date) and owns one child row per
 * sale-order item. Map builds the child rows from server data and wires each to this object. The
 * item view is filtered through the parent's own item view, so the parent's filter also hides rows
 * here. Rate×Qty and Cost×Qty are summed into the two totals, which are then pushed up to the
 * parent. The lookup commands all page the same way: a zero Skip replaces the list and a nonzero
 * Skip appends to it.
 */
using System;
using OMS.Attributes;
using OMS.Domain.Models.SaleOrders;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Filter.Dictionary;
using OMS.Models.Shared.PaymentTerm;
using OMS.Models.Shared.SaleOrder.SplitSaleOrderComparison;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Dictionaries;
using OMS.Shared.Common.Extensions;
using OMS.Utils;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.SaleOrder.SplitSaleOrderComparison.Models;
using OMS.Resources;
using System.Collections.Generic;
using MireDex.Client.Utils;
using OMS.Utils.Helpers.Messenger;
using System.ComponentModel;
using System.Threading.Tasks;
using OMS.Domain.Models.Filter;
using OMS.Core.Providers;
using OMS.Shared.Common;
using System.Linq;
using MireDex.Client.Commands;

namespace OMS.ViewModels.SaleOrder.SplitSaleOrderComparison;

public class SplitSaleOrderComparisonCustomerViewModel : EditViewModel<SplitSoComparisonDetailedPanelCustomerModel>
{
    private readonly CustomerService _customerService;
    private readonly ZoneService _zoneService;
    private readonly ShippingMethodService _shippingMethodService;
    private readonly PaymentTermService _paymentTermService;
    private readonly CompanySettingsProvider _companySettingsProvider;

    /// <summary>
    /// While true, TotalUpdated returns at once; Map sets it so that building the rows does not
    /// recompute totals one row at a time.
    /// </summary>
    private bool _preventQtyUpdated;

    private ObservableRangeCollection<CustomerShortDto> _customers;
    private ObservableRangeCollection<PaymentTermDto> _paymentTerms;
    private ObservableRangeCollection<SplitSaleOrderComparisonCustomerItemViewModel> _items;
    private ICollectionView? _itemsView;
    private ObservableRangeCollection<NameDto> _zones;
    private ObservableRangeCollection<NameDto> _shippingMethods;
    private ObservableRangeCollection<CustomerAddressDto> _shippingAddresses;
    private WeakReferenceEx<SplitSaleOrderComparisonViewModel> _parentViewModel;

    public SplitSaleOrderComparisonCustomerViewModel(
        IValidationManager validationManager, 
        CustomerService customerService,
        ZoneService zoneService,
        NavigationManager navigationManager,
        ShippingMethodService shippingMethodService,
        Messenger messenger,
        ViewParams viewParams, 
        PaymentTermService paymentTermService, 
        CompanySettingsProvider companySettingsProvider) 
        : base(validationManager, viewParams, navigationManager, messenger)
    {
        _customerService = customerService;
        _zoneService = zoneService;
        _shippingMethodService = shippingMethodService;
        _paymentTermService = paymentTermService;
        _companySettingsProvider = companySettingsProvider;
    }

    public AsyncDelegateCommand<SearchFilterModel> SearchCustomersByNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchCustomersByNameCommand, SearchCustomersByName);

    public AsyncDelegateCommand<SearchFilterModel> SearchZonesCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchZonesCommand, SearchZones);

    public AsyncDelegateCommand<SearchFilterModel> SearchShippingMethodsByNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchShippingMethodsByNameCommand, SearchShippingMethodsByName);

    public AsyncDelegateCommand<SearchFilterModel> SearchCustomerShippingAddressCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchCustomerShippingAddressCommand, SearchCustomerShippingAddress);

    public AsyncDelegateCommand<SearchFilterModel> SearchPaymentTermsByNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchPaymentTermsByNameCommand, SearchPaymentTermsByName);

    public string? CustomerName { get => Model.CustomerName; set { Model.CustomerName = value; RaisePropertyChanged(() => CustomerName); } }

    public string? CustomerPoNumber => Model.CustomerPoNumber;

    public DateTime? ShipDate { get => Model.ShipDate; set => Model.ShipDate = value; }

    public decimal? CustomerTotal { get => Model.CustomerTotal; set { Model.CustomerTotal = value; RaisePropertyChanged(() => CustomerTotal); } }

    public decimal? MyTotal { get => Model.MyTotal; set { Model.MyTotal = value; RaisePropertyChanged(() => MyTotal); } }

    public ObservableRangeCollection<SplitSaleOrderComparisonCustomerItemViewModel> Items { get => _items; set => _items = value; }

    public ICollectionView? ItemsView { get => _itemsView; set => _itemsView = value; }

    public long? CustomerId => Model.CustomerId;

    /// <summary>
    /// Assigning a customer starts SetCustomerAdditionalInfo without awaiting it, so the address,
    /// zone and payment term fields fill in after the setter has returned.
    /// </summary>
    public CustomerShortDto? Customer { get => Model.Customer; set { Model.Customer = value; _ = SetCustomerAdditionalInfo(); } }

    public ObservableRangeCollection<CustomerShortDto> Customers { get => _customers; set => _customers = value; }

    public NameDto? ShippingZone { get => Model.ShippingZone; set { Model.ShippingZone = value; RaisePropertyChanged(() => ShippingZone); RaisePropertyChanged(() => ShippingZoneName); } }

    public string? ShippingZoneName => ShippingZone?.Name;

    public ObservableRangeCollection<NameDto> Zones { get => _zones; set => _zones = value; }

    public ObservableRangeCollection<NameDto> ShippingMethods { get => _shippingMethods; set => _shippingMethods = value; }

    public NameDto? ShippingMethod => Model.ShippingMethod;

    public ObservableRangeCollection<CustomerAddressDto> ShippingAddresses { get => _shippingAddresses; set => _shippingAddresses = value; }

    public CustomerAddressDto? SelectedShippingAddress { get => Model.ShippingAddress; set { Model.ShippingAddress = value; RaisePropertyChanged(() => SelectedShippingAddress); } }

    public ObservableRangeCollection<PaymentTermDto> PaymentTerms { get => _paymentTerms; set => _paymentTerms = value; }

    public PaymentTermDto? PaymentTerm { get => Model.PaymentTermDto; set { Model.PaymentTermDto = value; RaisePropertyChanged(() => PaymentTerm); } }

    public CompanySize? CustomerCompanySize { get => Model.CustomerCompanySize; set => Model.CustomerCompanySize = value; }

    /// <summary>
    /// The parent is held through a weak reference; once a wrapper exists it is reused and only its
    /// target is replaced.
    /// </summary>
    public SplitSaleOrderComparisonViewModel? Parent
    {
        get => _parentViewModel?.Target;
        set
        {
            if (_parentViewModel == null)
            {
                _parentViewModel = new WeakReferenceEx<SplitSaleOrderComparisonViewModel>(value);
            }
            else
            {
                _parentViewModel.Target = value;
            }
        }
    }

    public bool DoNotRecalculateQtyAfterUnitPerCaseUpdated { get; set; }

    /// <summary>
    /// Null rates, costs or quantities count as zero; for example, rows (Rate 10, Qty 3) and (Rate
    /// 5, Qty null) give CustomerTotal 30. It returns without changing the totals while Map is
    /// running or when there are no rows.
    /// </summary>
    public void TotalUpdated()
    {
        if (_preventQtyUpdated)
            return;
        if (Items == null || !Items.Any())
            return;

        CustomerTotal = Items
            .Sum(x => x.Rate.GetValueOrDefault() * x.Qty.GetValueOrDefault());

        MyTotal = Items
            .Sum(x => x.Cost.GetValueOrDefault() * x.Qty.GetValueOrDefault());

        Parent?.TotalUpdated();
    }

    ///<summary>
    /// Maps items from server to child view models
    ///</summary>
    ///<param name="model">Customer model</param>
    ///<param name="items">List of items from method</param>
    public void Map(SplitSaleOrderComparisonCustomerModel model, IList<SplitSaleOrderComparisonItemModel> items)
    {
        // Set before any mapping so that total updates raised while the rows are built are ignored
        // until the single recompute at the end.
        _preventQtyUpdated = true;

        if (model != null)
        {
            if (model.CustomerDto != null)
            {
                // Going through the property setter here also starts the additional-info load for
                // this customer.
                Customer = model.CustomerDto;
                Model.CustomerName = model.Name;
                Model.CustomerId = model.Id;
                Model.CustomerPoNumber = model.CustomerPoNumber;
            }
            else
            {
                Model.CustomerName = model.Name;
                Model.CustomerId = model.Id;
                Model.CustomerPoNumber = model.CustomerPoNumber;
                // Written straight to the model, bypassing the Customer setter, so no additional
                // info is loaded for this minimal customer built from the id and name.
                Model.Customer = new CustomerShortDto
                {
                    Id = Model.CustomerId,
                    Name = CustomerName
                };
            }
        }


        List<SplitSaleOrderComparisonCustomerItemViewModel> newItems = new();
        foreach (SplitSaleOrderComparisonItemModel item in items)
        {
            SplitSaleOrderComparisonCustomerItemViewModel vm = DependencyLocatorBase.Resolve<SplitSaleOrderComparisonCustomerItemViewModel>();

            //Finding SO item, because customer's PO items don't have description
            var soItem = Parent.InitialSaleOrderItems.FirstOrDefault(x => x.Id == item.SaleOrderItemId);

            vm.Initialize();
            vm.Parent = this;
            vm.Map(item, soItem, Model.CustomerId);
            newItems.Add(vm);
        }

        // A new collection is created rather than the old one being refilled, so the view below is
        // rebuilt for the new instance.
        Items = new ObservableRangeCollection<SplitSaleOrderComparisonCustomerItemViewModel>(newItems);

        ItemsView = System.Windows.Data.CollectionViewSource.GetDefaultView(Items);
        // Once the filter is attached, the parent's filtering is mirrored: a row here is visible
        // only if the matching parent row is visible.
        ItemsView.Filter = FilterItems;
        ItemsView.Refresh();

        _preventQtyUpdated = false;

        TotalUpdated();
        // The child's own TotalUpdated already notifies the parent when there are rows; this call
        // also reaches the parent when there are none, because then the child returns early.
        Parent?.TotalUpdated();
        RaisePropertiesChanged();
    }

    /// <summary>
    /// Relies on Items being in the same order as Parent.Items: the row at index 2 here is shown
    /// only if Parent.Items[2] is in the parent's filtered view. Anything that is not an item row
    /// is hidden.
    /// </summary>
    public bool FilterItems(object obj)
    {
        if (Parent.ItemsView == null || Parent.Items == null)
        {
            //No filter possible when ItemsView is not defined and initialized
            //Or when no data is presented
            return true;
        }

        if (obj is SplitSaleOrderComparisonCustomerItemViewModel item)
        {
            var index = Items.IndexOf(item);
            var viewSoItem = Parent.Items[index];
            return Parent.ItemsView.Contains(viewSoItem);
        }

        return false;
    }

    protected override async Task<bool> InitializeInternal()
    {
        // The base initialization is started first and awaited last, so the company-settings fetch
        // runs while it is still in progress.
        var resultTask = base.InitializeInternal();

        DoNotRecalculateQtyAfterUnitPerCaseUpdated = (await _companySettingsProvider.Get()).DoNotRecalculateQtyAfterUnitPerCaseUpdated;

        return await resultTask;
    }

    /// <summary>
    /// Each child row is destroyed before the list is cleared, and the parent link is dropped last.
    /// </summary>
    protected override void DestroyInternal()
    {
        base.DestroyInternal();

        foreach (var item in Items)
        {
            item.Destroy();
        }

        Items.Clear();

        Parent = null;
    }

    /// <summary>
    /// Returns whether the page held any rows. A zero Skip swaps in a new collection and raises a
    /// change notification; later pages are appended to the existing one.
    /// </summary>
    private async Task<bool> SearchCustomersByName(SearchFilterModel filter)
    {
        var data = await _customerService.SearchCustomersByName(filter);

        if (filter.Skip == 0)
        {
            Customers = new ObservableRangeCollection<CustomerShortDto>(data);
            RaisePropertyChanged(() => Customers);
        }
        else
        {
            Customers.AddRange(data);
        }
        return data.Any();
    }

    private async Task<bool> SearchCustomerShippingAddress(SearchFilterModel filter)
    {
        // With no customer or customer id there is nothing to search, so the list is reset to
        // empty and false is returned.
        if (Customer == null || !Customer.Id.HasValue)
        {
            ShippingAddresses = new ObservableRangeCollection<CustomerAddressDto>();
            RaisePropertyChanged(() => ShippingAddresses);
            return false;
        }

        var data = await _customerService.SearchExtendedShippingAddresses(Customer!.Id!.Value, filter);

        if (filter.Skip == 0)
        {
            ShippingAddresses = new ObservableRangeCollection<CustomerAddressDto>(data);
            RaisePropertyChanged(() => ShippingAddresses);
        }
        else
        {
            ShippingAddresses.AddRange(data);
        }
        return data.Any();
    }

    private async Task<bool> SearchShippingMethodsByName(SearchFilterModel filter)
    {
        // The search text and the paging offset are forwarded, so a nonzero Skip fetches the next
        // page.
        var data = await _shippingMethodService.Search(new SearchFilterModel
        {
            Search = filter.Search,
            Skip = filter.Skip
        });

        if (filter.Skip == 0)
        {
            ShippingMethods = new ObservableRangeCollection<NameDto>(data);
            RaisePropertyChanged(() => ShippingMethods);
        }
        else
        {
            ShippingMethods.AddRange(data);
        }
        return data.Any();
    }

    /// <summary>
    /// Additional info is fetched only when the customer has none yet. After that, the default
    /// shipping address, zone, payment term, id, name and company size are copied from the
    /// customer, and each is set to null when the customer is null.
    /// </summary>
    private async Task SetCustomerAdditionalInfo()
    {
        if (Customer != null && Customer.AdditionalInfo == null)
        {
            Customer.AdditionalInfo = await _customerService.LoadAdditionalInfo(Customer!.Id!.Value);
        }

        SelectedShippingAddress = Customer?.AdditionalInfo?.DefaultShippingAddressModel;
        ShippingZone = Customer?.AdditionalInfo?.Zone;

        Model.CustomerId = Customer?.Id;

        CustomerCompanySize = (CompanySize?)Customer?.CompanySize;

        CustomerName = Customer?.Name;

        PaymentTerm = Customer?.AdditionalInfo?.PaymentTerm;
        // A ship date that is already set is kept; only an empty one takes the parent sale order's
        // ship date.
        if (ShipDate == null)
        {
            ShipDate = Parent.SaleOrderShipDate;
        }

        RaisePropertyChanged(() => CustomerId);
    }

    /// <summary>
    /// Search and fill shipping zones by name from server
    /// </summary>
    private async Task<bool> SearchZones(SearchFilterModel filter)
    {
        // Only zones in the Active state are requested, matching the name taken from the search
        // filter.
        var data = await _zoneService.SearchByName(new ZoneFilter(filter.GetNameFilter(), Shared.Common.Enums.ActiveState.Active));

        if (filter.Skip == 0)
        {
            Zones = new ObservableRangeCollection<NameDto>(data);
            RaisePropertyChanged(() => Zones);
        }
        else
        {
            Zones.AddRange(data);
        }
        return data.Any();
    }

    /// <summary>
    /// Search and fill payment terms by name from server
    /// </summary>
    private async Task<bool> SearchPaymentTermsByName(SearchFilterModel filter)
    {
        // The incoming filter is passed through unchanged; paging follows the same
        // replace-or-append pattern as the other searches.
        var data = await _paymentTermService.Search(filter);
        if (filter.Skip == 0)
        {
            PaymentTerms = new ObservableRangeCollection<PaymentTermDto>(data);
            RaisePropertyChanged(() => PaymentTerms);
        }
        else
        {
            PaymentTerms.AddRange(data);
        }
        return data.Any();
    }

}
