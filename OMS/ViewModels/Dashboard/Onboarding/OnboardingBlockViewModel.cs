/*
 * Loads the onboarding plans of one category from the dashboard service and turns each plan into
 * an item view model in a collection that is rebuilt on every run. InitializeInternal does the
 * work, and RefreshDataInternal just reruns it. Each run cancels the previous run's token source,
 * fetches data with a filter built from Category, builds a fresh collection and raises its change.
 * Each item gets panel settings for its plan type from a table that GetPanelParams rebuilds, plus
 * a description and value type read from the plan type's enum member. Category must be set before
 * initialization, and Items stays null until the first run.
 */
using Microsoft.VisualStudio.Threading;
using OMS.Models.Shared.Dashboard;
using OMS.Models.Shared.Enums.Onboarding;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Dashboard.Filter;
using OMS.Models.Shared.OnboardingPlan;
using OMS.Remote.Services;
using OMS.Shared.Common.Extensions;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using System.Collections.ObjectModel;
using System.Reflection;
using MireDex.Client.Utils;

namespace OMS.ViewModels.Dashboard.Onboarding
{
    public class OnboardingBlockViewModel : BaseViewModel
    {

        /// <summary>
        /// Public field that this class never reads or sets; it is left for the owner to assign.
        /// </summary>
        public DashboardViewModel ParentViewModel;

        /// <summary>
        /// Lookup from plan type to panel settings, replaced by a new table at the start of every
        /// initialization and null before the first one.
        /// </summary>
        private Dictionary<OnboardingPlanType, DashboardOnboardingDetailPanelParamsModel>? _panelParams;
        private readonly DashboardService _dashboardService;
        /// <summary>
        /// Backing collection behind Items, swapped for a new instance on every initialization
        /// rather than cleared, and null until the first one.
        /// </summary>
        private ObservableCollection<OnboardingItemViewModel> _items;
        /// <summary>
        /// Token source of the latest load, kept so the next initialization can cancel it before
        /// starting another request.
        /// </summary>
        private CancellationTokenSource? _cts;

        public OnboardingBlockViewModel(NavigationManager navigationManager, Messenger messenger, ViewParams viewParams, DashboardService dashboardService) : base(navigationManager, messenger, viewParams)
        {
            _dashboardService = dashboardService;
        }

        /// <summary>
        /// Reads the current _items each time, so bindings see a new collection only after the
        /// property-changed notice raised in InitializeInternal.
        /// </summary>
        public ObservableCollection<OnboardingItemViewModel> Items => _items;
        public string Title { get; set; }
        /// <summary>
        /// Selects which plans are requested; it is read only when InitializeInternal builds the
        /// filter, so a change takes effect at the next initialization or refresh.
        /// </summary>
        public OnboardingCategory Category { get; set; }

        /// <summary>
        /// Ignores externalRefresh and runs the full initialization, so every refresh cancels the
        /// previous load, refetches the data and rebuilds all items.
        /// </summary>
        protected override async Task RefreshDataInternal(bool externalRefresh = false)
        {
            await InitializeInternal();
        }

        protected override async Task<bool> InitializeInternal()
        {
            // The panel table is rebuilt on each run, so items get fresh filter delegates and
            // column sets instead of reusing those from an earlier run.
            _panelParams = GetPanelParams();

            // Cancels the token source handed to the previous run's filter before it is replaced;
            // the first run has none, hence the null-conditional call.
            _cts?.Cancel();
            _cts = new CancellationTokenSource();

            var filter = new OnboardingPlanFilterModel() { Category = Category };
            // The filter carries the new source, which ties the load below to this run and lets
            // the next run cancel it.
            filter.SetSearchCancellationToken(_cts);
            // The method resumes only after the plan list arrives, with the service call wrapped
            // by ShowLoading using Wait.
            var data = await _dashboardService.LoadOnboardingPlans(filter).ShowLoading(Wait);

            // A new collection is created on every refresh instead of clearing the old one, and
            // its change is raised so the onboarding tab shows it. Items returns _items, so the Add
            // below goes into this new collection.
            _items = new ObservableCollection<OnboardingItemViewModel>();
            RaisePropertyChanged(() => Items);
            foreach (var item in data)
            {
                // Plan types without an entry in the table give null here, and such items keep the
                // panel flags, filter function and columns that the item view model starts with.
                var panels = _panelParams.GetValueOrDefault(item.Type);
                // Each item is a new instance from the dependency container, filled in below
                // before its own initialization starts.
                var onboardingItemViewModel = DependencyLocatorBase.DependencyContainer.Resolve<OnboardingItemViewModel>();
                // Gives the item a back reference to this block.
                onboardingItemViewModel.ParentViewModel = this;
                onboardingItemViewModel.Item = item;
                // The description comes from the enum member's description text, not from the
                // loaded data.
                onboardingItemViewModel.Description = item.Type.GetEnumDescription();
                // The value type comes from the OnboardingPlanValueType attribute on the enum
                // member, read through reflection in GetValueTypeAttribute.
                onboardingItemViewModel.Type = GetValueTypeAttribute(item.Type).ValueType;

                // Entries that set only CountPanel still copy the other three values here, and
                // those carry the settings model's defaults.
                if (panels is not null)
                {
                    onboardingItemViewModel.CountPanelEnabled = panels.CountPanel;
                    onboardingItemViewModel.IncorrectCountPanelEnabled = panels.IncorrectCountPanel;
                    onboardingItemViewModel.FilterFunction = panels.FilterFunction;
                    onboardingItemViewModel.VisibleColumns = panels.VisibleColumns;
                }

                // Forget starts the item's initialization without awaiting it, so items appear in
                // the list at once and finish loading on their own, and errors raised there are
                // not passed back to this method.
                onboardingItemViewModel.Initialize().Forget();
                // Adds to the new collection created above; because that collection was already
                // announced, the view sees each add as a collection change.
                Items.Add(onboardingItemViewModel);
            }

            // Base initialization runs last, after every item has been added, and its result is
            // returned.
            return await base.InitializeInternal();
        }

