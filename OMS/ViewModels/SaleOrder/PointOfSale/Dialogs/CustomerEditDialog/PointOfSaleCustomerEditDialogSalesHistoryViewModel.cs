/*
 * Shows a customer's past sale orders inside the point-of-sale customer edit dialog. The list rows
 * are the service's own list models, passed through without wrapping. Each search fills the order
 * filter from the status, bucket, customer, order number and order date range, and then calls the
 * base filter logic. The column picker is built from a fixed set of five columns. A selected order
 * can be opened as a transaction or printed after its full model is loaded. The print-report,
 * export-PDF and receipt commands each show a fixed dialog with a matching title.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.ViewModels;
using Microsoft.Win32;
using OMS.Helpers.Report;
using OMS.Models.Shared.Filter;
using OMS.Remote.Services.Interfaces;
using OMS.Remote.Services.Orders.SaleOrder;
using OMS.Resources;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Controls.Dialog;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.SaleOrder.PointOfSale.Dialogs.CustomerEditDialog;

namespace OMS.ViewModels.SaleOrder.PointOfSale.Dialogs.CustomerEditDialog;

public class PointOfSaleCustomerEditDialogSalesHistoryViewModel : ListViewModel<Domain.Models.SaleOrders.SaleOrderListItemModel, SaleOrderFilter, Domain.Models.SaleOrders.SaleOrderListItemModel>
{
    private readonly SaleOrderService _saleOrderService;
    private readonly SaleOrderPrintService _saleOrderPrintService;
    private readonly DialogHelper _dialogHelper;
    private readonly ITransactionNavigationHelper _transactionNavigationHelper;
    private long? _customerId;
    private string _number;
    private Shared.Common.DateRange.DateRange _orderDateRange;

    public PointOfSaleCustomerEditDialogSalesHistoryViewModel(MireDex.Client.Utils.ViewParams viewParams, SaleOrderService service, NavigationManager navigationManager, Messenger messenger, ColumnSelectorViewModel columnSelector, SaleOrderPrintService saleOrderPrintService, DialogHelper dialogHelper, ITransactionNavigationHelper transactionNavigationHelper) : base(viewParams, service, navigationManager, messenger)
    {
        ColumnSelector = columnSelector;
        _saleOrderService = service;
        _saleOrderPrintService = saleOrderPrintService;
        _dialogHelper = dialogHelper;
        _transactionNavigationHelper = transactionNavigationHelper;
    }

    public SimpleAsyncDelegateCommand OpenPrintReportDialogCommand => GetAsyncCommand(() => OpenPrintReportDialogCommand, OpenPrintReportDialog);
    public SimpleAsyncDelegateCommand ExportToExcelCommand => GetAsyncCommand(() => ExportToExcelCommand, ExportToExcel);
    public SimpleAsyncDelegateCommand OpenExportPdfDialogCommand => GetAsyncCommand(() => OpenExportPdfDialogCommand, OpenExportPdfDialog);
    public AsyncDelegateCommand<BaseChildControl> PrintSaleOrderReportCommand => GetAsyncCommand(() => PrintSaleOrderReportCommand, PrintSaleOrderReport);
    public AsyncDelegateCommand<BaseChildControl> PrintReceiptCommand => GetAsyncCommand(() => PrintReceiptCommand, PrintReceipt);
    /// <summary>
    /// Replaces the default empty-list text with the orders-not-found message.
    /// </summary>
    public override string NoItemsMessage => Resources.Dictionary.l_ordersNotFound;
    /// <summary>
    /// The status and bucket lists are copied into the filter by reference on each search, so null
    /// means no value is set for that criterion.
    /// </summary>
    public IList<SaleOrderStatus> Status { get; set; }

    public IList<SaleOrderBucket> Bucket { get; set; }

    public long? CustomerId { get => _customerId; set => SetProperty(() => CustomerId, ref _customerId, value); }

    public string Number => _number;

    public Shared.Common.DateRange.DateRange OrderDateRange => _orderDateRange;

    /// <summary>
    /// Rows need no wrapping, so the search results are returned unchanged.
    /// </summary>
    protected override IEnumerable<Domain.Models.SaleOrders.SaleOrderListItemModel> MapSearchResultToItems(IEnumerable<Domain.Models.SaleOrders.SaleOrderListItemModel> items)
    {
        return items;
    }

    protected override async Task<bool> InitColumnPicker()
    {
        var cp = new List<ColumnSelectorItemViewModel>();


        // Each column entry is resolved from the container and mapped with its header text and a
        // true flag. The five entries are then handed to the column selector under the
        // "SaleOrders" key.
        var newItem = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        newItem.Map("Customer", true);
        cp.Add(newItem);

        newItem = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        newItem.Map("Order #", true);
        cp.Add(newItem);

        newItem = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        newItem.Map("Order Date", true);
        cp.Add(newItem);

        newItem = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        newItem.Map("Sale Order Amount", true);
        cp.Add(newItem);

        newItem = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        newItem.Map("Open Balance", true);
        cp.Add(newItem);

        return await ColumnSelector.Init(cp, "SaleOrders", true);
    }
    protected override void ApplySearchParams()
    {
        Filter.Statuses = Status;
        Filter.Buckets = Bucket;
        Filter.CustomerId = CustomerId;
        Filter.OrderNumber = Number;
        // Date bounds are applied only for a range that is present and not empty. Otherwise both
        // are set to null, so the search has no date limit.
        if (OrderDateRange is not null && !OrderDateRange.IsEmpty)
        {
            Filter.OrderDateFrom = OrderDateRange.StartDate;
            Filter.OrderDateTo = OrderDateRange.EndDate;
        }
        else
        {
            Filter.OrderDateTo = Filter.OrderDateFrom = null;
        }


        // ViewAll is set to true on every search.
        Filter.ViewAll = true;

        // The base logic runs last, after the fields of this screen are set.
        base.ApplySearchParams();
    }

    protected override async Task ClearFilter()
    {
        _number = null;
        RaisePropertyChanged(nameof(Number));

        // The range is reset to a new empty range instead of null, and ApplySearchParams treats
        // both of these the same way.
        _orderDateRange = new Shared.Common.DateRange.DateRange();
        RaisePropertyChanged(nameof(OrderDateRange));

        await Search(true);
    }

    protected override void EditModel()
    {
        // If nothing is selected, a null id is passed on to the navigation helper.
        _transactionNavigationHelper.OpenTransaction(BusinessObjectType.Order, SelectedModel?.Id);
    }

    private async Task OpenPrintReportDialog()
    {
        // Shows the same dialog type as the export-PDF and receipt commands, with only the title
        // differing.
        var dialog = new DialogControl<object>(typeof(UserControls.Orders.SaleOrder.PointOfSale.Dialogs.PosWillBeImplementedSoonDialog));
        await dialog.ShowDialog<object>(null, Resources.Dictionary.t_PrintReport);
    }

    private async Task ExportToExcel()
    {
        // The dialog is set up for .xlsx files with no default file name.
        var sfd = new SaveFileDialog
        {
            FileName = null,
            DefaultExt = ".xlsx",
            Filter = "Excel files (.xlsx)|*.xlsx"
        };
    }
    private async Task OpenExportPdfDialog()
    {
        var dialog = new DialogControl<object>(typeof(UserControls.Orders.SaleOrder.PointOfSale.Dialogs.PosWillBeImplementedSoonDialog));
        await dialog.ShowDialog<object>(null, Resources.Dictionary.t_ExportPdf);
    }

    private async Task<bool> PrintReceipt(BaseChildControl window)
    {
        // Always returns false after the dialog closes.
        var dialog = new DialogControl<object>(typeof(UserControls.Orders.SaleOrder.PointOfSale.Dialogs.PosWillBeImplementedSoonDialog));
        await dialog.ShowDialog<object>(null, Resources.Dictionary.t_PrintReceipt);

        return false;
    }

    private async Task<bool> PrintSaleOrderReport(BaseChildControl window)
    {
        // The id is read before the busy state starts, so the selection used is the one at the
        // moment of the call.
        long? orderId = SelectedModel?.Id;
        try
        {
            // The busy indicator is switched on inside the try block, so the finally block clears
            // it on every exit: a missing selection, a failed load or a failed print.
            Wait();
            if (orderId == null)
            {
                return false;
            }

            // The list row holds only summary data, so the full order, including its items, is
            // fetched by id before printing.
            Domain.Models.SaleOrders.SaleOrderModel se = await _saleOrderService.Get((long)orderId);
            await _saleOrderPrintService.PrintReport(window, se, se.OrderItems, false);

            // Returns true only after the report was sent to print, and returns false when no
            // order is selected.
            return true;
        }
        finally
        {
            Wait(false);
        }
    }
}
