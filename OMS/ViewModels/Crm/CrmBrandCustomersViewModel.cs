/*
 * Drives a filtered list of customers for one or more CRM brands, built on ListViewModel. Setting
 * BrandIds starts a refresh, and ApplySearchParams copies the filter properties into Filter before
 * each search. MapSearchResultToItems then wraps each returned DTO in an item view model that
 * points back here. After each refresh the overview block is loaded, but only when exactly one
 * brand is chosen. Item selection, reported back through SelectionChanged, feeds commands that
 * open SO and PO history panels, price sheets and a multi-recipient email, and that create or
 * delete brand–customer requests. The price sheet and email commands reach panels owned by the
 * parent CrmViewModel, so ParentViewModel must be set before they run.
 */
using Microsoft.VisualStudio.Threading;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.Customer;
using OMS.Models.Shared.Filter.Crm;
using OMS.Models.Shared.Filter.Customer;
using OMS.Models.Shared.Filter.Dictionary;
using OMS.Models.Shared.Filter.SaleOrder;
using OMS.Models.Shared.SaleOrder;
using OMS.Navigation;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Dictionaries;
using OMS.Schedule.Common.ViewModels.Interfaces;
using OMS.Shared.Common;
using OMS.Shared.Common.DateRange;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.EmailTemplate;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Extensions;
using OMS.UnitOfMeasure.Models;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Email.Models;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Crm.DetailedPanels;
using OMS.ViewModels.Crm.DetailedPanels.Models;
using OMS.ViewModels.SaleOrder.DetailedPanels;
using OMS.ViewModels.SaleOrder.DetailedPanels.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using OMS.Models.Shared.Crm;
using OMS.Models.Shared.Crm.Brand;
using OMS.Models.Shared.Filter.BrandCustomerRequest;
using OMS.Remote.Services.Crm;

namespace OMS.ViewModels.Crm
{
    /// <summary>
    /// Each item's Selected flag drives SelectAll, the contents of the history and price sheet
    /// panels, and whether the request commands are enabled.
    /// </summary>
    public class CrmBrandCustomersViewModel : ListViewModel<CrmBrandCustomerItemDto, CrmBrandCustomerFilter, CrmBrandCustomersItemViewModel>, ISelectableListViewModel
    {
        private readonly CustomerTypeService _customerTypeService;
        private readonly CustomerService _customerService;
        private readonly NavigationExplorer _navigationExplorer;
        private readonly CrmBrandService _crmBrandService;
        
        /// <summary>
        /// Holds the parent weakly, so this view model does not keep the CRM screen alive;
        /// ParentViewModel returns null while no parent has been assigned.
        /// </summary>
        private WeakReferenceEx<CrmViewModel> _parentViewModel;
        private ObservableRangeCollection<CustomerTypeDto> _customerTypes;
        private CustomerTypeDto _selectedCustomerType;
        private DateRange _purchaseDate;
        private bool _havePurchased;
        private bool _haveNotPurchased;
        /// <summary>
        /// Derived rather than user-set: SelectionChanged recomputes it from the items and
        /// ClearFilter resets it to false.
        /// </summary>
        private bool _selectAll;
        private ObservableCollection<NameDto> _selectedSalesReps;
        private IList<long> _brandIds;
        private string _brandName;
        private CrmBrandOverviewInfoDto _overviewInfo;
        private ObservableRangeCollection<CustomerShortDto> _customers;
        private CustomerShortDto _selectedCustomer;
        private bool _showEmailSent;
        private bool _showEmailNotSent;
        private bool _showRequested;
        private bool _showNotRequested;
        private bool _showOpenOrders;
        
