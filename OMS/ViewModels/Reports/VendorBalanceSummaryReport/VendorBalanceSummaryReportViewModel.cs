/*
 * Drives the vendor balance summary report list. InitializeInternal seeds filter defaults from
 * company settings, and ApplySearchParams copies the bound fields into Filter before each search.
 * MapSearchResultToItems turns each VendorListDto into a row view model that points back here, and
 * RefreshCounters fetches the grand total for the same Filter. OpenDetailReport hands the selected
 * vendor and matching filter flags to the detail view through ViewParams, and ExportExcel writes a
 * server-built workbook for the current Filter to a file the user chooses.
 */
using DevExpress.Xpf.Grid;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.Win32;
using OMS.Core.Providers;
using OMS.Models.Shared.Filter.Vendor;
using OMS.Models.Shared.Reports.Vendor;
using OMS.Models.Shared.Reports.VendorBalanceDetail;
using OMS.Navigation;
using OMS.Remote.Services;
using OMS.Reports.Client.Services;
using OMS.Shared.Common.Columns.Reports;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Extensions;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.AdminVerification;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Reports.VendorBalanceDetailReport;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace OMS.ViewModels.Reports.VendorBalanceSummaryReport
{
    public class VendorBalanceSummaryReportViewModel : ListViewModel<Models.Shared.Vendor.VendorListDto, VendorFilter, VendorBalanceSummaryReportItemViewModel>
    {
        /// <summary>
        /// Report backend used for both the grand total and the Excel export.
        /// </summary>
        private readonly ReportDataSourceService _reportService;
        private readonly DialogHelper _dialogHelper;
        private readonly NavigationExplorer _navigationExplorer;
        private readonly CompanySettingsProvider _companySettingsProvider;

        private readonly ICheckAdminVerificationManager _checkAdminVerificationManager;

        public VendorBalanceSummaryReportViewModel(ViewParams viewParams,
            VendorService service,
            NavigationManager navigationManager,
            Messenger messenger,
            ColumnSelectorViewModel columnSelector,
            ReportDataSourceService reportService,
            DialogHelper dialogHelper,
            NavigationExplorer navigationExplorer,
            ICheckAdminVerificationManager checkAdminVerificationManager,
            CompanySettingsProvider companySettingsProvider) : base(viewParams, service, navigationManager, messenger)
        {
            _reportService = reportService;
            _dialogHelper = dialogHelper;
            _navigationExplorer = navigationExplorer;
            _checkAdminVerificationManager = checkAdminVerificationManager;
            _companySettingsProvider = companySettingsProvider;

            ColumnSelector = columnSelector;
        }

        public DelegateCommand OpenDetailReportCommand => GetCommand(() => OpenDetailReportCommand, OpenDetailReport);

        public SimpleAsyncDelegateCommand ExportExcelCommand => GetAsyncCommand(() => ExportExcelCommand, ExportExcel);

        #region Properties

        /// <summary>
        /// Backing field for SelectAll; written only by SelectionChanged and ClearFilter, so the UI
        /// never sets it directly.
        /// </summary>
        private bool _selectAll;
        public bool SelectAll => _selectAll;

        private string _name;
        public string Name
        {
            get => _name;
            set
            {
                _name = value;
                RaisePropertyChanged(() => Name);
            }
        }

        private bool _onlyOpenBalance;
        public bool OnlyOpenBalance
        {
            get => _onlyOpenBalance;
            set
            {
                _onlyOpenBalance = value;
                RaisePropertyChanged(() => OnlyOpenBalance);
            }
        }

        private decimal _total;
        public decimal Total
        {
            get => _total;
            set
            {
                _total = value;
                RaisePropertyChanged(() => Total);
            }
        }

        /// <summary>
        /// Seeded from company settings at initialization and passed both to the search filter and
        /// to the detail report.
        /// </summary>
        private bool _includeProformaBills;
        private bool _includeInReviewBills;

        private bool _showQbBalanceWarning;
        public bool ShowQbBalanceWarning
        {
            get => _showQbBalanceWarning;
            set
            {
                _showQbBalanceWarning = value;
                RaisePropertyChanged(() => ShowQbBalanceWarning);
            }
        }
        public bool IncludeProformaBills
        {
            get => _includeProformaBills;
            set
            {
                _includeProformaBills = value;
                RaisePropertyChanged(() => IncludeProformaBills);
            }
        }
        public bool IncludeInReviewBills
        {
            get => _includeInReviewBills;
            set
            {
                _includeInReviewBills = value;
                RaisePropertyChanged(() => IncludeInReviewBills);
            }
        }

        /// <summary>
        /// When true the search excludes in-review documents through Filter.ExcludeInReview; the
        /// warning flag only follows it after a load completes.
        /// </summary>
        private bool _qbBalance;
        public bool QbBalance
        {
            get => _qbBalance;
            set
            {
                _qbBalance = value;
                RaisePropertyChanged(() => QbBalance);
            }
        }

        #endregion

        public void SelectionChanged()
        {
            // All returns true on an empty sequence, so with no rows loaded SelectAll becomes
            // true.
            _selectAll = Items.All(x => x.Selected);
            RaisePropertyChanged(() => SelectAll);

            this.RaiseCanExecuteChanged();
        }

        protected override async Task<bool> InitializeInternal()
        {
            // Defaults are set before base.InitializeInternal runs, so any search it starts
            // already uses them; with IncludeProformaBillsInVendorCenter true in company settings,
            // the first filter has IncludeProformaBills true.
            OnlyOpenBalance = true;
            var companySetting = await _companySettingsProvider.Get();
            IncludeProformaBills = companySetting.IncludeProformaBillsInVendorCenter;
            IncludeInReviewBills = companySetting.IncludeInReviewBillsInVendorCenter;

            return await base.InitializeInternal();
        }

        protected override void ApplySearchParams()
        {
            base.ApplySearchParams();

            Filter.Name = Name;
            Filter.OnlyOpenBalance = OnlyOpenBalance;
            // The QbBalance toggle maps onto excluding in-review items, a different flag from
            // IncludeInReviewBills below.
            Filter.ExcludeInReview = QbBalance;
            // Active and inactive vendors are always included, whatever the other filter fields
            // hold.
            Filter.ActiveState = Shared.Common.Enums.ActiveState.All;
            Filter.IncludeProformaBills = _includeProformaBills;
            Filter.IncludeInReviewBills = _includeInReviewBills;
        }

        protected override async Task ClearFilter()
        {
            Name = null;
            OnlyOpenBalance = true;

            // The field is set directly and the change raised by hand, with the same outcome as
            // the QbBalance setter.
            _qbBalance = false;
            RaisePropertyChanged(() => QbBalance);

            // Clearing turns both inclusion flags off rather than restoring the company-setting
            // defaults from initialization, while OnlyOpenBalance returns to true as at start.
            IncludeInReviewBills = false;
            IncludeProformaBills = false;

            _selectAll = false;
            RaisePropertyChanged(() => SelectAll);

            // Reload so the list and total match the cleared filter.
            await RefreshData();
        }

        protected override async Task ActionAfterLoad(bool concat)
        {
            await base.ActionAfterLoad(concat);

            // Copied after the load rather than in the QbBalance setter, so the warning describes
            // the data now shown and not a toggle the user has not searched with yet.
            ShowQbBalanceWarning = QbBalance;
        }

        protected override async Task<bool> InitColumnPicker()
        {
            var columnPickerItems = new List<ColumnSelectorItemViewModel>();

            var itemViewModel = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            itemViewModel.Map("Vendor", true);
            columnPickerItems.Add(itemViewModel);            

            itemViewModel = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            itemViewModel.Map("Open Balance", true);
            columnPickerItems.Add(itemViewModel);

            return await ColumnSelector.Init(columnPickerItems, nameof(VendorBalanceSummaryReportColumns), true);
        }

        protected override async Task RefreshCounters()
        {
            // Computed by the report service from the same Filter, in a call separate from the row
            // search.
            Total = await _reportService.LoadVendorBalanceSummaryReportTotals(Filter);
        }

        protected override IEnumerable<VendorBalanceSummaryReportItemViewModel> MapSearchResultToItems(IEnumerable<Models.Shared.Vendor.VendorListDto> items)
        {
            // Select is deferred, so row view models are resolved when the caller enumerates the
            // result, each with this view model as parent and the DTO as Model.
            return items.Select(x =>
            {
                var itemVm = DependencyContainer.Resolve<VendorBalanceSummaryReportItemViewModel>();
                itemVm.ParentViewModel = this;
                itemVm.Model = x;
                return itemVm;
            });
        }

        private async Task ExportExcel()
        {
            // The time part uses a 12-hour clock with AM/PM and dashes, since colons cannot appear
            // in Windows file names; e.g. 14:05:09 becomes 02-05-09 PM.
            var def = new SaveFileDialog
            {
                DefaultExt = ".xlsx",
                Filter = "MicroSoft Excel Files|*.xlsx",
                FileName = $"{Strings.TextVendorBalanceSummaryReport} - {Helper.GetNow():yyyy-MM-dd hh-mm-ss tt}",
                AddExtension = true
            };
            // ShowDialog returns a nullable bool; anything but true, including cancel, ends the
            // export before any report is built.
            if (def.ShowDialog() != true)
            {
                return;
            }
            // The report is built behind a loading indicator; FileMode.Create overwrites an
            // existing file of the same name, and both streams are disposed once copying finishes.
            using (var stream = await _dialogHelper.ShowLoading(() => _reportService.BuildVendorBalanceSummaryExcelReport(Filter)))
            using (var fileStream = new System.IO.FileStream(def.FileName, System.IO.FileMode.Create, System.IO.FileAccess.Write))
            {
                stream.CopyTo(fileStream);
            }
            await _dialogHelper.ShowConfirmationDialog(Strings.MsgConfirmExportToExcel);
        }

        private void OpenDetailReport()
        {
            // With no selected row there is no vendor to drill into, so nothing happens.
            if (SelectedModel == null)
            {
                return;
            }
            // The detail view receives its inputs through the shared ViewParams under these two
            // keys, so they are set before navigating.
            ViewParams["InputModel"] = SelectedModel.Model;
            ViewParams["InputFilterParams"] = new VendorTransactionFilter
            {
                OpenBalanceOnly = OnlyOpenBalance,
                IncludeInReviewBills = _includeInReviewBills,
                IncludeProformaBills = _includeProformaBills
            };
            _navigationExplorer.ShowVendorBalanceDetail();
        }        
    }
}
