/*
 * Turns a set of ecommerce shipping schedule records into LTL label and send-to-pick requests
 * inside one window. Initialization reads ids from the view params and loads send-to-pick info for
 * them. Each record is wrapped in a child item view model, and the rows are shown through a
 * filtered collection view. The user checks, merges, unmerges or removes rows. Calling GetRates
 * for the current row fetches carrier rates and cancels any earlier rate request. GenerateLabel
 * and SaveSendToPickData both map every row into one request, send it to the shipping schedule
 * service and close the window, and company settings seed the print and tracking-number options.
 */
#nullable enable
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using MoreLinq;
using OMS.Core.Providers;
using OMS.Domain.Enums.ECommerce;
using OMS.Domain.Models.EcommerceShippingSchedule;
using OMS.Domain.Models.Filter;
using OMS.ECommerce.Models.EcommerceShippingSchedule;
using OMS.Helpers;
using OMS.Measurements.Models;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.EcommerceShippingSchedule;
using OMS.Models.Shared.Enums;
using OMS.Models.Shared.Item.Packaging;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.ShipOrder;
using OMS.Navigation;
using OMS.Remote.Services.ECommerce;
using OMS.Remote.Services.Item;
using OMS.Remote.Services.Orders.ShipOrder;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ShipOrders;
using OMS.Utils;
using OMS.Utils.Exceptions;
using OMS.Utils.Extensions;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.EcommerceShippingSchedule.DetailedPanels;
using OMS.ViewModels.EcommerceShippingSchedule.Managers;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Data;
using System.Windows.Forms;

namespace OMS.ViewModels.EcommerceShippingSchedule
{
    public class CreateLtlLabelViewModel : ValidationViewModel
    {
        private readonly NavigationExplorer _navigationExplorer;
        private readonly EcommerceShippingScheduleService _ecommerceShippingScheduleService;
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        private readonly ShipOrderService _shipOrderService;
        private readonly CreateLtlLabelManager _createLtlLabelManager;
        private readonly ItemService _itemService;
        private readonly CompanySettingsProvider _companySettingsProvider;
        private readonly MessageDialog _messageDialog;
        private readonly ILabelRateSortHelper _labelRateSortHelper;

        /// <summary>
        /// Source for the rate request in flight. GetRatesAsync replaces it on each call and
        /// compares against it afterwards, so only the newest call may publish rates or turn off
        /// the loading flag.
        /// </summary>
        private CancellationTokenSource? _ratesCancellationTokenSource;

        private CreateLtlLabelItemViewModel _selectedItem;
        private ObservableCollection<CreateLtlLabelItemViewModel> _items;
        private ICollectionView _itemsView;
        private bool _showAddTestMoneyButton;
        private bool _selectAll;
        private bool _printPickList;
        private bool _printPackingSlip;
        private bool _showErrorsOnly;
        private ObservableRangeCollection<PackageItemDto> _packagingTypes;
        private bool _doNotCreatePickOrder;
        private SendToPickOrderCreationType _orderGrouping;
        private SendTrackingNumberMode _sendTrackingNumberMode;
        private bool _showPickOrderBeforePrint;
        private ObservableRangeCollection<LabelIntegrationGetRatesModel> _rates;
        private LabelIntegrationGetRatesModel _selectedRate;
        private ECommerceShippingSortType _sortBy;
        private bool _isRateLoading;


        /// <summary>
        /// Ids of the shipping schedule records to load. They are passed to LoadSendToPickInfo
        /// during initialization; without an "InputModel" view param the list stays empty.
        /// </summary>
        public IList<long> Ids { get; set; } = new List<long>();

        public CreateLtlLabelViewModel(IValidationManager validationManager, NavigationManager navigationManager, Messenger messenger, ViewParams viewParams, NavigationExplorer navigationExplorer, EcommerceShippingScheduleService ecommerceShippingScheduleService,
            ITransactionNavigationHelper transactionNavigationHelper, ShipOrderService shipOrderService, ItemService itemService, LtlPackageDetailsDetailedPanel ltlPackageDetailsDetailedPanel,
            CompanySettingsProvider companySettingsProvider, CreateLtlLabelManager createLtlLabelManager, MessageDialog messageDialog, ILabelRateSortHelper labelRateSortHelper)
            : base(validationManager, navigationManager, messenger, viewParams)
        {
            _navigationExplorer = navigationExplorer;
            _ecommerceShippingScheduleService = ecommerceShippingScheduleService;
            _transactionNavigationHelper = transactionNavigationHelper;
            _shipOrderService = shipOrderService;
            _itemService = itemService;
            LtlPackageDetailsDetailedPanel = ltlPackageDetailsDetailedPanel;
            _companySettingsProvider = companySettingsProvider;
            _createLtlLabelManager = createLtlLabelManager;
            _messageDialog = messageDialog;
            _labelRateSortHelper = labelRateSortHelper;

            LtlPackageDetailsDetailedPanel.Initialize();
        }