        public CrmBrandCustomersViewModel(
            ViewParams viewParams,
            CrmBrandService brandService,
            NavigationManager navigationManager,
            Messenger messenger,
            CustomerTypeService customerTypeService,
            CustomerService customerService,
            SoHistoryListDetailedPanelViewModel soHistoryViewModel,
            BrandCustomerPoHistoryListDetailedPanelViewModel brandCustomerPoHistoryViewModel,
            NavigationExplorer navigationExplorer
        ) : base(viewParams, brandService, navigationManager, messenger)
        {
            _customerTypeService = customerTypeService;
            _customerService = customerService;
            _navigationExplorer = navigationExplorer;
            // The same brand service goes to the base class for the list search and is also kept
            // here, typed, for the overview and request calls.
            _crmBrandService = brandService;
            SoHistoryViewModel = soHistoryViewModel;
            // Both detail panels are initialized once at construction and torn down in
            // DestroyInternal.
            SoHistoryViewModel.Initialize();
            BrandCustomerPoHistoryViewModel = brandCustomerPoHistoryViewModel;
            BrandCustomerPoHistoryViewModel.Initialize();
        }
        
        /// <summary>
        /// CanGetInfo enables these five commands only when exactly one brand is chosen, because
        /// the price sheet and email handlers read BrandIds.First().
        /// </summary>
        public DelegateCommand OpenOpportunitiesCommand => GetCommand(() => OpenOpportunitiesCommand, OpenOpportunities, CanGetInfo);
        public DelegateCommand ViewSoHistoryCommand => GetCommand(() => ViewSoHistoryCommand, ViewSoHistory, CanGetInfo);
        public DelegateCommand ViewPoHistoryCommand => GetCommand(() => ViewPoHistoryCommand, ViewPoHistory, CanGetInfo);
        public DelegateCommand ViewPriceSheetsCommand => GetCommand(() => ViewPriceSheetsCommand, ViewPriceSheets, CanGetInfo);
        public DelegateCommand SendPriceSheetCommand => GetCommand(() => SendPriceSheetCommand, SendPriceSheet, CanGetInfo);
        public AsyncDelegateCommand<SearchFilterModel> SearchCustomerTypesCommand => GetAsyncCommand(() => SearchCustomerTypesCommand, SearchCustomerTypes);
        public AsyncDelegateCommand<SearchFilterModel> SearchCustomersCommand => GetAsyncCommand(() => SearchCustomersCommand, SearchCustomers);
        /// <summary>
        /// The request commands accept any number of brands but need at least one selected row,
        /// checked by CanUseCustomerRequest.
        /// </summary>
        public AsyncDelegateCommand<object> CustomerRequestCommand => GetAsyncCommand(() => CustomerRequestCommand, CustomerRequest, CanUseCustomerRequest);
        public AsyncDelegateCommand<object> DeleteRequestCommand => GetAsyncCommand(() => DeleteRequestCommand, DeleteRequest, CanUseCustomerRequest);
        
        public CrmViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<CrmViewModel>(value);
        }
        
        public SoHistoryListDetailedPanelViewModel SoHistoryViewModel { get; private set; }
        public BrandCustomerPoHistoryListDetailedPanelViewModel BrandCustomerPoHistoryViewModel { get; private set; }
        public bool SelectAll => _selectAll;
        public ObservableCollection<NameDto> SelectedSalesReps => _selectedSalesReps;
        public IList<long> BrandIds
        {
            get => _brandIds;
            set
            {
                // Only a changed value triggers a refresh, and that refresh is not awaited, so the
                // setter returns at once while the list reloads in the background.
                if (SetProperty(() => BrandIds, ref _brandIds, value))
                    RefreshData().Forget();
            }
        }
        
