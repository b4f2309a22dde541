/*
 * Drives the customer list for the offer chosen in a parent offers tab. ApplySearchParams copies
 * the filter inputs into the list filter, and each result DTO is wrapped in a
 * CrmBrandCustomersItemViewModel that points back here, whose selection then feeds the commands.
 * The offer comes from ParentViewModel.SelectedModel, held weakly, and the commands check for an
 * offer group id before acting. The grandparent, reached through ParentViewModel.ParentViewModel,
 * owns the SO and PO history panels, the price sheet panel and the multi-recipient e-mail panel
 * that the commands open. Creating or deleting customer requests goes through the inventory
 * service and is followed by a reload.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Crm;
using OMS.Models.Shared.Crm.Brand;
using OMS.Models.Shared.Crm.Inventory;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.Customer;
using OMS.Models.Shared.Filter.Crm;
using OMS.Models.Shared.Filter.CustomerRequest;
using OMS.Models.Shared.Filter.Dictionary;
using OMS.Remote.Services.Crm;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Dictionaries;
using OMS.Schedule.Common.ViewModels.Interfaces;
using OMS.Shared.Common;
using OMS.Shared.Common.DateRange;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.EmailTemplate;
using OMS.View.Email.Models;
using OMS.ViewModels.Crm.DetailedPanels.Models;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Crm;
using OMS.ViewModels.SaleOrder.DetailedPanels.Models;

namespace OMS.ViewModels.CrmInventoryOverview;

public partial class CrmInventoryOverviewOffersCustomersViewModel : ListViewModel<CrmBrandCustomerItemDto, CRMInventoryOfferCustomerFilter, CrmBrandCustomersItemViewModel>, ISelectableListViewModel
{
    private readonly CustomerTypeService _customerTypeService;
    private readonly CustomerService _customerService;
    private readonly CRMInventoryService _crmInventoryService;

    /// <summary>
    /// Held weakly, so this view model does not keep the tab alive; once the tab is collected
    /// ParentViewModel returns null and the paths reading it through ?. do nothing.
    /// </summary>
    private WeakReferenceEx<CrmInventoryOverviewOffersTabViewModel> _parentViewModel;

    /// <summary>
    /// Backing fields for the filter inputs; ApplySearchParams copies them into Filter, and
    /// ClearFilter resets them without going through the setters.
    /// </summary>
    private ObservableRangeCollection<CustomerTypeDto> _customerTypes;
    private CustomerTypeDto _selectedCustomerType;
    private DateRange _purchaseDate;
    private bool _havePurchased;
    private bool _haveNotPurchased;
    private bool _selectAll;
    private ObservableCollection<NameDto> _selectedSalesReps;
    private CrmBrandOverviewInfoDto _overviewInfo;
    private ObservableRangeCollection<CustomerShortDto> _customers;
    private CustomerShortDto _selectedCustomer;
    private bool _showEmailSent;
    private bool _showEmailNotSent;
    private bool _showRequested;
    private bool _showNotRequested;
    private bool _showOpenOrders;

    public CrmInventoryOverviewOffersCustomersViewModel(
        ViewParams viewParams,
        CRMInventoryService crmInventoryService,
        NavigationManager navigationManager,
        Messenger messenger,
        CustomerTypeService customerTypeService,
        CustomerService customerService)
        : base(viewParams, crmInventoryService, navigationManager, messenger)
    {
        _customerTypeService = customerTypeService;
        _customerService = customerService;
        _crmInventoryService = crmInventoryService;
    }

    #region Commands
    /// <summary>
    /// The history, price sheet and e-mail commands are enabled only while CanGetInfo finds an
    /// offer group id on the parent's selected offer.
    /// </summary>
    public DelegateCommand ViewSoHistoryCommand =>
        GetCommand(() => ViewSoHistoryCommand, ViewSoHistory, CanGetInfo);

    public DelegateCommand ViewPoHistoryCommand =>
        GetCommand(() => ViewPoHistoryCommand, ViewPoHistory, CanGetInfo);

    public DelegateCommand ViewPriceSheetsCommand =>
        GetCommand(() => ViewPriceSheetsCommand, ViewPriceSheets, CanGetInfo);

    public DelegateCommand SendPriceSheetCommand =>
        GetCommand(() => SendPriceSheetCommand, SendPriceSheet, CanGetInfo);

    /// <summary>
    /// Used for paged lookups: the handlers replace the collection when Skip is 0 and append to it
    /// otherwise.
    /// </summary>
    public AsyncDelegateCommand<SearchFilterModel> SearchCustomerTypesCommand =>
        GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(
            () => SearchCustomerTypesCommand,
            SearchCustomerTypes);

    public AsyncDelegateCommand<SearchFilterModel> SearchCustomersCommand =>
        GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(
            () => SearchCustomersCommand,
            SearchCustomers);

    /// <summary>
    /// Enabled when any row is selected; the delete command additionally needs a selected row that
    /// has a RequestDate.
    /// </summary>
    public AsyncDelegateCommand<object> CustomerRequestCommand =>
        GetAsyncCommand<AsyncDelegateCommand<object>, object>(
            () => CustomerRequestCommand,
            CustomerRequest,
            CanUseCustomerRequest);

    public AsyncDelegateCommand<object> DeleteRequestCommand =>
        GetAsyncCommand<AsyncDelegateCommand<object>, object>(
            () => DeleteRequestCommand,
            DeleteRequest,
            CanDeleteCustomerRequest);
    #endregion

    #region Properties
    public CrmInventoryOverviewOffersTabViewModel ParentViewModel
    {
        // Returns null when no parent was set or the parent has already been collected.
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<CrmInventoryOverviewOffersTabViewModel>(value);
    }

    public bool SelectAll => _selectAll;

    public ObservableCollection<NameDto> SelectedSalesReps => _selectedSalesReps;

    /// <summary>
    /// Computed from the parent's selection, so these raise no change notification on their own;
    /// RefreshDataInternal raises them explicitly.
    /// </summary>
    public Guid? OfferGroupId => ParentViewModel?.SelectedModel?.Model?.InventoryOfferGroupId;

    public string OfferName => ParentViewModel?.SelectedModel?.OfferSubject;

    public CrmBrandOverviewInfoDto OverviewInfo => _overviewInfo;

    public ObservableRangeCollection<CustomerTypeDto> CustomerTypes
    {
        get => _customerTypes;
        set
        {
            _customerTypes = value;
            RaisePropertyChanged(() => CustomerTypes);
        }
    }

    public CustomerTypeDto SelectedCustomerType { get => _selectedCustomerType; set { _selectedCustomerType = value; RaisePropertyChanged(() => SelectedCustomerType); } }

    public ObservableRangeCollection<CustomerShortDto> Customers
    {
        get => _customers;
        set
        {
            _customers = value;
            RaisePropertyChanged(() => Customers);
        }
    }

    public CustomerShortDto SelectedCustomer { get => _selectedCustomer; set { _selectedCustomer = value; RaisePropertyChanged(() => SelectedCustomer); } }

    public DateRange PurchaseDate => _purchaseDate;

    public bool HavePurchased { get => _havePurchased; set { _havePurchased = value; RaisePropertyChanged(() => HavePurchased); } }

    public bool HaveNotPurchased { get => _haveNotPurchased; set { _haveNotPurchased = value; RaisePropertyChanged(() => HaveNotPurchased); } }

    public bool ShowEmailSent { get => _showEmailSent; set { _showEmailSent = value; RaisePropertyChanged(() => ShowEmailSent); } }

    public bool ShowEmailNotSent { get => _showEmailNotSent; set { _showEmailNotSent = value; RaisePropertyChanged(() => ShowEmailNotSent); } }

    public bool ShowRequested { get => _showRequested; set { _showRequested = value; RaisePropertyChanged(() => ShowRequested); } }

    public bool ShowNotRequested { get => _showNotRequested; set { _showNotRequested = value; RaisePropertyChanged(() => ShowNotRequested); } }

    public bool ShowOpenOrders => _showOpenOrders;
    #endregion

    /// <summary>
    /// Called when a row's selection changes. All returns true on an empty Items, so SelectAll
    /// becomes true when the list has no rows; with three rows and two selected it is false. The
    /// can-execute refresh lets the request commands follow the selection.
    /// </summary>
    public void SelectionChanged()
    {
        _selectAll = Items.All(x => x.Selected);
        RaisePropertyChanged(() => SelectAll);
        RaiseCanExecuteChanged();
    }

    public void ClearFilters()
    {
        ClearFilter();
    }

    protected override void ApplySearchParams()
    {
        base.ApplySearchParams();

        // Without a chosen offer the method stops after the base step, and none of the fields
        // below are written into Filter.
        if (ParentViewModel?.SelectedModel?.Model?.InventoryOfferGroupId == null)
        {
            return;
        }

        // Null selections become null ids, and a null PurchaseDate sends neither date bound.
        Filter.CustomerId = SelectedCustomer?.Id;
        Filter.CustomerTypeId = SelectedCustomerType?.Id;
        Filter.HaveNotPurchased = HaveNotPurchased;
        Filter.HavePurchased = HavePurchased;
        Filter.ShowEmailSent = ShowEmailSent;
        Filter.ShowEmailNotSent = ShowEmailNotSent;
        Filter.ShowRequested = ShowRequested;
        Filter.ShowNotRequested = ShowNotRequested;
        Filter.PurchaseDateFrom = PurchaseDate?.StartDate;
        Filter.PurchaseDateTo = PurchaseDate?.EndDate;
        Filter.OfferGroupId = ParentViewModel.SelectedModel.Model.InventoryOfferGroupId;
    }

    protected override IEnumerable<CrmBrandCustomersItemViewModel> MapSearchResultToItems(
        IEnumerable<CrmBrandCustomerItemDto> items)
    {
        // ToList materialises the projection, so each DTO gets exactly one resolved row view
        // model; a lazy Select would resolve new ones on every enumeration. ParentViewModel is set
        // before Model.
        return items.Select(item =>
            {
                var viewModel = DependencyLocatorBase.DependencyContainer.Resolve<CrmBrandCustomersItemViewModel>();
                viewModel.ParentViewModel = this;
                viewModel.Model = item;

                return viewModel;
            })
            .ToList();
    }

    protected override async Task ClearFilter()
    {
        // Writes backing fields directly, bypassing the property setters, then calls
        // RaisePropertiesChanged once before reloading. PurchaseDate, ShowOpenOrders and
        // SelectedSalesReps have no setters, and their fields are written only here.
        _selectedCustomer = null;
        _selectedCustomerType = null;
        _haveNotPurchased = false;
        _havePurchased = false;
        _showEmailSent = false;
        _showEmailNotSent = false;
        _showRequested = false;
        _showNotRequested = false;
        _purchaseDate = null;
        _showOpenOrders = false;
        _selectAll = false;
        _selectedSalesReps = null;

        RaisePropertiesChanged();
        await RefreshData();
    }

    protected override async Task RefreshDataInternal(bool externalRefresh = false)
    {
        // Select-all is cleared before the reload. OfferGroupId and OfferName are computed from
        // the parent's selection and raise nothing themselves, so they are announced here.
        _selectAll = false;

        RaisePropertyChanged(() => SelectAll);
        RaisePropertyChanged(() => OfferGroupId);
        RaisePropertyChanged(() => OfferName);

        await base.RefreshDataInternal(externalRefresh);

        // After the reload, an SO or PO history panel that is already visible is shown again with
        // the current offer and the rows selected now.
        if (ParentViewModel?.ParentViewModel?.SoHistoryViewModel?.IsVisiblePanel == true)
        {
            ViewSoHistory();
        }

        if (ParentViewModel?.ParentViewModel?.PoHistoryViewModel?.IsVisiblePanel == true)
        {
            ViewPoHistory();
        }
    }

    /// <summary>
    /// Replaces CustomerTypes when Skip is 0 and appends otherwise, so a request with Skip 20 adds
    /// to the list already shown; CustomerTypes must then be non-null. Returns whether this page
    /// had any results.
    /// </summary>
    private async Task<bool> SearchCustomerTypes(SearchFilterModel filter)
    {
        var customerTypes = await _customerTypeService.Search(new CustomerTypeFilter(filter.GetNameFilter()));

        if (filter.Skip == 0)
        {
            CustomerTypes = new ObservableRangeCollection<CustomerTypeDto>(customerTypes);
        }
        else
        {
            CustomerTypes.AddRange(customerTypes);
        }

        return customerTypes.Any();
    }

    /// <summary>
    /// Same paging pattern as SearchCustomerTypes, over customers found by name.
    /// </summary>
    private async Task<bool> SearchCustomers(SearchFilterModel filter)
    {
        var customers = await _customerService.SearchCustomersByName(filter);

        if (filter.Skip == 0)
        {
            Customers = new ObservableRangeCollection<CustomerShortDto>(customers);
        }
        else
        {
            Customers.AddRange(customers);
        }

        return customers.Any();
    }

    private bool CanGetInfo()
    {
        return ParentViewModel?.SelectedModel?.Model?.InventoryOfferGroupId != null;
    }

    private void ViewPoHistory()
    {
        if (ParentViewModel?.ParentViewModel?.PoHistoryViewModel == null ||
            ParentViewModel?.SelectedModel?.Model?.InventoryOfferGroupId == null)
        {
            return;
        }

        // Ids come from each selected row's Model.Id; rows with a null id are skipped, and with
        // nothing selected the list sent is empty.
        var customerIds = Items.Where(x => x.Selected && x.Model.Id != null)
            .Select(x => x.Model.Id!.Value)
            .ToList();

        ParentViewModel.ParentViewModel.PoHistoryViewModel.Show(
            new CRMInventoryOfferPoHistoryFilter
            {
                CustomerIds = customerIds,
                InventoryOfferGroupId = ParentViewModel.SelectedModel.Model.InventoryOfferGroupId,
            });
    }

    /// <summary>
    /// Mirrors ViewPoHistory, opening the SO history panel with the same id list and offer group.
    /// </summary>
    private void ViewSoHistory()
    {
        if (ParentViewModel?.ParentViewModel?.SoHistoryViewModel == null ||
            ParentViewModel?.SelectedModel?.Model?.InventoryOfferGroupId == null)
        {
            return;
        }

        var customerIds = Items.Where(x => x.Selected && x.Model.Id != null)
            .Select(x => x.Model.Id!.Value)
            .ToList();

        ParentViewModel.ParentViewModel.SoHistoryViewModel.Show(new SoHistoryListDetailedPanelModel
        {
            CustomerIds = customerIds,
            InventoryOfferGroupId = ParentViewModel.SelectedModel.Model.InventoryOfferGroupId,
        });
    }

    private void ViewPriceSheets()
    {
        if (ParentViewModel?.SelectedModel?.Model?.InventoryOfferGroupId == null)
        {
            return;
        }

        // Unlike the history views, ids come from the row's own Id, and the panel call below is
        // null-conditional, so a missing price sheet panel ends quietly.
        var customerIds = Items.Where(x => x.Selected && x.Id != null)
            .Select(x => x.Id!.Value)
            .ToList();

        ParentViewModel?.ParentViewModel?.CrmPriceSheetsViewModel?.Show(new CRMInventoryOfferLoadPriceSheetInfosModel
        {
            CustomerIds = customerIds,
            InventoryOfferGroupId = ParentViewModel.SelectedModel.Model.InventoryOfferGroupId,
        });
    }

    /// <summary>
    /// Sends to the selected rows, or to every loaded row when none is selected, in the overview's
    /// multi-recipient e-mail panel. Rows are grouped by customer, so one customer is one owner.
    /// The offer group id travels as the panel's additional data.
    /// </summary>
    private void SendPriceSheet()
    {
        var emailPanel = ParentViewModel?.ParentViewModel?.MultiRecipientEmailPanelViewModel;
        var offer = ParentViewModel?.SelectedModel?.Model;
        // Either missing piece ends the command without showing anything.
        if (emailPanel == null || offer == null)
        {
            return;
        }

        var selected = Items
            .Where(x => x.Selected)
            .Select(x => x.Model)
            .ToList();

        // No selection means every loaded row; with an empty list OwnerContacts ends up empty but
        // the panel still opens.
        if (selected.Count == 0)
        {
            selected = Items
                .Select(x => x.Model)
                .ToList();
        }

        // Rows sharing Id, Name and ExtendedName collapse into one owner: rows for customers A, A
        // and B give two owner entries. The owners carry no contacts at this point.
        var contactInfoList = selected
            .GroupBy(x => new
            {
                x.Id,
                x.Name,
                x.ExtendedName
            })
            .Select(group => new MultiRecipientEmailOwnerContactsModel
            {
                Owner = new NameDto
                {
                    Id = group.Key.Id,
                    Name = group.Key.Name,
                    ExtendedName = group.Key.ExtendedName
                }
            })
            .ToList();

        // With OfferName Spring the default subject is Price Sheet Spring; a null OfferName leaves
        // just Price Sheet followed by a space.
        emailPanel.Show(new MultiRecipientEmailPanelModel
        {
            OrderId = offer.Id,
            OrderType = BusinessObjectType.InventoryOffer,
            OwnerContacts = contactInfoList,
            DefaultSubject = $"Price Sheet {OfferName}",
            EmailTemplateActionType = EmailTemplateActionType.OnSalesRepEmail,
            AdditionalData = offer.InventoryOfferGroupId
        });
    }

    /// <summary>
    /// A request needs at least one selected row as well as a chosen offer.
    /// </summary>
    /// <summary>
    /// Records a customer request on the chosen offer for every selected customer, then reloads the
    /// list so the rows show their request dates.
    /// </summary>
    private async Task<bool> CustomerRequest(object param)
    {
        // The id is read once, so the check and the value sent are the same even if the parent's
        // selection changes meanwhile.
        var groupId = OfferGroupId;
        if (groupId == null)
        {
            return false;
        }

        // Rows without an Id are left out of the request; if the awaited call throws, the reload
        // below is skipped.
        await _crmInventoryService.CreateCustomerRequests(new OfferCustomerRequestModel
        {
            GroupId = groupId.Value,
            CustomerIds = SelectedCustomerIds()
        });

        await RefreshData();
        return true;
    }

    /// <summary>
    /// Removes the customer requests of the selected customers on the chosen offer, then reloads
    /// the list.
    /// </summary>
    private async Task<bool> DeleteRequest(object param)
    {
        var groupId = OfferGroupId;
        if (groupId == null)
        {
            return false;
        }

        // Sends every selected id, including rows without a RequestDate; CanDeleteCustomerRequest
        // only needs one selected row that has one.
        await _crmInventoryService.DeleteCustomerRequests(new OfferCustomerRequestModel
        {
            GroupId = groupId.Value,
            CustomerIds = SelectedCustomerIds()
        });

        await RefreshData();
        return true;
    }

    /// <summary>
    /// Selected rows with a null Id are dropped: selecting rows with ids 5, null and 9 yields 5 and
    /// 9.
    /// </summary>
    private IList<long> SelectedCustomerIds() =>
        Items.Where(x => x.Selected && x.Id != null).Select(x => x.Id!.Value).ToList();

    private bool CanUseCustomerRequest(object param)
    {
        return Items.Any(x => x.Selected) && CanGetInfo();
    }

    /// <summary>
    /// Enabled only when an offer is chosen and some selected row already has a RequestDate, so
    /// there is a request to remove.
    /// </summary>
    private bool CanDeleteCustomerRequest(object param)
    {
        return Items.Any(x => x.Selected && x.RequestDate != null) && CanGetInfo();
    }
}