        public DelegateCommand RemoveItemsCommand => GetCommand(() => RemoveItemsCommand, RemoveItems, CanRemoveItems);

        public SimpleAsyncDelegateCommand MergeCommand => GetAsyncCommand(() => MergeCommand, Merge, CanMerge);

        public DelegateCommand UnmergeCommand => GetCommand(() => UnmergeCommand, Unmerge, CanUnmerge);

        public DelegateCommand OpenOrderCommand => GetCommand<DelegateCommand, NameDto>(() => OpenOrderCommand, OpenOrder);

        public DelegateCommand AddTestMoneyCommand => GetCommand(() => AddTestMoneyCommand, AddTestMoney);

        /// <summary>
        /// Enabled through CanSave, so it needs at least one row and every row valid. It receives
        /// the window so it can close it with the result.
        /// </summary>
        public DelegateCommand GenerateLabelCommand => GetCommand<DelegateCommand, BaseChildControl>(() => GenerateLabelCommand, GenerateLabel, CanSave);

        public AsyncDelegateCommand<BaseChildControl> SaveSendToPickDataCommand => GetAsyncCommand<AsyncDelegateCommand<BaseChildControl>, BaseChildControl>(() => SaveSendToPickDataCommand, SaveSendToPickData, CanSave);

        /// <summary>
        /// Backs a paged package search. The returned bool reports whether the requested page
        /// produced any results.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchPackagesCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchPackagesCommand, SearchPackages);

        public AsyncDelegateCommand<LabelIntegrationGetRatesModel> SetRateSuggestCommand => GetAsyncCommand<AsyncDelegateCommand<LabelIntegrationGetRatesModel>, LabelIntegrationGetRatesModel>(() => SetRateSuggestCommand, SetRateSuggest);

        public CreateLtlLabelItemViewModel SelectedItem { get => _selectedItem; set { _selectedItem = value; RaisePropertyChanged(() => SelectedItem); } }

        public ICollectionView ItemsView { get => _itemsView; private set { _itemsView = value; RaisePropertyChanged(() => ItemsView); } }

        public bool ShowAddTestMoneyButton => _showAddTestMoneyButton;

        /// <summary>
        /// Computed in SelectionChanged, not set directly. It is true when every visible row is
        /// selected, and also when no row is visible, since All on an empty sequence returns true.
        /// </summary>
        public bool SelectAll => _selectAll;

        public bool PrintPickList { get => _printPickList; set { _printPickList = value; RaisePropertyChanged(() => PrintPickList); } }

        public bool PrintPackingSlip { get => _printPackingSlip; set { _printPackingSlip = value; RaisePropertyChanged(() => PrintPackingSlip); } }

        public bool ShowErrorsOnly => _showErrorsOnly;

        public ObservableRangeCollection<PackageItemDto> PackagingTypes { get => _packagingTypes; private set { _packagingTypes = value; RaisePropertyChanged(() => PackagingTypes); } }

        public bool DoNotCreatePickOrder { get => _doNotCreatePickOrder; set { _doNotCreatePickOrder = value; RaisePropertyChanged(() => DoNotCreatePickOrder); } }

        public SendToPickOrderCreationType OrderGrouping { get => _orderGrouping; set { _orderGrouping = value; RaisePropertyChanged(() => OrderGrouping); } }

        public SendTrackingNumberMode SendTrackingNumberMode { get => _sendTrackingNumberMode; set { _sendTrackingNumberMode = value; RaisePropertyChanged(() => SendTrackingNumberMode); } }

        public bool ShowPickOrderBeforePrint { get => _showPickOrderBeforePrint; set { _showPickOrderBeforePrint = value; RaisePropertyChanged(() => ShowPickOrderBeforePrint); } }

