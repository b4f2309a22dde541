/*
 * Dialog view model that collects a statement date, a statement period and one or more customers
 * for customer statements. Each customer row is a CreateCustomerStatementCustomerViewModel
 * resolved from the locator and given this dialog as its parent. Saving is allowed only when base
 * validation passes and at least one row has a customer selected. SendEmail closes the window and
 * returns the model, filled with the selected customer ids. SaveReport, BulkSaveReports and
 * SaveReportStream render a CustomersStatementsReport for each data-source row into PDF files at
 * places the user picks.
 */
using System.Collections.ObjectModel;
using System.IO;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.View.Core.Models;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using Microsoft.Win32;
using OMS.Managers.Reports;
using OMS.Models.Shared.Customer;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Dictionaries;
using OMS.Reports.Client.Services;
using OMS.Reports.Customer.CustomersStatements;
using OMS.Reports.DataSources.CustomerStatementsReport;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.Models.Shared.Dictionaries.Customer;
using OMS.Models.Shared.Filter.Dictionary;

namespace OMS.ViewModels.Customer.CustomerStatements;

public class CreateCustomerStatementViewModel : EditViewModel<CreateCustomerStatementModel>
{
    private readonly CustomerService _customerService;
    private readonly ViewParams _viewParams;
    private readonly ReportDataSourceService _reportService;
    private readonly DialogHelper _dialogHelper;
    private readonly ReportStreamManager _reportStreamManager;
    private ObservableCollection<CreateCustomerStatementCustomerViewModel> _customers;

    public CreateCustomerStatementViewModel(IValidationManager validationManager,
        ViewParams viewParams,
        NavigationManager navigationManager,
        Messenger messenger,
        CustomerService customerService,
        ReportDataSourceService reportService,
        DialogHelper dialogHelper,
        ReportStreamManager reportStreamManager)
        : base(validationManager, viewParams, navigationManager, messenger)
    {
        _viewParams = viewParams;
        _customerService = customerService;
        _reportService = reportService;
        _dialogHelper = dialogHelper;
        _reportStreamManager = reportStreamManager;
    }

    public DelegateCommand AddCustomerCommand => GetCommand(() => AddCustomerCommand, AddCustomer);

    public DelegateCommand RemoveCustomerCommand => GetCommand<DelegateCommand, CreateCustomerStatementCustomerViewModel>(() => RemoveCustomerCommand, RemoveCustomer);

    [RequiredRule]
    public DateTime? StatementDate { get => Model.StatementDate; set => SetProperty(() => StatementDate, () => Model.StatementDate, Model, value); }

    [RequiredRule]
    public DateTime? StatementPeriodFrom { get => Model.StatementPeriodFrom; set => SetProperty(() => StatementPeriodFrom, () => Model.StatementPeriodFrom, Model, value); }

    /// <summary>
    /// The value must be present, and ValidateStatementPeriodTo must also pass; otherwise
    /// StatementPeriodToErrorMessage is shown.
    /// </summary>
    [RequiredRule]
    [ActionRule(Action = nameof(ValidateStatementPeriodTo), ErrorMessageProperty = nameof(StatementPeriodToErrorMessage))]
    public DateTime? StatementPeriodTo { get => Model.StatementPeriodTo; set => SetProperty(() => StatementPeriodTo, () => Model.StatementPeriodTo, Model, value); }

    public string StatementPeriodToErrorMessage => "To date must be equal or greater than From date";

    public ObservableCollection<CreateCustomerStatementCustomerViewModel> Customers { get => _customers; set => _customers = value; }

    /// <summary>
    /// Writes straight to the model without raising a change notification.
    /// </summary>
    public bool ShowOnlyOpenTransactions { get => Model.OnlyOpen; set => Model.OnlyOpen = value; }

    /// <summary>
    /// Starts the dialog with one empty customer row, preselects a default customer when one is
    /// given, and then sets default dates. For example, when the dialog is opened on 31 May,
    /// StatementDate and StatementPeriodTo are 31 May at the current time and StatementPeriodFrom
    /// is 1 May, thirty days earlier.
    /// </summary>
    protected override async Task<bool> InitializeInternal()
    {
        await base.InitializeInternal();

        var customer = DependencyLocatorBase.Resolve<CreateCustomerStatementCustomerViewModel>();
        customer.ParentViewModel = this;

        // A missing parameter skips the lookup. A parameter that is present but null, or an id the
        // service cannot load, leaves the row without a customer.
        if (_viewParams.HasValue<long?>("DefaultCustomerId"))
        {
            var defaultCustomerId = _viewParams.Get<long?>("DefaultCustomerId");
            if (defaultCustomerId.HasValue)
            {
                var customerDto = await _customerService.LoadById(defaultCustomerId.Value);
                if (customerDto is not null)
                {
                    customer.SelectedCustomer = customerDto;
                }
            }
        }

        // The collection is created only after the awaited load, so the first row already carries
        // any preselected customer when the view binds to it.
        Customers = new ObservableCollection<CreateCustomerStatementCustomerViewModel>(new[] { customer });

        var date = DateTime.Now;

        StatementDate = date;
        StatementPeriodFrom = date.AddDays(-30);
        StatementPeriodTo = date;

        ShowOnlyOpenTransactions = false;

        return true;
    }