        /// <summary>
        /// True only for exactly one brand; for null BrandIds the comparison is null == 1, which is
        /// false.
        /// </summary>
        public bool ShowAdditionalInfo => BrandIds?.Count == 1;
        public string BrandName { get => _brandName; set => SetProperty(() => BrandName, ref _brandName, value); }
        public CrmBrandOverviewInfoDto OverviewInfo { get => _overviewInfo; set => SetProperty(() => OverviewInfo, ref _overviewInfo, value); }
        public ObservableRangeCollection<CustomerTypeDto> CustomerTypes { get => _customerTypes; set => SetProperty(() => CustomerTypes, ref _customerTypes, value); }
        public CustomerTypeDto SelectedCustomerType { get => _selectedCustomerType; set => SetProperty(() => SelectedCustomerType, ref _selectedCustomerType, value); }
        public ObservableRangeCollection<CustomerShortDto> Customers { get => _customers; set => SetProperty(() => Customers, ref _customers, value); }
        public CustomerShortDto SelectedCustomer { get => _selectedCustomer; set => SetProperty(() => SelectedCustomer, ref _selectedCustomer, value); }
        public DateRange PurchaseDate => _purchaseDate;
        public bool HavePurchased { get => _havePurchased; set => SetProperty(() => HavePurchased, ref _havePurchased, value); }
        public bool HaveNotPurchased { get => _haveNotPurchased; set => SetProperty(() => HaveNotPurchased, ref _haveNotPurchased, value); }
        public bool ShowEmailSent { get => _showEmailSent; set => SetProperty(() => ShowEmailSent, ref _showEmailSent, value); }
        public bool ShowEmailNotSent { get => _showEmailNotSent; set => SetProperty(() => ShowEmailNotSent, ref _showEmailNotSent, value); }
        public bool ShowRequested { get => _showRequested; set => SetProperty(() => ShowRequested, ref _showRequested, value); }
        public bool ShowNotRequested { get => _showNotRequested; set => SetProperty(() => ShowNotRequested, ref _showNotRequested, value); }
        public void SelectionChanged()
        {
            // All returns true on an empty sequence, so SelectAll reads true when the list has no
            // items.
            _selectAll = Items.All(x => x.Selected);
            RaisePropertyChanged(() => SelectAll);
            // Selection feeds CanUseCustomerRequest, so the commands re-query whether they can run
            // after every change.
            RaiseCanExecuteChanged();
        }
        public void ClearFilters()
        {
            // The task from ClearFilter is not awaited, so this returns before the reset refresh
            // has finished.
            ClearFilter();
        }
        
        public bool ShowOpenOrders { get => _showOpenOrders; set => SetProperty(() => ShowOpenOrders, ref _showOpenOrders, value); }
        
        protected override void ApplySearchParams()
        {
            // The base class fills its own search parameters first; the lines below add this
            // screen's filters on top.
            base.ApplySearchParams();

            Filter.CustomerId = SelectedCustomer?.Id;
            Filter.CustomerTypeId = SelectedCustomerType?.Id;
            Filter.HaveNotPurchased = HaveNotPurchased;
            Filter.HavePurchased = HavePurchased;
            Filter.ShowEmailSent = ShowEmailSent;
            Filter.ShowEmailNotSent = ShowEmailNotSent;
            Filter.ShowRequested = ShowRequested;
            Filter.ShowNotRequested = ShowNotRequested;
            // A null range clears both date bounds together.
            Filter.PurchaseDateFrom = PurchaseDate?.StartDate;
            Filter.PurchaseDateTo = PurchaseDate?.EndDate;
            Filter.ShowOpenOrders = ShowOpenOrders;
            Filter.BrandIds = BrandIds;
            // A null SelectedSalesReps sends a null list, while an empty selection sends an empty
            // list.
            Filter.SalesRepIds = SelectedSalesReps?.Select(x => x.Id.Value).ToList();
        }

        protected override IEnumerable<CrmBrandCustomersItemViewModel> MapSearchResultToItems(IEnumerable<CrmBrandCustomerItemDto> items)
        {
            return items.Select(item =>
            {
                // A new item view model is resolved from the container for each DTO and given this
                // view model as its parent before its model is set.
                var viewModel = DependencyLocatorBase.DependencyContainer.Resolve<CrmBrandCustomersItemViewModel>();
                viewModel.ParentViewModel = this;
                viewModel.Model = item;
                return viewModel;
            }).ToList();
        }
        
        protected override void DestroyInternal()
        {
            // Base teardown runs first; each panel is then destroyed and its property nulled, so a
            // second call skips it.
            base.DestroyInternal();
            
            if (SoHistoryViewModel != null)
            {
                SoHistoryViewModel.Destroy();
                SoHistoryViewModel = null;
            }
            
            if (BrandCustomerPoHistoryViewModel != null)
            {
                BrandCustomerPoHistoryViewModel.Destroy();
                BrandCustomerPoHistoryViewModel = null;
            }
        }