        /// <summary>
        /// Plain auto-property with no change notification; its value is assigned from company
        /// settings in InitSettings.
        /// </summary>
        public bool HideCustomerNameOnShipToAddress { get; set; }

        public ObservableRangeCollection<LabelIntegrationGetRatesModel> Rates { get => _rates; private set { _rates = value; RaisePropertyChanged(() => Rates); } }

        public LabelIntegrationGetRatesModel SelectedRate => _selectedRate;

        public ECommerceShippingSortType SortBy => _sortBy;

        public LtlPackageDetailsDetailedPanel LtlPackageDetailsDetailedPanel { get; }

        public bool IsRateLoading { get => _isRateLoading; private set { _isRateLoading = value; RaisePropertyChanged(() => IsRateLoading); } }

        public void SelectionChanged()
        {
            // ItemsView enumerates only rows that pass the filter, so hidden rows do not affect
            // the select-all state.
            _selectAll = ItemsView.OfType<CreateLtlLabelItemViewModel>().All(x => x.Selected);

            RaisePropertyChanged(() => SelectAll);
        }

        public void ShowPickDetails()
        {
            LtlPackageDetailsDetailedPanel.Show(SelectedItem);
        }

        /// <summary>
        /// async void entry point so the rate lookup can be started from a caller that cannot
        /// await.
        /// </summary>
        public async void GetRates() => await GetRatesAsync();

        public async Task GetRatesAsync()
        {
            // Cancels the previous lookup first, so a slow response for a previously selected row
            // cannot replace the rates of the row selected now.
            _ratesCancellationTokenSource?.Cancel();
            _ratesCancellationTokenSource = null;

            // With no current row, or a row that cannot be rated, the spinner is cleared and the
            // rate list emptied instead of sending a request.
            if (SelectedItem == null || !SelectedItem.CanGetRates())
            {
                WaitRate(false);
                Rates = new ObservableRangeCollection<LabelIntegrationGetRatesModel>();

                return;
            }

            var request = MapRequest(SelectedItem);

            // Kept in a local as well as the field, so the checks below still refer to this call's
            // source after a newer call replaces the field.
            var cancellationTokenSource = new CancellationTokenSource();
            _ratesCancellationTokenSource = cancellationTokenSource;

            WaitRate(true);

            try
            {
                var rates = await _ecommerceShippingScheduleService.GetRates(request, cancellationTokenSource);
                // A newer call or DestroyInternal cancelled this one while it waited. For example,
                // selecting row A and then row B cancels A's source, so A's late response is
                // dropped and B's rates stand.
                if (cancellationTokenSource.IsCancellationRequested)
                {
                    return;
                }

                // Sorted by the current SortBy, which initialization sets to Cheapest.
                Rates = new ObservableRangeCollection<LabelIntegrationGetRatesModel>(_labelRateSortHelper.Sort(rates, SortBy));
            }
            finally
            {
                // Only the call that still owns the field turns the spinner off. A newer call owns
                // it and clears it itself, either here or in its early-exit branch.
                if (_ratesCancellationTokenSource == cancellationTokenSource)
                {
                    WaitRate(false);
                }
            }
        }

        public async Task RefreshAsync()
        {
        }

        /// <summary>
        /// Builds one item request from a row; it is used both for rate lookup and, through
        /// GetRequests, for saving and generating. ShipDate and Rate fall back to their type's
        /// default when unset. ShipOrderItemIds is null when the row's model has no ship order
        /// items, and every item present must carry an Id because .Value is forced.
        /// </summary>
        public ECommerceShippingScheduleSendToPickItemRequestModel MapRequest(CreateLtlLabelItemViewModel request)
        {
            return new ECommerceShippingScheduleSendToPickItemRequestModel
            {
                ShipOrderItemIds = request.Model.ShipOrderItems?.Select(x => x.Id!.Value).ToList(),
                ShipDate = request.ShipDate.GetValueOrDefault(),
                Address = request.Address,
                ServiceType = request.SelectedServiceType,
                ServiceTypeOption = request.SelectedServiceTypeOption,
                FromAddress = request.SelectedFromAddress,
                Carrier = request.Carrier,
                Packages = request.Packages,
                ToFullName = request.Model.ToFullName,
                Rate = request.Rate.GetValueOrDefault(),
                ConfirmationSignature = request.ConfirmationRequired,
                CODRequired = request.CODRequired,
                PaymentAccount = request.PaymentAccount
            };
        }