    /// <summary>
    /// A null Customers list, or rows that all lack a customer, keeps the save command disabled.
    /// </summary>
    protected override bool CanSave(BaseChildControl window)
    {
        if (base.CanSave(window) && Customers is not null)
        {
            return Customers.Any(x => x.SelectedCustomer is not null);
        }

        return false;
    }

    /// <summary>
    /// Suggests the name "&lt;customer name&gt;-Customer-Statement-&lt;timestamp&gt;.pdf", where hh
    /// in the timestamp is a 12-hour clock. The method returns the chosen path, or null when the
    /// dialog is cancelled.
    /// </summary>
    private async Task<string> SaveReport(CustomerStatementsDataSourceRow dataSource)
    {
        var sfd = new SaveFileDialog
        {
            FileName = $"{dataSource.CustomerName}-Customer-Statement-{DateTime.Now:yyyy-MM-dd-hh_mm_ss}.pdf",
            Filter = "PDF|*.pdf"
        };

        if (sfd.ShowDialog().GetValueOrDefault() == true)
        {
            await SaveReportStream(dataSource, sfd.FileName);
            return sfd.FileName;
        }

        return null;
    }

    /// <summary>
    /// Asks for a folder once and writes one PDF per data-source row into it. It returns the folder
    /// path, or null when the dialog is cancelled or gives a blank path.
    /// </summary>
    private async Task<string> BulkSaveReports(IList<CustomerStatementsDataSourceRow> dataSources)
    {
        string folderPath = null;
        using (var folderDialog = new System.Windows.Forms.FolderBrowserDialog())
        {
            if (folderDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                folderPath = folderDialog.SelectedPath;
            }
        }

        if (string.IsNullOrWhiteSpace(folderPath))
        {
            return null;
        }

        // Removes trailing backslashes so that joining with "\\" gives no double separator; for
        // example "C:\\Reports\\" becomes "C:\\Reports".
        folderPath = folderPath.TrimEnd('\\');

        foreach(var dataSource in dataSources)
        {
            // Each invalid file-name character is replaced with an underscore, so "A/B" becomes
            // "A_B". A null name gives an empty prefix.
            var customerName = string.Join("_", (dataSource.CustomerName ?? string.Empty).Split(Path.GetInvalidFileNameChars()));
            var fileName = $"{customerName}-Customer-Statement-{DateTime.Now:yyyy-MM-dd-hh_mm_ss}.pdf";
            var filePath = folderPath + "\\" + fileName;
            var count = 1;
            // While a file with that name exists, adds "(1)", "(2)" and so on, and rebuilds the
            // timestamp on each try.
            while (File.Exists(filePath))
            {
                fileName = $"{customerName}-Customer-Statement-{DateTime.Now:yyyy-MM-dd-hh_mm_ss}({count++}).pdf";
                filePath = folderPath + "\\" + fileName;
            }
            await SaveReportStream(dataSource, filePath);
        }

        return folderPath;
    }

    /// <summary>
    /// Renders a report for the single row into memory as PDF and then copies it into a file.
    /// File.Create overwrites any file already at that path.
    /// </summary>
    private async Task SaveReportStream(CustomerStatementsDataSourceRow dataSource, string filePath)
    {
        using var report = new CustomersStatementsReport
        {
            DataSource = new[]
            {
                    dataSource
                }
        };
        var reportStream = new MemoryStream();
        report.ExportToPdf(reportStream, null);

        using var fileStream = File.Create(filePath);
        // The export leaves the stream position at the end; without rewinding, CopyToAsync would
        // write an empty file.
        reportStream.Seek(0, SeekOrigin.Begin);
        await reportStream.CopyToAsync(fileStream);
    }

    private void SendEmail(BaseChildControl window)
    {
        // Rows with no customer, or with a customer whose Id is null, are skipped.
        Model.CustomerIds = Customers.Where(x => x.SelectedCustomer is not null && x.SelectedCustomer.Id.HasValue)
                                                .Select(x => x.SelectedCustomer.Id.Value)
                                                .ToList();
        // The caller gets the model as the result, with IsCancel false.
        NavigationManager.CloseWindow(window, new CloseParameter { IsCancel = false, Result = Model });
    }

    /// <summary>
    /// Returns false when either date is missing. Only the calendar dates are compared, so From at
    /// 18:00 on 10 May and To at 09:00 on the same day still pass.
    /// </summary>
    private bool ValidateStatementPeriodTo()
    {
        if (!StatementPeriodTo.HasValue || !StatementPeriodFrom.HasValue)
        {
            return false;
        }

        return StatementPeriodTo.Value.Date >= StatementPeriodFrom.Value.Date;
    }

    /// <summary>
    /// Each new row gets this dialog as its parent, the same as the first row made in
    /// InitializeInternal.
    /// </summary>
    private void AddCustomer()
    {
        var customer = DependencyLocatorBase.Resolve<CreateCustomerStatementCustomerViewModel>();
        customer.ParentViewModel = this;

        Customers.Add(customer);

        // Refreshes the command states so that CanSave is checked again against the changed rows.
        RaiseCanExecuteChanged();
    }

    private void RemoveCustomer(CreateCustomerStatementCustomerViewModel vm)
    {
        Customers.Remove(vm);

        // Removing the only row that has a customer selected disables saving once CanSave is
        // checked again.
        RaiseCanExecuteChanged();
    }
}