        protected override async Task ClearFilter()
        {
            // Backing fields are written directly, which is the only way to reset PurchaseDate,
            // SelectedSalesReps and SelectAll since they expose no setter; each change is still
            // announced, and one RefreshData at the end reloads the list with the cleared filter.
            _selectedCustomer = null;
            RaisePropertyChanged(() => SelectedCustomer);
            _selectedCustomerType = null;
            RaisePropertyChanged(() => SelectedCustomerType);
            _haveNotPurchased = false;
            RaisePropertyChanged(() => HaveNotPurchased);
            _havePurchased = false;
            RaisePropertyChanged(() => HavePurchased);
            _showEmailSent = false;
            RaisePropertyChanged(() => ShowEmailSent);
            _showEmailNotSent = false;
            RaisePropertyChanged(() => ShowEmailNotSent);
            _showRequested = false;
            RaisePropertyChanged(() => ShowRequested);
            _showNotRequested = false;
            RaisePropertyChanged(() => ShowNotRequested);
            _purchaseDate = null;
            RaisePropertyChanged(() => PurchaseDate);
            _showOpenOrders = false;
            RaisePropertyChanged(() => ShowOpenOrders);
            _selectedSalesReps = null;
            RaisePropertyChanged(() => SelectedSalesReps);
            _selectAll = false;
            RaisePropertyChanged(() => SelectAll);
            await RefreshData();
        }
        
        protected override async Task RefreshDataInternal(bool externalRefresh = false)
        {
            await base.RefreshDataInternal(externalRefresh);
            // LoadTopInfo is async void and not awaited, so the overview can arrive after this
            // refresh has completed.
            LoadTopInfo();
        }

        private async void LoadTopInfo()
        {
            // With BrandIds {5} the overview for brand 5 is fetched; with {5, 7} or no brands,
            // OverviewInfo is cleared so a stale overview from an earlier single brand does not
            // stay on screen.
            if (BrandIds?.Count != 1)
            {
                OverviewInfo = null;
                return;
            }

            OverviewInfo = await _crmBrandService.GetCrmOverviewInfo(BrandIds.First());
        }

        private async Task<bool> SearchCustomerTypes(SearchFilterModel filter)
        {
            // Paging, query and ordering pass straight through, while the search text is mapped to
            // Name.
            var items = await _customerTypeService.Search(new CustomerTypeFilter
            {
                Skip = filter.Skip,
                Take = filter.Take,
                Query = filter.Query,
                Name = filter.Search,
                OrderDirection = filter.OrderDirection,
                OrderBy = filter.OrderBy
            });
            
            // The collection is replaced rather than filled, so bindings receive the new instance
            // through CustomerTypes' change notification; the method always returns true once the
            // search completes.
            CustomerTypes = new ObservableRangeCollection<CustomerTypeDto>(items);

            return true;
        }
        
        private async Task<bool> SearchCustomers(SearchFilterModel filter)
        {
            var items = await _customerService.SearchCustomersByName(filter);
            
            // Replaced the same way as CustomerTypes, from the service's name search using the
            // same filter model.
            Customers = new ObservableRangeCollection<CustomerShortDto>(items);

            return true;
        }
        
        private void OpenOpportunities()
        {
            _navigationExplorer.ShowOpportunities();
        }
        
        private bool CanGetInfo()
        {
            return BrandIds?.Count == 1;
        }

        private void ViewPoHistory()
        {
            // Rows whose model has no Id are skipped; an empty selection gives an empty id list,
            // and the panel still opens.
            var ids = Items.Where(x => x.Selected && x.Model.Id.HasValue).Select(x => x.Model.Id.Value).ToList();
            
            BrandCustomerPoHistoryViewModel.Show(new BrandCustomerPoHistoryListDetailedPanelModel
            {
                CustomerIds = ids,
                BrandIds = BrandIds
            });
        }
        
        private void ViewSoHistory()
        {
            var ids = Items.Where(x => x.Selected && x.Model.Id.HasValue).Select(x => x.Model.Id.Value).ToList();
            
            // Built the same way as the PO history request, with the selected customer ids and
            // every chosen brand.
            SoHistoryViewModel.Show(new SoHistoryListDetailedPanelModel
            {
                CustomerIds = ids,
                BrandIds = BrandIds
            });
        }