        /// <summary>
        /// Inserts the given rows at the top in their given order, then removes the replaced rows.
        /// For example, inserting [X, Y] into [A, B, C] and removing [A, B] gives [X, Y, C]. Each
        /// inserted row re-runs its validation before the view refresh.
        /// </summary>
        public void AddMergedItems(IList<CreateLtlLabelItemViewModel> items, IList<CreateLtlLabelItemViewModel> itemsToRemove)
        {
            for (int i = 0; i < items.Count; i++)
            {
                _items.Insert(i, items[i]);
                items[i].RevalidateErrors();
            }

            foreach (var item in itemsToRemove)
            {
                _items.Remove(item);
            }

            // Refreshing re-applies FilterItems to the new rows, and RaiseCanExecuteChanged
            // re-evaluates commands such as CanSave against the changed list.
            ItemsView.Refresh();
            RaiseCanExecuteChanged();
        }

        protected override void InitViewParamsInternal()
        {
            // Ids are replaced only when the param exists with the expected List<long> type.
            if (ViewParams.HasValue<List<long>>("InputModel"))
                Ids = ViewParams.Get<List<long>>("InputModel");
        }

        /// <summary>
        /// Sets the defaults, starts loading settings, loads the rows and builds the filtered view.
        /// The finally block clears the busy state even if loading throws, though the exception
        /// still propagates.
        /// </summary>
        protected override async Task<bool> InitializeInternal()
        {
            Wait();

            try
            {
                _sortBy = ECommerceShippingSortType.Cheapest;
                RaisePropertyChanged(() => SortBy);
                OrderGrouping = SendToPickOrderCreationType.Customer;

                // InitSettings is async void and not awaited, so the settings may be applied after
                // the rows have loaded.
                InitSettings();

                _items = MapItems(await _ecommerceShippingScheduleService.LoadSendToPickInfo(Ids));

                // GetDefaultView returns the view shared by everything bound to this collection,
                // so the filter applies to all of those bindings.
                ItemsView = CollectionViewSource.GetDefaultView(_items);
                ItemsView.Filter = FilterItems;
            }
            finally
            {
                Wait(false);
            }

            return true;
        }

        /// <summary>
        /// Closes without a result and flags the close as a cancel.
        /// </summary>
        protected override void Cancel(BaseChildControl window)
        {
            _navigationExplorer.CloseWindow(window, new CloseParameter
            {
                IsCancel = true
            });
        }

        protected override void DestroyInternal()
        {
            // Cancels any rate request still running, so GetRatesAsync discards its result once
            // the window is destroyed.
            _ratesCancellationTokenSource?.Cancel();

            base.DestroyInternal();
        }

        /// <summary>
        /// Resolves a fresh row view model per record and links it to this parent. Packages are
        /// split by HasLabel: unlabeled ones go to Packages, which MapRequest sends, and labeled
        /// ones are kept in PackagesWithLabel. For example, p1 (labeled), p2 and p3 give Packages
        /// [p2, p3] and PackagesWithLabel [p1].
        /// </summary>
        private ObservableCollection<CreateLtlLabelItemViewModel> MapItems(IList<ECommerceShippingScheduleSendToPickItemDto> items)
        {
            var list = new List<CreateLtlLabelItemViewModel>();

            foreach (var item in items)
            {
                var viewModel = DependencyLocatorBase.DependencyContainer.Resolve<CreateLtlLabelItemViewModel>();
                viewModel.ParentViewModel = this;
                viewModel.Model = item;
                var packages = item.Packages.Where(x => !x.HasLabel).ToList();
                var packagesWithLabel = item.Packages.Where(x => x.HasLabel).ToList();
                viewModel.Packages = new ObservableCollection<ECommerceSendToPickPackageDto>(packages);
                viewModel.PackagesWithLabel = new ObservableCollection<ECommerceSendToPickPackageDto>(packagesWithLabel);
                // Carrier loading is started without waiting, so a row can be initialized and
                // shown before its carriers arrive.
                viewModel.InitCarriers().Forget();

                viewModel.Initialize();
                list.Add(viewModel);
            }

            return new ObservableCollection<CreateLtlLabelItemViewModel>(list);
        }