        /// <summary>
        /// Looks up the enum field named by the value's text and returns its attribute, or null
        /// when no field or attribute is found; for example, an undefined numeric value prints as
        /// digits, no field matches, and the result is null.
        /// </summary>
        private OnboardingPlanValueTypeAttribute GetValueTypeAttribute(OnboardingPlanType planType)
        {
            var fieldInfo = planType.GetType().GetField(planType.ToString());
            return fieldInfo == null ? null : fieldInfo.GetCustomAttribute<OnboardingPlanValueTypeAttribute>();
        }

        /// <summary>
        /// Maps each plan type to the panels its item shows, how its filter is narrowed and which
        /// columns are visible. Each FilterFunction sets one Has flag to true when the value type
        /// is Valid and to false for any other value type; for UsersRoles, Valid gives HasUserRole
        /// = true and any other value gives false.
        /// </summary>
        private Dictionary<OnboardingPlanType, DashboardOnboardingDetailPanelParamsModel> GetPanelParams()
        {
            // Entries without IncorrectCountPanel, such as the duplicate and questionable barcode
            // checks and custom prices, show only the count panel. ItemsDescription sets a filter
            // but no visible columns, and the three barcode entries all show the same BarCodes
            // column.
            return new Dictionary<OnboardingPlanType, DashboardOnboardingDetailPanelParamsModel>()
            {
                [OnboardingPlanType.CheckConnectedChannels] = new()
                {
                    CountPanel = true,
                },
                [OnboardingPlanType.UsersRoles] = new()
                {
                    CountPanel = true,
                    IncorrectCountPanel = true,
                    FilterFunction = (filter, valueType) => filter.HasUserRole = valueType == OnboardingValueType.Valid,
                    VisibleColumns = new HashSet<string>() { "UserRoles" }
                },
                [OnboardingPlanType.UsersEmailSetup] = new()
                {
                    CountPanel = true,
                    IncorrectCountPanel = true,
                    FilterFunction = (filter, valueType) => filter.HasEmailSetup = valueType == OnboardingValueType.Valid,
                    VisibleColumns = new HashSet<string>() { "HasEmailSetup" }
                },
                [OnboardingPlanType.CheckDepartments] = new()
                {
                    CountPanel = true,
                },
                [OnboardingPlanType.ItemsDescription] = new()
                {
                    CountPanel = true,
                    IncorrectCountPanel = true,
                    FilterFunction = (filter, valueType) => filter.HasDescription = valueType == OnboardingValueType.Valid,
                },
                [OnboardingPlanType.ItemsClass] = new()
                {
                    CountPanel = true,
                    IncorrectCountPanel = true,
                    FilterFunction = (filter, valueType) => filter.HasClass = valueType == OnboardingValueType.Valid,
                    VisibleColumns = new HashSet<string>() { "Class" }
                },
                [OnboardingPlanType.ItemsDepartment] = new()
                {
                    CountPanel = true,
                    IncorrectCountPanel = true,
                    FilterFunction = (filter, valueType) => filter.HasDepartment = valueType == OnboardingValueType.Valid,
                    VisibleColumns = new HashSet<string>() { "Department" }
                },
                [OnboardingPlanType.ItemsBrand] = new()
                {
                    CountPanel = true,
                    IncorrectCountPanel = true,
                    FilterFunction = (filter, valueType) => filter.HasBrand = valueType == OnboardingValueType.Valid,
                    VisibleColumns = new HashSet<string>() { "Brand" }
                },
                [OnboardingPlanType.ItemsCategory] = new()
                {
                    CountPanel = true,
                    IncorrectCountPanel = true,
                    FilterFunction = (filter, valueType) => filter.HasCategory = valueType == OnboardingValueType.Valid,
                    VisibleColumns = new HashSet<string>() { "Category" }
                },
                [OnboardingPlanType.ItemsImages] = new()
                {
                    CountPanel = true,
                    IncorrectCountPanel = true,
                    FilterFunction = (filter, valueType) => filter.HasImage = valueType == OnboardingValueType.Valid,
                    VisibleColumns = new HashSet<string>() { "Images" }
                },
                [OnboardingPlanType.ItemsBarcode] = new()
                {
                    CountPanel = true,
                    IncorrectCountPanel = true,
                    FilterFunction = (filter, valueType) => filter.HasBarCode = valueType == OnboardingValueType.Valid,
                    VisibleColumns = new HashSet<string>() { "BarCodes" }
                },
                [OnboardingPlanType.ItemsDuplicateBarCodes] = new()
                {
                    CountPanel = true,
                    FilterFunction = (filter, valueType) => filter.HasDuplicateBarCodes = valueType == OnboardingValueType.Valid,
                    VisibleColumns = new HashSet<string>() { "BarCodes" }
                },
                [OnboardingPlanType.ItemsQuestionableBarCodes] = new()
                {
                    CountPanel = true,
                    FilterFunction = (filter, valueType) => filter.HasQuestionableBarCodes = valueType == OnboardingValueType.Valid,
                    VisibleColumns = new HashSet<string>() { "BarCodes" }
                },
                [OnboardingPlanType.ItemsListCost] = new()
                {
                    CountPanel = true,
                    IncorrectCountPanel = true,
                    FilterFunction = (filter, valueType) => filter.HasListCost = valueType == OnboardingValueType.Valid,
                    VisibleColumns = new HashSet<string>() { "ListCost" }
                },
                [OnboardingPlanType.ItemsLastCost] = new()
                {
                    CountPanel = true,
                    IncorrectCountPanel = true,
                    FilterFunction = (filter, valueType) => filter.HasLastCost = valueType == OnboardingValueType.Valid,
                    VisibleColumns = new HashSet<string>() { "LastCost" }
                },
                [OnboardingPlanType.ItemsCustomPrices] = new()
                {
                    CountPanel = true,
                    FilterFunction = (filter, valueType) => filter.HasCustomPrices = valueType == OnboardingValueType.Valid,
                    VisibleColumns = new HashSet<string>() { "CustomPrices" }
                },
                [OnboardingPlanType.ItemsPackagingRules] = new()
                {
                    CountPanel = true,
                    IncorrectCountPanel = true,
                    FilterFunction = (filter, valueType) => filter.HasPackagingRules = valueType == OnboardingValueType.Valid,
                    VisibleColumns = new HashSet<string>() { "PackagingRules" }
                },
                [OnboardingPlanType.CheckCustomerBillingAddress] = new()
                {
                    CountPanel = true,
                },
                [OnboardingPlanType.CustomersAddressBillTo] = new()
                {
                    CountPanel = true,
                    IncorrectCountPanel = true,
                    FilterFunction = (filter, valueType) => filter.HasAddressBillTo = valueType == OnboardingValueType.Valid,
                    VisibleColumns = new HashSet<string>() { "AddressBillTo" }
                },
                [OnboardingPlanType.CustomersAddressShipTo] = new()
                {
                    CountPanel = true,
                    IncorrectCountPanel = true,
                    FilterFunction = (filter, valueType) => filter.HasAddressShipTo = valueType == OnboardingValueType.Valid,
                    VisibleColumns = new HashSet<string>() { "AddressShipTo" }
                },
                [OnboardingPlanType.CustomersEmailAddress] = new()
                {
                    CountPanel = true,
                    IncorrectCountPanel = true,
                    FilterFunction = (filter, valueType) => filter.HasEmailAddress = valueType == OnboardingValueType.Valid,
                    VisibleColumns = new HashSet<string>() { "EmailAddress" }
                },
                [OnboardingPlanType.CustomersCreditLimit] = new()
                {
                    CountPanel = true,
                    IncorrectCountPanel = true,
                    FilterFunction = (filter, valueType) => filter.HasCreditLimit = valueType == OnboardingValueType.Valid,
                    VisibleColumns = new HashSet<string>() { "CreditLimit" }
                },
                [OnboardingPlanType.CustomersTaxCodeSettings] = new()
                {
                    CountPanel = true,
                    IncorrectCountPanel = true,
                    FilterFunction = (filter, valueType) => filter.HasTaxCodeSettings = valueType == OnboardingValueType.Valid,
                    VisibleColumns = new HashSet<string>() { "TaxCode" }
                },
                [OnboardingPlanType.CustomersTerms] = new()
                {
                    CountPanel = true,
                    IncorrectCountPanel = true,
                    FilterFunction = (filter, valueType) => filter.HasPaymentTerms = valueType == OnboardingValueType.Valid,
                    VisibleColumns = new HashSet<string>() { "PaymentTerms" }
                },
                [OnboardingPlanType.CustomersSalesRepresentative] = new()
                {
                    CountPanel = true,
                    IncorrectCountPanel = true,
                    FilterFunction = (filter, valueType) => filter.HasSalesRepresentative = valueType == OnboardingValueType.Valid,
                    VisibleColumns = new HashSet<string>() { "SalesRepresentative" }
                },
            };
        }
    }
}
