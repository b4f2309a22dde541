/*
 * Shows the onboarding plan detail rows for one dashboard entry and loads them from
 * DashboardService in pages of 50. InitData takes the entry view model and value type, starts an
 * empty Items collection and loads the first page. LoadCommand then adds later pages through
 * LoadInternal. Each query takes its category from the entry's plan and then passes through the
 * entry's FilterFunction. The CanLoad flag lets only one load run at a time. The Open commands
 * write an id into the shared ViewParams and then navigate to the matching edit view.
 */
using OMS.Models.Shared.Dashboard;
using OMS.Models.Shared.Dashboard.Filter;
using OMS.Models.Shared.Enums.Onboarding;
using OMS.Navigation;
using OMS.Remote.Services;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using MireDex.Client.Utils;
using MireDex.Client.Commands;
using System.Threading;
using System.Threading.Tasks;

namespace OMS.ViewModels.Dashboard.Onboarding.DetailedPanels
{
    public partial class DashboardOnboardingDetailPanelViewModel : DetailedPanelViewModel
    {
        private readonly NavigationExplorer _navigationExplorer;
        private readonly DashboardService _dashboardService;

        /// <summary>
        /// Created only by InitData and set to null by ClearDataInternal, so Items is null before a
        /// valid init and after clearing.
        /// </summary>
        private ObservableRangeCollection<OnboardingPlanDetailDto> _items;
        private OnboardingItemViewModel _model;
        private ObservableRangeCollection<string> _visibleColumns;

        private CancellationTokenSource _cts;

        /// <summary>
        /// Set to true only once InitData has a valid model, so LoadCommand does nothing until
        /// then. It is false while a load is running.
        /// </summary>
        protected bool CanLoad { get; set; }

        OnboardingValueType ValueType { get; set; }

        public DashboardOnboardingDetailPanelViewModel(IValidationManager validationManager,
                                          ViewParams viewParams,
                                          NavigationManager navigationManager,
                                          Messenger messenger,
                                          DashboardService dashboardService,
                                          NavigationExplorer navigationExplorer)
                             : base(validationManager, viewParams, navigationManager, messenger)
        {
            _dashboardService = dashboardService;
            _navigationExplorer = navigationExplorer;
        }

        #region Commands

        public SimpleAsyncDelegateCommand LoadCommand => GetAsyncCommand(() => LoadCommand, LoadInternal);

        public DelegateCommand OpenItemCommand => GetCommand<DelegateCommand, long>(() => OpenItemCommand, OpenItem);
        public DelegateCommand OpenUserCommand => GetCommand<DelegateCommand, long>(() => OpenUserCommand, OpenUser);
        public DelegateCommand OpenCustomerCommand => GetCommand<DelegateCommand, long>(() => OpenCustomerCommand, OpenCustomer);

        #endregion

        public ObservableRangeCollection<OnboardingPlanDetailDto> Items => _items;
        public OnboardingItemViewModel Model => _model;
        public ObservableRangeCollection<string> VisibleColumns => _visibleColumns;

        #region Commands methods

        public void OpenCustomer(long customerId)
        {
            ViewParams["Id"] = customerId;

            _navigationExplorer.ShowManageCustomerEdit();
        }

        /// <summary>
        /// Sets both "Id" and "ItemId" to the same value before navigating, so the quick edit view
        /// has the id under either key.
        /// </summary>
        public void OpenItem(long itemId)
        {
            ViewParams["Id"] = itemId;
            ViewParams["ItemId"] = itemId;

            _navigationExplorer.ShowQuickItemEdit();
        }

        public void OpenUser(long userId)
        {
            ViewParams["Id"] = userId;

            _navigationExplorer.ShowUserEdit();
        }

        #endregion

        protected override async Task InitData(object param)
        {
            // When param is not a two-element array of the expected types, the model stays unset,
            // CanLoad stays false and no load runs.
            await base.InitData(param);

            // The dashboard hands { item, value type } once it has checked them; the first page
            // loads at once.
            if (param is object[] { Length: 2 } values && values[0] is OnboardingItemViewModel model && values[1] is OnboardingValueType valueType)
            {
                _model = model;
                ValueType = valueType;
                _items = new ObservableRangeCollection<OnboardingPlanDetailDto>();
                CanLoad = true;
                await LoadInternal();
            }

            // Runs in both cases, so bindings read the new Items and Model after a load, or the
            // unchanged values otherwise.
            RaisePropertiesChanged();
        }

        protected override void ClearDataInternal()
        {
            _items = null;
        }

        protected int GetItemsCount()
        {
            // Returns 0 when Items is null, which makes the first request start at Skip 0.
            return Items?.Count ?? 0;
        }

        private async Task LoadInternal()
        {
            // Drops a request that comes in while another load is running, or before init.
            if (!CanLoad)
            {
                return;
            }

            try
            {
                // Cancels the search token of any earlier request before a new token is made for
                // this one.
                _cts?.Cancel();
                _cts = new CancellationTokenSource();

                CanLoad = false;

                // The current row count is the paging offset. With 50 rows loaded, the next
                // request asks for Skip 50 and Take 50.
                var skip = GetItemsCount();

                var filters = new OnboardingPlanFilterModel
                {
                    Skip = skip,
                    Take = 50,
                    Category = _model.Item.Category
                };

                filters.SetSearchCancellationToken(_cts);

                // Lets the entry add filter values for the chosen value type on top of paging and
                // category. When it is null, only those remain.
                _model.FilterFunction?.Invoke(filters, ValueType);

                var ret = await _dashboardService.LoadOnboardingPlanDetails(filters);

                // In case values have been inserted/removed.
                if (skip < Items.Count)
                {
                    Items.InsertRange(ret, skip);
                }
                else
                {
                    Items.AddRange(ret);
                }
            }
            finally
            {
                // Runs even if the service call throws, so the busy state is cleared and CanLoad
                // goes back to true for the next request.
                this.Wait(false);

                CanLoad = true;
            }
        }
    }
}