        private async void InitSettings()
        {
            var companySettings = await _companySettingsProvider.Get();

            // When both tracking flags are set, sending before the pick order wins. When neither
            // is set, the mode keeps its current value.
            if (companySettings.SendToPickSentTrackingNumberBeforePickOrder)
            {
                SendTrackingNumberMode = SendTrackingNumberMode.BeforeApprovePickOrder;
            }
            else if (companySettings.SendToPickSentTrackingNumberAfterPickOrder)
            {
                SendTrackingNumberMode = SendTrackingNumberMode.AfterApprovePickOrder;
            }

            HideCustomerNameOnShipToAddress = companySettings.HideCustomerNameOnShipTo;

            ShowPickOrderBeforePrint = companySettings.SendToPickShowPickOrderBeforePrint;
            PrintPickList = companySettings.SendToPickPrintPickList;
            DoNotCreatePickOrder = companySettings.DoNotCreatePickOrderOnPickAndGenerateLabel;
        }

        /// <summary>
        /// The collection view calls this for each row on every refresh. Each call also clears the
        /// selection on all rows and recomputes SelectAll, so a refresh such as the one in
        /// AddMergedItems leaves nothing checked.
        /// </summary>
        private bool FilterItems(object obj)
        {
            _items.ForEach(x => x.SetSelectionInternal(false));
            SelectionChanged();

            // A row is shown unless ShowErrorsOnly is on, in which case only invalid rows pass.
            return obj is CreateLtlLabelItemViewModel shipOrderViewModel && (!ShowErrorsOnly || !shipOrderViewModel.IsValid);
        }

        private void SortRates()
        {
            if (Rates == null)
            {
                return;
            }

            Rates = new ObservableRangeCollection<LabelIntegrationGetRatesModel>(_labelRateSortHelper.Sort(Rates, SortBy));
        }

        private bool CanRemoveItems()
        {
            // Enabled when any row is checked or when a current row exists; RemoveItems uses the
            // same two cases.
            return (_items != null && _items.Any(x => x.Selected)) || SelectedItem != null;
        }

        private void RemoveItems()
        {
            // Checked rows take priority. The current row is removed only when nothing is checked.
            if (_items.Any(x => x.Selected))
            {
                // The ToList snapshot is needed because removing from _items while enumerating it
                // directly would throw.
                foreach (var item in _items.Where(x => x.Selected).ToList())
                {
                    _items.Remove(item);
                }
            }
            else
            {
                _items.Remove(SelectedItem!);
                SelectedItem = null!;
            }

            // Removing rows changes the results of CanSave, CanMerge and the other guards, so
            // command states are refreshed.
            RaiseCanExecuteChanged();
        }

        private bool CanMerge()
        {
            return _items != null && _items.Any(x => x.Selected);
        }

        private async Task Merge()
        {
            // Hands the checked rows and this view model to the manager, which can then call back
            // into AddMergedItems.
            await _createLtlLabelManager.MergeLtlData(this, _items.Where(x => x.Selected).ToList());
        }

        private bool CanUnmerge()
        {
            // Only checked rows that hold more than one ship order can be split.
            return _items != null && _items.Any(x => x.ShipOrders.Count > 1 && x.Selected);
        }

        private void Unmerge()
        {
            var itemsToSplit = _items.Where(x => x.ShipOrders.Count > 1 && x.Selected).ToList();

            _createLtlLabelManager.UnmergeLtlData(this, itemsToSplit);
        }

        private void OpenOrder(NameDto order)
        {
            _transactionNavigationHelper.OpenTransaction(order.BusinessObjectType, order.Id!);
        }

        /// <summary>
        /// With _items still null, the null-conditional comparison is false. A single invalid row
        /// disables both save commands.
        /// </summary>
        private bool CanSave(object obj)
        {
            return _items?.Count > 0 && _items.All(x => x.IsValid);
        }

        private async Task<bool> SearchPackages(SearchFilterModel filter)
        {
            var packagingTypes = await _itemService.SearchPackageItems(filter.GetNameFilter());

            // Skip 0 means a new search, so the list is replaced; later pages are appended to it.
            if (filter.Skip == 0)
            {
                PackagingTypes = new ObservableRangeCollection<PackageItemDto>(packagingTypes);
            }
            else
            {
                PackagingTypes.AddRange(packagingTypes);
            }

            // Returns false for an empty page, which tells the caller no further pages exist.
            return packagingTypes.Any();
        }

