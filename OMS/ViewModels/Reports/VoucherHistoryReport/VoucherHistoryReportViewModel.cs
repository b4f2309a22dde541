/*
 * Drives the voucher history report list, which needs a date range before it can search. The
 * constructor links a ListFilterDateRangeRequiredViewModel to this instance, InitializeInternal
 * initializes it before the base setup, and ApplySearchParams copies the voucher number and range
 * into Filter. Rows are wrapped as VoucherHistoryReportItemViewModel pointing back here.
 * RefreshCounters fetches amount and open-balance totals for the same Filter, and ExportExcel
 * saves a server-built workbook for that Filter.
 */
using DevExpress.Xpf.Grid;
using MireDex.Client.Commands;
using OMS.Shared.Common.Columns.Reports;
using MireDex.Client.Utils;
using Microsoft.Win32;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Filter.Reports;
using OMS.Models.Shared.Reports.Voucher;
using OMS.Reports.Client.Services;
using OMS.Shared.Common.Extensions;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.AdminVerification;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Locators;
using static OMS.ViewModels.Core.Locators.DependencyLocatorBase;
using OMS.ViewModels.Core.Navigation;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.ViewModels.Reports.VoucherHistoryReport
{
    public class VoucherHistoryReportViewModel : ListViewModel<VoucherHistoryListItemDto, VoucherHistoryFilter, VoucherHistoryReportItemViewModel>
    {
        private readonly ReportDataSourceService _reportService;
        private readonly DialogHelper _dialogHelper;
        private readonly ICheckAdminVerificationManager _checkAdminVerificationManager;

        private string _voucherNumber;
        private decimal _totalAmount;
        private decimal _totalOpenBalance;
        private bool _selectAll;

        public VoucherHistoryReportViewModel(ViewParams viewParams,
            ReportDataSourceService service,
            NavigationManager navigationManager,
            Messenger messenger,
            DialogHelper dialogHelper,
            ColumnSelectorViewModel columnSelector,
            ListFilterDateRangeRequiredViewModel listFilterDateRangeRequiredViewModel,
            ICheckAdminVerificationManager checkAdminVerificationManager) : base(viewParams, service, navigationManager, messenger)
        {
            // The same ReportDataSourceService is the list's data service passed to base and also
            // the source of totals and export.
            _reportService = service;
            _dialogHelper = dialogHelper;
            _checkAdminVerificationManager = checkAdminVerificationManager;
            ListFilterDateRange = listFilterDateRangeRequiredViewModel;
            // The date range view model gets a back reference to this report.
            ListFilterDateRange.ParentViewModel = this;

            ColumnSelector = columnSelector;
        }

        public SimpleAsyncDelegateCommand ExportExcelCommand => GetAsyncCommand(() => ExportExcelCommand, ExportExcel);

        /// <summary>
        /// Overridden to true, which turns on the base class's automatic load at initialization.
        /// </summary>
        public override bool AutoLoadOnInit => true;

        public string VoucherNumber
        {
            get => _voucherNumber;
            set
            {
                _voucherNumber = value;
                RaisePropertyChanged(() => VoucherNumber);
            }
        }

        public ListFilterDateRangeRequiredViewModel ListFilterDateRange { get; set; }

        public decimal TotalAmount
        {
            get => _totalAmount;
            set
            {
                _totalAmount = value;
                RaisePropertyChanged(() => TotalAmount);
            }
        }

        public decimal TotalOpenBalance
        {
            get => _totalOpenBalance;
            set
            {
                _totalOpenBalance = value;
                RaisePropertyChanged(() => TotalOpenBalance);
            }
        }

        public bool SelectAll => _selectAll;

        public void SelectionChanged()
        {
            // With no rows, All returns true, so SelectAll turns true on an empty list.
            _selectAll = Items.All(x => x.Selected);
            RaisePropertyChanged(() => SelectAll);

            this.RaiseCanExecuteChanged();
        }

        protected override IEnumerable<VoucherHistoryReportItemViewModel> MapSearchResultToItems(IEnumerable<VoucherHistoryListItemDto> items)
        {
            // Deferred projection: each row view model is resolved when the result is enumerated,
            // with this report as parent and the DTO as Model.
            return items.Select(x =>
            {
                var itemVm = DependencyContainer.Resolve<VoucherHistoryReportItemViewModel>();
                x.Date = x.Date;
                itemVm.ParentViewModel = this;
                itemVm.Model = x;
                return itemVm;
            });
        }

        protected override void ApplySearchParams()
        {
            base.ApplySearchParams();

            Filter.Number = VoucherNumber;
            // If the range view model or its DateRange is null, the dates become null instead of
            // throwing.
            Filter.DateFrom = ListFilterDateRange?.DateRange?.StartDate;
            Filter.DateTo = ListFilterDateRange?.DateRange?.EndDate;
        }

        protected override async Task<bool> InitializeInternal()
        {
            // The range is initialized first, so ApplySearchParams finds an initialized range when
            // a search follows the base initialization.
            await ListFilterDateRange.Initialize();

            return await base.InitializeInternal();
        }

        protected override async Task ClearFilter()
        {
            VoucherNumber = null;

            // SelectAll has no setter, so it is reset through its field.
            _selectAll = false;
            RaisePropertyChanged(nameof(SelectAll));

            // Clear is skipped when no range view model exists.
            ListFilterDateRange?.Clear();

            // Reload so rows and totals follow the cleared filter.
            await RefreshData();
        }

        protected override async Task RefreshCounters()
        {
            var totals = await _reportService.LoadVoucherHistoryReportTotals(Filter);
            // A null result leaves the previous TotalAmount and TotalOpenBalance in place rather
            // than zeroing them.
            if (totals == null)
            {
                return;
            }

            TotalAmount = totals.TotalAmount;
            TotalOpenBalance = totals.TotalOpenBalance;
        }

        protected override async Task<bool> InitColumnPicker()
        {
            var columnPickerItems = new List<ColumnSelectorItemViewModel>();

            var itemViewModel = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            itemViewModel.Map("Voucher #", true);
            columnPickerItems.Add(itemViewModel);

            itemViewModel = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            itemViewModel.Map("Date", true);
            columnPickerItems.Add(itemViewModel);

            itemViewModel = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            itemViewModel.Map("Amount", true);
            columnPickerItems.Add(itemViewModel);

            itemViewModel = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            itemViewModel.Map("Open Balance", true);
            columnPickerItems.Add(itemViewModel);

            itemViewModel = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            itemViewModel.Map("Can be used only at", true);
            columnPickerItems.Add(itemViewModel);

            // Five columns are registered in display order under the name
            // VoucherHistoryReportColumns.
            return await ColumnSelector.Init(columnPickerItems, nameof(VoucherHistoryReportColumns), true);
        }

        private async Task ExportExcel()
        {
            // The time part uses a 12-hour clock with AM/PM and dashes, since colons cannot appear
            // in Windows file names; e.g. 14:05:09 becomes 02-05-09 PM.
            var def = new SaveFileDialog
            {
                DefaultExt = ".xlsx",
                Filter = "MicroSoft Excel Files|*.xlsx",
                FileName = $"Voucher History - {Helper.GetNow():yyyy-MM-dd hh-mm-ss tt}",
                AddExtension = true
            };
            // Anything other than true, including a cancelled dialog, returns before the report is
            // built.
            if (def.ShowDialog() != true)
            {
                return;
            }
            // Built behind a loading indicator; FileMode.Create replaces an existing file, and
            // both streams close before the confirmation is shown.
            using (var stream = await _dialogHelper.ShowLoading(() => _reportService.BuildVoucherHistoryExcelReport(Filter)))
            using (var fileStream = new System.IO.FileStream(def.FileName, System.IO.FileMode.Create, System.IO.FileAccess.Write))
            {
                stream.CopyTo(fileStream);
            }
            await _dialogHelper.ShowConfirmationDialog(Strings.MsgConfirmExportToExcel);
        }

        private bool CanSearch()
        {
            // Searching is allowed only when the range view model exists and reports it can
            // search; a missing one yields false.
            return ListFilterDateRange?.CanSearch() ?? false;
        }
    }
}
