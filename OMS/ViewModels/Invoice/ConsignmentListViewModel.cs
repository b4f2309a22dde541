/*
 * Drives a filterable list of consignment rows from which the user creates invoices, copies needed
 * quantities into selling quantities, exports to Excel and opens order or customer quick views.
 * Search copies six criteria into the shared Filter and runs the base search, and each result
 * becomes a row view model taken from DependencyLocator with this list as its parent. The
 * select-all flag is pushed into the rows and applied again after every load. Invoice creation and
 * quantity loading act on the selected rows, or on all loaded rows when none is selected. The
 * owning invoices view model is held weakly and used for counters and quick-view panels.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using OMS.Models.Shared.Invoice;
using OMS.Shared.Common.Enums;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using MoreLinq;
using OMS.Domain.Models.Invoice;
using OMS.Locators;
using OMS.Models.Shared.Filter;
using OMS.Navigation;
using OMS.Remote.Services;
using OMS.Shared.Common;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Invoice.List;
using OMS.Resources;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;

namespace OMS.ViewModels.Invoice;
using Dictionary = OMS.Resources.Dictionary;

public class ConsignmentListViewModel : EditableListViewModel<ConsignmentModel, ConsignmentFilter, ConsignmentListItemViewModel>
{
    private readonly ConsignmentService _consignmentService;
    private readonly DialogHelper _dialogHelper;
    private readonly NavigationExplorer _navigationExplorer;
    private readonly MessageDialog _messageDialog;

    private bool _selectAll;
    /// <summary>
    /// Held weakly so this list does not keep the invoices view model alive; ParentModel yields
    /// null when unset or collected, which is why every use goes through a null check.
    /// </summary>
    WeakReferenceEx<InvoicesViewModel> _parentViewModel;

    public ConsignmentListViewModel(ViewParams viewParams, ConsignmentService service, NavigationManager navigationManager, IValidationManager validationManager
        , Messenger messenger
        , DialogHelper dialogHelper
        , NavigationExplorer navigationExplorer
        , MessageDialog messageDialog
        ) : base(validationManager, viewParams, service, navigationManager, messenger)
    {
        _consignmentService = service;
        _dialogHelper = dialogHelper;
        _navigationExplorer = navigationExplorer;
        _messageDialog = messageDialog;
    }

    public InvoicesViewModel ParentModel
    {
        set => _parentViewModel = new WeakReferenceEx<InvoicesViewModel>(value);
        get => _parentViewModel?.Target;
    }

    public DelegateCommand LoadTotalQtyCommand => GetCommand(() => LoadTotalQtyCommand, LoadTotalQty);
    /// <summary>
    /// The command is enabled through CanCreateInvoice, and CreateInvoice checks the same condition
    /// again before acting.
    /// </summary>
    public DelegateCommand CreateInvoiceCommand => GetCommand(() => CreateInvoiceCommand, CreateInvoice, CanCreateInvoice);
    public SimpleAsyncDelegateCommand ExportToExcelCommand => GetAsyncCommand(() => ExportToExcelCommand, ExportToExcel);
    /// <summary>
    /// The command parameter is the sale order id; ShowCustomerQuickViewCommand likewise takes a
    /// customer id.
    /// </summary>
    public DelegateCommand OpenOrderCommand => GetCommand<long?>(() => OpenOrderCommand, OpenOrder);
    public DelegateCommand ShowCustomerQuickViewCommand => GetCommand<long?>(() => ShowCustomerQuickViewCommand, ShowCustomerQuickView);
    public bool SelectAll
    {
        get => _selectAll;
        set
        {
            _selectAll = value;
            // Items may still be null before the first load, in which case only the flag is
            // stored.
            Items?.ForEach(x => x.SelectInternal(value));
            RaisePropertyChanged(() => SelectAll);
        }
    }

    protected override async Task LoadInternal(bool concat = false)
    {
        await base.LoadInternal(concat);

        // The flag is applied again to every row after the load, so rows the load added also
        // follow select-all.
        if (SelectAll)
        {
            Items.ForEach(x => x.SelectInternal(true));
        }
    }

    public void ChildSelectionChanged()
    {
        // Writes the field rather than the property, so the rows are not selected again; the flag
        // is true only when every row is selected, and an empty Items also gives true because All
        // holds for no elements.
        _selectAll = Items.All(x => x.Selected);
        RaisePropertyChanged(() => SelectAll);
    }

    public override string NoItemsMessage => Resources.Dictionary.l_consignmentsNotFound;

    public async Task Search(ConsignmentFilter filter)
    {
        // Only these six criteria are copied, and other Filter values stay as they were; bindings
        // are refreshed before the search runs.
        Filter.CustomerId = filter.CustomerId;
        Filter.CustomerPhone = filter.CustomerPhone;
        Filter.ItemId = filter.ItemId;
        Filter.SaleOrderNumber = filter.SaleOrderNumber;
        Filter.SalesOrderDateFrom = filter.SalesOrderDateFrom;
        Filter.SalesOrderDateTo = filter.SalesOrderDateTo;
        ApplySearchParams();
        RaisePropertiesChanged();

        await Search();
    }

    protected override IEnumerable<ConsignmentListItemViewModel> MapSearchResultToItems(IEnumerable<ConsignmentModel> items)
    {
        // ToList builds the rows once; without it the deferred Select would rerun the locator and
        // the assignments on every enumeration.
        return items.Select(item =>
        {
            var model = DependencyLocator.ConsignmentItem;
            model.Model = item;
            model.ParentViewModel = this;
            return model;
        })
            .ToList();
    }

    protected override void RefreshCounters()
    {
        // Counter refresh is left to the invoices view model and skipped when it is gone.
        ParentModel?.RefreshCounters();
    }

    private async void CreateInvoice()
    {
        // Nothing happens while a selected row has errors.
        if (CanCreateInvoice())
        {
            var selected = Items.Where(x => x.Selected).ToList();
            // With no selection, every loaded row is invoiced.
            if (!selected.Any())
                selected = Items.ToList();

            // Only lists with at least one intercompany row ask for a creation type.
            if (selected.Any(x => x.HasIntercompanyTransaction))
            {
                // Single mode: selections linked to a customer PO whose preferred vendors differ
                // ask for confirmation first. Zero or one distinct vendor creates the invoices
                // directly, and rows without a preferred vendor are left out of the count.
                async Task CreateInvoiceInternal()
                {
                    // With no row linked to a customer PO, the vendor check is skipped.
                    if (!selected.Any(x => x.Model.LinkedToCustomerPO))
                    {
                        await CreateInvoices(selected, GenerateInvoiceCreationType.PerSoNumber);
                        return;
                    }

                    // Example: preferred vendors A, A and none give one distinct vendor, so
                    // invoicing goes ahead; vendors A and B give two, so the question is shown.
                    var customers = selected.Where(x => x.SelectedCustomerPO?.PreferredVendor != null).Select(x => x.SelectedCustomerPO.PreferredVendor).Distinct().ToList();
                    if (customers.Count <= 1)
                    {
                        await CreateInvoices(selected, GenerateInvoiceCreationType.PerSoNumber);
                        return;
                    }

                    // A dismissed dialog counts the same as No.
                    if (_messageDialog.Show(Dictionary.msgGenerateInvoicesByDifferentVendorsOnLinkedPO, MessageType.Question, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                    {
                        await CreateInvoices(selected, GenerateInvoiceCreationType.PerSoNumber);
                    }
                }

                // The creation-type dialog hands its choice back under "InputParameter".
                ViewParams.Remove("InputParameter");
                // Clearing the key first keeps a result left by an earlier run from being read,
                // because the result is read as soon as this call returns.
                _navigationExplorer.ShowGenerateInvoiceDialog();
                // A PerSoNumber choice goes through the vendor check above, while PerCustomer
                // invoices the rows by customer without it.
                var result = ViewParams.Get<GenerateInvoiceDialogResultModel>("InputParameter");
                // If the dialog closes without GenerateInvoice set, nothing is created.
                if (result is { GenerateInvoice: true } && result.GenerateInvoiceCreationType == Models.Shared.Invoice.GenerateInvoiceCreationType.PerSoNumber)
                    await CreateInvoiceInternal();
                else if (result is { GenerateInvoice: true } && result.GenerateInvoiceCreationType == Models.Shared.Invoice.GenerateInvoiceCreationType.PerCustomer)
                    await CreateInvoices(selected, GenerateInvoiceCreationType.PerCustomer);
                else return;
            }
            else
            {
                // Without intercompany rows there is no dialog and the rows are invoiced per sale
                // order number.
                await CreateInvoices(selected, GenerateInvoiceCreationType.PerSoNumber);
            }
        }
    }

    /// <summary>
    /// Creates the invoices of the rows on the server and reloads the list once they are made.
    /// </summary>
    private async Task CreateInvoices(IList<ConsignmentListItemViewModel> rows, GenerateInvoiceCreationType creationType)
    {
        // The busy state is cleared in finally, so a failed call does not leave the view waiting.
        Wait(true);
        try
        {
            // The list is reloaded only when the service reports success; a false result leaves
            // the rows as they are.
            if (await _consignmentService.CreateInvoice(rows.Select(x => x.Model).ToList(), creationType))
            {
                await RefreshData();
            }
        }
        finally
        {
            Wait(false);
        }
    }

    /// <summary>
    /// Only selected rows with errors block creation, so with nothing selected this is always true.
    /// </summary>
    private bool CanCreateInvoice() =>
        !Items.Any(x => x.Selected && x.HasErrors);

    /// <summary>
    /// Exports the consignments of the current filter to an Excel file the user names.
    /// </summary>
    private async Task ExportToExcel()
    {
        // The suggested file name carries the current date formatted as yyyyMMdd.
        var saveFileDialog = new Microsoft.Win32.SaveFileDialog
        {
            FileName = $"Consignments_{DateTime.Now:yyyyMMdd}.xlsx",
            Filter = "Excel files (*.xlsx)|*.xlsx|All files (*.*)|*.*",
        };
        // ShowDialog returns a nullable bool, so a cancelled or closed dialog ends the export.
        if (saveFileDialog.ShowDialog() != true) return;

        // The report is built by the service from the current Filter, not from the loaded or
        // selected rows; a null stream ends the export before any file is created.
        await using var excelStream = await _consignmentService.BuildInvoiceConsignmentsExcelReport(Filter);
        if (excelStream == null) return;

        // FileMode.Create replaces a file of the same name, and both streams are disposed when the
        // method ends.
        await using var fileStream = new FileStream(saveFileDialog.FileName, FileMode.Create);
        await excelStream.CopyToAsync(fileStream);
    }

    private void LoadTotalQty()
    {
        // Same selection rule as invoice creation: the selected rows, or all rows when none is
        // selected.
        var selected = Items.Where(x => x.Selected).ToList();
        if (!selected.Any())
            selected = Items.ToList();

        foreach (var item in selected)
        {
            // Each chosen row's selling quantity is overwritten with its needed quantity.
            item.SellingQty = item.NeedQty;
        }
    }

    private void OpenOrder(long? saleOrderId)
    {
        // A null id does nothing.
        if (!saleOrderId.HasValue)
        {
            return;
        }

        ParentModel?.SaleOrderQuickViewDetailedPanel.Show(saleOrderId);

        if (ParentModel != null)
        {
            // After the order panel is shown, the customer, invoice and item receipt panels are
            // hidden, so only one quick view stays open.
            ParentModel.CustomerQuickViewDetailedPanel.IsVisiblePanel = false;
            ParentModel.Invoices.InvoiceQuickViewDetailedPanel.IsVisiblePanel = false;
            ParentModel.Invoices.ItemReceiptQuickViewDetailedPanel.IsVisiblePanel = false;
        }
    }

    private void ShowCustomerQuickView(long? customerId)
    {
        if (!customerId.HasValue)
        {
            return;
        }

        ParentModel?.CustomerQuickViewDetailedPanel.Show(customerId.Value);

        if (ParentModel != null)
        {
            // Mirrors OpenOrder: the customer panel is shown and the other three are hidden.
            ParentModel.SaleOrderQuickViewDetailedPanel.IsVisiblePanel = false;
            ParentModel.Invoices.InvoiceQuickViewDetailedPanel.IsVisiblePanel = false;
            ParentModel.Invoices.ItemReceiptQuickViewDetailedPanel.IsVisiblePanel = false;
        }
    }
}