        private void ViewPriceSheets()
        {
            // Relies on CanGetInfo for a single brand and passes the full models of the selected
            // rows, which may be none.
            ParentViewModel.CrmPriceSheetsViewModel.Show(new CrmViewPriceSheetsPanelModel
            {
                BrandId = BrandIds.First(),
                BrandCustomers = Items
                    .Where(x => x.Selected)
                    .Select(x => x.Model)
                    .ToList()
            });
        }

        private void SendPriceSheet()
        {
            var selected = Items
                .Where(x => x.Selected)
                .Select(x => x.Model)
                .ToList();

            // With nothing selected, the email goes to every customer in the current list.
            if (selected.Count == 0)
            {
                selected = Items
                    .Select(x => x.Model)
                    .ToList();
            }
            
            var contactInfoList = new List<MultiRecipientEmailOwnerContactsModel>();
            // Rows are grouped by the anonymous key of Id, Name and ExtendedName, which compares
            // by value; three rows where two share all three values yield two owner entries, one
            // per distinct customer.
            var groupedByCustomer = selected.GroupBy(x => new
            {
                x.Id,
                x.Name,
                x.ExtendedName
            });
            
            foreach (var group in groupedByCustomer)
            {
                // Each entry sets only the owner; the recipients' contacts are left for the email
                // panel to supply.
                var contactInfo = new MultiRecipientEmailOwnerContactsModel
                {
                    Owner = new NameDto
                    {
                        Id = group.Key.Id,
                        Name = group.Key.Name,
                        ExtendedName = group.Key.ExtendedName
                    }
                };
                                
                contactInfoList.Add(contactInfo);
            }
            
            // The single brand id travels in OrderId with OrderType CrmBrand, and the subject is
            // built from the current BrandName.
            ParentViewModel.MultiRecipientEmailPanelViewModel.Show(new MultiRecipientEmailPanelModel
            {
                OrderId = BrandIds.First(),
                OrderType = BusinessObjectType.CrmBrand,
                OwnerContacts = contactInfoList,
                DefaultSubject = $"Price Sheet {BrandName}",
                EmailTemplateActionType = EmailTemplateActionType.OnSalesRepEmail,
                CanAttachFiles = true
            });
        }
        
        private bool CanUseCustomerRequest(object param)
        {
            // BrandIds?.Any() == true turns null BrandIds into false, so no request can be sent
            // without a brand.
            return Items.Any(x => x.Selected) && BrandIds?.Any() == true;
        }

        private async Task<bool> CustomerRequest(object param)
        {
            // The parent's busy flag is raised for the call and reset in finally even when the
            // service throws; the exception still propagates, so true is returned only on success.
            ParentViewModel.OperationInProgress = true;
            try
            {
                await _crmBrandService.CreateBrandCustomerRequests(ComposeCustomerToBrands());
            }
            finally
            {
                ParentViewModel.OperationInProgress = false;
            }

            return true;
        }
        
        private async Task<bool> DeleteRequest(object param)
        {
            // Mirrors CustomerRequest, sending the same brand–customer pairs to the delete call
            // under the same busy flag.
            ParentViewModel.OperationInProgress = true;
            try
            {
                await _crmBrandService.DeleteBrandCustomerRequests(ComposeCustomerToBrands());
            }
            finally
            {
                ParentViewModel.OperationInProgress = false;
            }

            return true;
        }

        private List<BrandCustomerRequestModel> ComposeCustomerToBrands()
        {
            var models = new List<BrandCustomerRequestModel>();
            
            // Builds the full cross product in brand-major order: brands {1, 2} with selected
            // customers A, B, C give six models, 1A, 1B, 1C, 2A, 2B, 2C.
            foreach (var brandId in BrandIds)
            {
                foreach (var customer in Items.Where(x => x.Selected))
                {
                    models.Add(new BrandCustomerRequestModel
                    {
                        BrandId = brandId,
                        CustomerId = customer.Id.Value
                    });
                }
            }

            return models;
        }
    }
}
