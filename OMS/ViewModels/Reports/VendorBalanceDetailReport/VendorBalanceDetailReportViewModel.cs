/*
 * Drives a vendor balance detail report. Filter properties on this class are copied into the
 * shared Filter by ApplySearchParams, result rows are mapped into item view models that point back
 * here, and RefreshCounters loads grand totals for the same Filter. InitializeInternal seeds the
 * filters either from a filter passed in through ViewParams or from company settings, then
 * initializes the three quick-view panels before the base initialization runs. A row opens either
 * as a full transaction through the navigation helper or in the quick-view panel matching its
 * order type, with at most one quick view in flight per row Id. The same Filter feeds the Excel
 * export, which is written to a file the user picks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.Win32;
using OMS.Core.Base.Security;
using OMS.Core.Providers;
using OMS.Domain;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared;
using OMS.Models.Shared.Filter.Vendor;
using OMS.Models.Shared.Reports.VendorBalanceDetail;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Vendor;
using OMS.Remote.Services;
using OMS.Reports.Client.Services;
using OMS.Shared.Common.DateRange;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models;
using OMS.UnitOfMeasure.Models;
using OMS.Utils;
using OMS.Utils.Exceptions;
using OMS.Utils.Extensions;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.AdminVerification;
using OMS.ViewModels.Bill.QuickView;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Helpers.Interfaces;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.PurchaseOrder.QuickView;
using OMS.ViewModels.VendorCredit.QuickView;

namespace OMS.ViewModels.Reports.VendorBalanceDetailReport
{
    public class VendorBalanceDetailReportViewModel : ListViewModel<VendorBalanceDetailReportItemDto, VendorTransactionFilter, VendorBalanceDetailReportItemViewModel>
    {
        private readonly VendorService _vendorService;
        private readonly DialogHelper _dialogHelper;
        private readonly SecurityManager _securityManager;
        private readonly ISendNotificationManager _sendNotificationManager;
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        /// <summary>
        /// Holds the same ReportDataSourceService instance that is passed to the base as its
        /// service; it is used directly for the totals and the Excel export.
        /// </summary>
        private readonly ReportDataSourceService _reportService;
        private readonly ICheckAdminVerificationManager _checkAdminVerificationManager;
        private readonly CompanySettingsProvider _companySettingsProvider;

        private decimal _totalAmount;
        private string? _number;
        private VendorListDto? _selectedVendor;
        private ObservableRangeCollection<VendorListDto>? _vendors;
        /// <summary>
        /// Recomputed only by SelectionChanged and reset by ClearFilter. SelectAll has no setter,
        /// so it reflects row state rather than driving it.
        /// </summary>
        private bool _selectAll;
        private BusinessObjectType? _selectedType;
        private bool _openBalanceOnly;
        private bool _includeProformaBills;
        private bool _includeInReviewBills;

        /// <summary>
        /// ListFilterDateRange is given this instance as its parent during construction, before any
        /// initialization runs.
        /// </summary>
        public VendorBalanceDetailReportViewModel(ViewParams viewParams, ReportDataSourceService service, NavigationManager navigationManager, Messenger messenger, VendorService vendorService, ListFilterDateRangeRequiredViewModel listFilterDateRange, DialogHelper dialogHelper, ColumnSelectorViewModel columnSelector, BillQuickViewDetailedPanelViewModel billQuickViewDetailedPanelViewModel, VendorCreditQuickViewDetailedPanelViewModel vendorCreditQuickViewDetailedPanelViewModel, PurchaseOrderQuickViewPanelViewModel purchaseOrderQuickViewPanelViewModel, SecurityManager securityManager, ISendNotificationManager sendNotificationManager, ITransactionNavigationHelper transactionNavigationHelper, ICheckAdminVerificationManager checkAdminVerificationManager, CompanySettingsProvider companySettingsProvider):base(viewParams, service, navigationManager, messenger)
        {
            _vendorService = vendorService;
            _dialogHelper = dialogHelper;
            ColumnSelector = columnSelector;
            ListFilterDateRange = listFilterDateRange;
            ListFilterDateRange.ParentViewModel = this;
            BillQuickViewDetailedPanel = billQuickViewDetailedPanelViewModel;
            VendorCreditQuickViewDetailedPanel = vendorCreditQuickViewDetailedPanelViewModel;
            PurchaseOrderQuickViewDetailedPanel = purchaseOrderQuickViewPanelViewModel;
            _securityManager = securityManager;
            _sendNotificationManager = sendNotificationManager;
            _transactionNavigationHelper = transactionNavigationHelper;
            _reportService = service;
            _checkAdminVerificationManager = checkAdminVerificationManager;
            _companySettingsProvider = companySettingsProvider;
        }
        /// <summary>
        /// Both commands act on SelectedModel at the moment they execute, not on a row passed as a
        /// parameter.
        /// </summary>
        public DelegateCommand ShowQuickViewCommand => GetCommand(() => ShowQuickViewCommand, ShowQuickView);

        public DelegateCommand OpenCommand => GetCommand(() => OpenCommand, OpenSelectedItem);

        // Quick-view requests in flight, by row Id (the list base compiled here has no such members).
        private readonly object AwaiterLockShowQuickView = new();
        private readonly Dictionary<long, TaskCompletionSource<bool>> ShowQuickViewAwaiters = new();
        /// <summary>
        /// A row must report CanShowQuickView before a quick view starts; ShowQuickViewInternal
        /// checks this inside the lock.
        /// </summary>
        private static bool CheckCanShowQuickView(VendorBalanceDetailReportItemViewModel item) => item.CanShowQuickView;
        /// <summary>
        /// The returned task is discarded, so the command returns without waiting for the panel to
        /// load.
        /// </summary>
        private void ShowQuickView() => _ = ShowQuickViewInternal(SelectedModel);
        private void OpenSelectedItem() => OpenItemInternal(SelectedModel);

        public SimpleAsyncDelegateCommand ExportExcelCommand => GetAsyncCommand(() => ExportExcelCommand, ExportExcel);

        /// <summary>
        /// Paged vendor lookup for the vendor picker; SearchVendorsByName decides whether a page
        /// replaces or extends Vendors.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchVendorsByNameCommand => GetAsyncCommand(() => SearchVendorsByNameCommand, SearchVendorsByName);
        
        public bool SelectAll => _selectAll;
        public ListFilterDateRangeRequiredViewModel ListFilterDateRange { get; private set; }
        public string? Number
        {
            get => _number;
            set => SetProperty(ref _number, value);
        }
        
        public BusinessObjectType? SelectedType
        {
            get => _selectedType;
            set => SetProperty(ref _selectedType, value);
        }

        public ObservableRangeCollection<VendorListDto>? Vendors
        {
            get => _vendors;
            set => SetProperty(ref _vendors, value);
        }

        public VendorListDto? SelectedVendor
        {
            get => _selectedVendor;
            set => SetProperty(ref _selectedVendor, value);
        }

        /// <summary>
        /// These filter flags affect a search only after ApplySearchParams copies them into Filter.
        /// </summary>
        public bool OpenBalanceOnly
        {
            get => _openBalanceOnly;
            set => SetProperty(ref _openBalanceOnly, value);
        }

        public bool IncludeProformaBills
        {
            get => _includeProformaBills;
            set => SetProperty(ref _includeProformaBills, value);
        }

        public bool IncludeInReviewBills
        {
            get => _includeInReviewBills;
            set => SetProperty(ref _includeInReviewBills, value);
        }

        public BillQuickViewDetailedPanelViewModel BillQuickViewDetailedPanel { get; private set; }

        public VendorCreditQuickViewDetailedPanelViewModel VendorCreditQuickViewDetailedPanel { get; private set; }

        public PurchaseOrderQuickViewPanelViewModel PurchaseOrderQuickViewDetailedPanel { get; private set; }

        public decimal TotalAmount
        {
            get => _totalAmount;
            set => SetProperty(ref _totalAmount, value);
        }

        private decimal _totalOpenBalance;
        public decimal TotalOpenBalance
        {
            get => _totalOpenBalance;
            set => SetProperty(ref _totalOpenBalance, value);
        }

        /// <summary>
        /// SelectAll becomes true only when every row is selected. On an empty Items list All
        /// returns true, so SelectAll is true when there are no rows. Commands are then told to
        /// re-query CanExecute.
        /// </summary>
        public void SelectionChanged()
        {
            _selectAll = Items.All(x => x.Selected);
            RaisePropertyChanged(() => SelectAll);
            RaiseCanExecuteChanged();
        }

        /// <summary>
        /// A new Guid on every call means two calls never return equal ids, even for identical
        /// ViewParams.
        /// </summary>
        public override object GetHashId(ViewParams viewParams)
        {
            return Guid.NewGuid();
        }

        protected override void InitViewParamsInternal()
        {
            // Writes the backing field directly, so the vendor passed in as "InputModel" raises no
            // change notification.
            _selectedVendor = ViewParams.Get<VendorListDto>("InputModel");
        }

        /// <summary>
        /// Stays null unless an input filter is passed; InitializeInternal assigns it to
        /// ListFilterDateRange.DateRange either way.
        /// </summary>
        private DateRange? _initDateRange;

        protected override async Task<bool> InitializeInternal()
        {
            var filter = ViewParams.Get<VendorTransactionFilter>("InputFilterParams");

            // With an input filter, OpenBalanceOnly goes through its setter, but the two bill
            // flags are written to their backing fields without notification. Without one,
            // OpenBalanceOnly defaults to true and both bill flags come from company settings,
            // which are fetched only on that branch.
            if (filter is not null)
            {
                OpenBalanceOnly = filter.OpenBalanceOnly;
                _initDateRange = new DateRange()
                {
                    StartDate = filter.DateFrom,
                    EndDate = filter.DateTo,
                };
                _includeInReviewBills = filter.IncludeInReviewBills;
                _includeProformaBills = filter.IncludeProformaBills;
            }
            else
            {
                OpenBalanceOnly = true;
                var companySettings = await _companySettingsProvider.Get();
                IncludeProformaBills = companySettings.IncludeProformaBillsInVendorCenter;
                IncludeInReviewBills = companySettings.IncludeInReviewBillsInVendorCenter;
            }

            // Runs on both branches. When no input filter was passed, _initDateRange is null, so
            // the date range is set to null.
            ListFilterDateRange.DateRange = _initDateRange;
            
            // The panels are initialized one after another, all before base.InitializeInternal,
            // whose result becomes this method's result.
            await BillQuickViewDetailedPanel.Initialize();
            await VendorCreditQuickViewDetailedPanel.Initialize();
            await PurchaseOrderQuickViewDetailedPanel.Initialize();
            
            return await base.InitializeInternal();
        }

        /// <summary>
        /// BusinessObjectType is copied from SelectedType on every search, so clearing SelectedType
        /// also clears it in Filter.
        /// </summary>
        protected override void ApplySearchParams()
        {
            Filter.VendorId = SelectedVendor?.Id;
            // A null ListFilterDateRange or a null DateRange leaves both dates null in Filter.
            Filter.DateFrom = ListFilterDateRange?.DateRange?.StartDate;
            Filter.DateTo = ListFilterDateRange?.DateRange?.EndDate;
            Filter.Number = Number;
            Filter.OpenBalanceOnly = OpenBalanceOnly;
            Filter.IncludeInReviewBills = IncludeInReviewBills;
            Filter.IncludeProformaBills = IncludeProformaBills;
            Filter.BusinessObjectType = SelectedType;
        }

        /// <summary>
        /// Resets every filter to null or false. This differs from the defaults in
        /// InitializeInternal, where OpenBalanceOnly starts true and the bill flags come from
        /// company settings. SelectAll is cleared through its backing field and then notified by
        /// name.
        /// </summary>
        protected override Task ClearFilter()
        {
            SelectedVendor = null;
            Number = null;
            SelectedType = null;
            OpenBalanceOnly = false;
            IncludeInReviewBills = false;
            IncludeProformaBills = false;
            ListFilterDateRange?.Clear();
            _selectAll = false;
            RaisePropertyChanged(nameof(SelectAll));
            
            return Task.CompletedTask;
        }
        
        /// <summary>
        /// Builds eight columns in display order, each resolved fresh from the container and mapped
        /// with its header. ColumnSelector.Init receives them together with the key
        /// "VendorBalanceDetailReportColumns".
        /// </summary>
        protected override async Task<bool> InitColumnPicker()
        {
            var columns = new List<ColumnSelectorItemViewModel>();
            {
                var column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
                column.Map("Vendor", true);
                columns.Add(column);
            }
            {
                var column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
                column.Map("Order Type", true);
                columns.Add(column);
            }
            {
                var column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
                column.Map("Order Date", true);
                columns.Add(column);
            }
            {
                var column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
                column.Map("Due Date", true);
                columns.Add(column);
            }
            {
                var column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
                column.Map("Order Number", true);
                columns.Add(column);
            }
            {
                var column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
                column.Map("Order Total", true);
                columns.Add(column);
            }
            {
                var column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
                column.Map("Open Balance", true);
                columns.Add(column);
            }
            {
                var column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
                column.Map("Aging", true);
                columns.Add(column);
            }

            return await ColumnSelector.Init(columns, "VendorBalanceDetailReportColumns", true);
        }

        /// <summary>
        /// A Skip of 0 replaces Vendors with a new collection, and any other Skip appends to the
        /// existing one. Example: a first call yielding 20 vendors leaves 20; a later nonzero-Skip
        /// call yielding 5 leaves 25; a call yielding none returns false and leaves the count
        /// unchanged.
        /// </summary>
        private async Task<bool> SearchVendorsByName(SearchFilterModel filter)
        {
            var vendors = await _vendorService.SearchVendors(VendorBaseFilter.FromNameFilter(filter.GetNameFilter()));

            if (filter.Skip == 0)
            {
                Vendors = new ObservableRangeCollection<VendorListDto>(vendors);
            }
            else
            {
                Vendors.AddRange(vendors);
            }

            return vendors.Any();
        }

        /// <summary>
        /// Totals come from the report service for the whole Filter, not summed from the loaded
        /// Items. A null result leaves the previous TotalAmount and TotalOpenBalance in place.
        /// </summary>
        protected override async Task RefreshCounters()
        {
            var sumGroup = await _reportService.LoadVendorBalanceDetailReportTotals(Filter);

            if (sumGroup == null)
            {
                return;
            }
            
            TotalAmount = sumGroup.TotalAmount;
            TotalOpenBalance = sumGroup.TotalOpenBalance;
        }

        /// <summary>
        /// Select is deferred, so item view models are resolved and filled each time the sequence
        /// is enumerated. ParentViewModel is set before Model.
        /// </summary>
        protected override IEnumerable<VendorBalanceDetailReportItemViewModel> MapSearchResultToItems(IEnumerable<VendorBalanceDetailReportItemDto> items)
        {
            return items.Select(x =>
            {
                var itemViewModel = DependencyLocatorBase.DependencyContainer.Resolve<VendorBalanceDetailReportItemViewModel>();
                itemViewModel.ParentViewModel = this;
                itemViewModel.Model = x;
                return itemViewModel;
            });
        }

        /// <summary>
        /// Rows without an Id are ignored. Otherwise the row's OrderType tells the navigation
        /// helper which kind of transaction to open.
        /// </summary>
        protected void OpenItemInternal(VendorBalanceDetailReportItemViewModel? item)
        {
            if (item?.Id == null) return;
            
            _transactionNavigationHelper.OpenTransaction(item.OrderType, item.Id.Value);
        }

        /// <summary>
        /// The CanShowQuickView check and the awaiter insert happen under one lock. A second
        /// request for the same Id while the first is still loading therefore returns at once.
        /// </summary>
        protected async Task ShowQuickViewInternal(VendorBalanceDetailReportItemViewModel? item)
        {
            if (item?.Model is null)
                return;

            lock (AwaiterLockShowQuickView)
            {
                if (CheckCanShowQuickView(item) == false)
                    return;

                if (ShowQuickViewAwaiters.ContainsKey(item.Id!.Value))
                    return;

                ShowQuickViewAwaiters.Add(item.Id.Value, new TaskCompletionSource<bool>());
            }

            var result = false;

            try
            {
                // Bill and BillReturn share the bill panel, and each panel receives the row's Id
                // paired with its OrderType. Any other order type throws AppException after the
                // awaiter was added; the finally block still removes it.
                switch (item.OrderType)
                {
                    case BusinessObjectType.Bill:
                    case BusinessObjectType.BillReturn:
                        result = await BillQuickViewDetailedPanel.PerformShowQuickViewAsync(new KeyValuePair<long, BusinessObjectType>(item.Id.Value, item.OrderType));
                        break;
                    case BusinessObjectType.VendorCredit:
                        result = await VendorCreditQuickViewDetailedPanel.PerformShowQuickViewAsync(new KeyValuePair<long, BusinessObjectType>(item.Id.Value, item.OrderType));
                        break;
                    case BusinessObjectType.PurchaseOrder:
                        result = await PurchaseOrderQuickViewDetailedPanel.PerformShowQuickViewAsync(new KeyValuePair<long, BusinessObjectType>(item.Id.Value, item.OrderType));
                        break;
                    default:
                        throw new AppException("Invalid type");
                }
            }
            finally
            {
                // The awaiter receives the panel's result, or false when the panel call or the
                // type switch threw. It is completed and removed under the same lock, so a new
                // request for that Id can start right afterwards.
                lock (AwaiterLockShowQuickView)
                {
                    if (ShowQuickViewAwaiters.TryGetValue(item.Id!.Value, out var awaiter))
                        awaiter.SetResult(result);

                    ShowQuickViewAwaiters.Remove(item.Id!.Value);
                }
            }
        }

        /// <summary>
        /// Cancelling the dialog returns before any file is touched. FileMode.Create creates or
        /// truncates the target before the report is requested.
        /// </summary>
        private async Task ExportExcel()
        {
            var saveFileDialog = new SaveFileDialog()
            {
                FileName = "Vendor_Balance_Detail_Report",
                Filter = "Excel Files|*.xlsx;"
            };

            if (saveFileDialog.ShowDialog() != true) return;

            await using FileStream streamDestination = new FileStream(saveFileDialog.FileName, FileMode.Create);

            try
            {
                // The workbook is built from the current Filter, which holds whatever
                // ApplySearchParams last copied into it.
                using var resultStream = await _reportService.BuildVendorBalanceDetailExcelReport(Filter);
                
                await resultStream.CopyToAsync(streamDestination);
            }
            catch(AppException e)
            {
                // An AppException shows its own Title, with a generic title when Title is null;
                // any other exception gets a generic message. The alert task is not awaited.
                _ = _dialogHelper.ShowAlert(e.Title ?? "An error occurred", e.Message);
            }
            catch
            {
                _ = _dialogHelper.ShowAlert("An error occurred", "Something went wrong.");
            }
        }
    }
}
