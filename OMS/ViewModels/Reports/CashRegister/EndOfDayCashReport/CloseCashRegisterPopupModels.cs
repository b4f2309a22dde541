using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using OMS.CashRegister.Services;
using OMS.Helpers.Report;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.CashRegister.Report;
using OMS.Reports.Client.Services;
using OMS.Shared.Common.Enums;
using OMS.Utils;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Locators;

namespace OMS.ViewModels.Reports.CashRegister.EndOfDayCashReport
{
    // Keys of the close-cash-register popup's parameters (NavigationExplorer.ShowCloseCashRegisterPopup):
    // each names what the value under it holds.

    /// <summary>
    /// The permission (UserRoles) that lets the current user close the registers.
    /// </summary>
    public sealed class CloseCashRegisterAllowedUserRoles
    {
    }

    /// <summary>
    /// How many register sessions are still open to be closed.
    /// </summary>
    public sealed class CloseCashRegisterAllowedUserReports
    {
    }

    /// <summary>
    /// The register sessions to close, each with its document type.
    /// </summary>
    public sealed class CloseCashRegisterAllowedRegistersTypes
    {
    }

    /// <summary>
    /// The reports to print on closing.
    /// </summary>
    public sealed class CloseCashRegisterAllowedReportNames
    {
    }

    /// <summary>
    /// The registers the report lists.
    /// </summary>
    public sealed class CloseCashRegisterAllowedRegisters
    {
    }

    /// <summary>
    /// The sessions to close, by register id and batch number.
    /// </summary>
    public sealed class CloseCashRegisterAllowedRegistersToClose
    {
    }

    /// <summary>
    /// What became of one register session in the close-cash-register popup: the user who
    /// completed it, or the error or warning that kept it open. With none of the three set, the
    /// session waits for another user to complete it.
    /// </summary>
    public class CloseCashRegisterPopupResult
    {
        public long? CashRegisterId { get; set; }
        public string AuthorizedUser { get; set; }
        public string Error { get; set; }
        public string Warning { get; set; }
    }

    /// <summary>
    /// Prints the end-of-day report's documents of the selected register sessions.
    /// </summary>
    public class PrintOptionsViewModel
    {
        private readonly BaseChildControl _window;
        private readonly ReportsPrintService _reportsPrintService;
        private readonly IList<NameDto> _selectedModels;
        private CashRegisterService _cashRegisterService;

        public PrintOptionsViewModel(BaseChildControl window, ReportsPrintService reportsPrintService, ReportDataSourceService reportService,
            IAppConfig appConfig, IAppConfig screenAppConfig, ColumnSelectorViewModel columnSelector, BusinessObjectType objectType,
            IList<NameDto> availableReports, CloseCashRegisterStatus tab, IList<NameDto> selectedModels)
        {
            _window = window;
            _reportsPrintService = reportsPrintService;
            _selectedModels = selectedModels;
            ObjectType = objectType;
            AvailableReports = availableReports ?? new List<NameDto>();
            Tab = tab;
        }

        /// <summary>
        /// Item3: print the closing receipt of each selected session. The first two options are not
        /// offered by this dialog.
        /// </summary>
        public (bool, bool, bool) ReportOptions;

        public BusinessObjectType ObjectType { get; }

        /// <summary>
        /// The reports the user may print for the document type.
        /// </summary>
        public IList<NameDto> AvailableReports { get; }

        public CloseCashRegisterStatus Tab { get; }

        public Task Initialize()
        {
            _cashRegisterService = DependencyLocatorBase.Resolve<CashRegisterService>();
            return Task.CompletedTask;
        }

        /// <summary>
        /// Prints the closing receipts of the selected sessions when asked to; with none selected
        /// the user is told so.
        /// </summary>
        public async Task ShowDialog()
        {
            if (!ReportOptions.Item3)
            {
                return;
            }

            if (_selectedModels == null || _selectedModels.Count == 0)
            {
                MessageBox.Show("Select the closed registers to print.", "Print");
                return;
            }

            var closed = await _cashRegisterService.ViewClosedList(_selectedModels, new CancellationTokenSource());
            if (closed?.Any() == true)
            {
                await _reportsPrintService.PrintCloseCashRegisterReceiptsReport(_window, closed);
            }
        }
    }
}