        private async void GenerateLabel(BaseChildControl window)
        {
            Wait();

            try
            {
                // Includes every row, even rows hidden by the ShowErrorsOnly filter.
                var request = GetRequests();
                var result = await _ecommerceShippingScheduleService.SendToPick(new ECommerceShippingScheduleSendToPickRequestModel
                {
                    Requests = request,
                    Grouping = OrderGrouping,
                    DoNotCreatePickOrder = DoNotCreatePickOrder,
                    SendTrackingNumberMode = SendTrackingNumberMode
                });

                // On failure the errors are shown first. The method continues only when some ship
                // orders were still processed, otherwise it returns and leaves the window open.
                if (!result.IsSuccess)
                {
                    MessageBox.Show(string.Join(Environment.NewLine, result.ErrorMessages), "Errors detected", MessageBoxButtons.OK, MessageBoxIcon.Error);

                    // The pattern matches both a null list and an empty one.
                    if (result.ShipOrderIds is not { Count: > 0 })
                    {
                        return;
                    }
                }

                // MultiItemQtyOrderIds collects ship order ids from rows with more than one item
                // or a quantity over one. For example, a row with ItemsCount 1, Qty 3 and ship
                // orders 10 and 11 contributes 10 and 11.
                var resultModel = new EcommerceShippingScheduleSendToPickResult
                {
                    PrintPackingSlip = PrintPackingSlip,
                    PrintPickList = PrintPickList,
                    ShopPickOrderBeforePrint = ShowPickOrderBeforePrint,
                    PickOrderIds = result.PickOrderIds,
                    MultiItemQtyOrderIds = _items
                        .Where(x => x.ItemsCount > 1 || x.Qty > 1)
                        .SelectMany(x => x.ShipOrders.Select(y => y.Id!.Value))
                        .ToList()
                };


                if (result.ShipOrderIds.Count > 0)
                {
                    // The affected ship orders are reloaded with updated pick info, so the
                    // window's opener receives current records.
                    var shipOrderResult = await _shipOrderService.List(result.ShipOrderIds, true, OrderLoadType.UpdatePickInfo);
                    resultModel.ShipOrders = shipOrderResult;
                }

                _navigationExplorer.CloseWindow(window, new CloseParameter
                {
                    IsCancel = false,
                    Result = resultModel
                });
            }
            finally
            {
                Wait(false);
            }
        }

        private async void AddTestMoney()
        {
        }

        /// <summary>
        /// Saves the send-to-pick data without generating labels; unlike GenerateLabel it sends no
        /// DoNotCreatePickOrder flag. A BadRequest shows its message, keeps the window open and
        /// returns false. Other exceptions propagate after the busy state is cleared.
        /// </summary>
        private async Task<bool> SaveSendToPickData(BaseChildControl window)
        {
            Wait();

            try
            {
                var request = GetRequests();
                await _ecommerceShippingScheduleService.SaveSendToPickData(new ECommerceShippingScheduleSendToPickRequestModel
                {
                    Requests = request,
                    Grouping = OrderGrouping,
                    SendTrackingNumberMode = SendTrackingNumberMode
                });
            }
            catch (RequestException e) when (e.ExceptionType == RequestExceptionType.BadRequest)
            {
                _messageDialog.Show(e.Message, MessageType.Error);

                return false;
            }
            finally
            {
                Wait(false);
            }

            // Reached only after a successful save; the window closes as not cancelled with no
            // result.
            _navigationExplorer.CloseWindow(window, new CloseParameter
            {
                IsCancel = false,
                Result = null
            });

            return true;
        }

        /// <summary>
        /// Maps every row in the underlying list, not only the rows visible in the view.
        /// </summary>
        private IList<ECommerceShippingScheduleSendToPickItemRequestModel> GetRequests()
        {
            return _items.Select(MapRequest).ToList();
        }

        private void WaitRate(bool state)
        {
            IsRateLoading = state;
        }

        private async Task<bool> SetRateSuggest(LabelIntegrationGetRatesModel suggestion)
        {
            return true;
        }

        private async void Refresh()
        {
            await RefreshAsync();
        }
    }
}
