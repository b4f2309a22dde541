using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Data;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Filter.Payments;
using OMS.Models.Shared.Payment;
using OMS.Remote.Services.ChartOfAccount;
using OMS.Remote.Services.Payment;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Helpers;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.View.Core.Controls.Dialog;
using System;
using OMS.Models.Shared.Dictionaries.ImportMessage;
using OMS.Models.Shared.ExcelModels;
using OMS.Navigation;
using OMS.Resources;
using OMS.Utils;
using MireDex.Client.ViewModels;

namespace OMS.ViewModels.Invoice.BulkPayments.Dialogs;
using Dictionary = OMS.Resources.Dictionary;

/// <summary>
/// Класс, описывающий бизнес-логику диалога загрузки платежей по счетам.
/// </summary>
public partial class InvoiceBulkPaymentUploadPaymentsDialogViewModel : ValidationViewModel
{
    private readonly PaymentService _paymentService;
    private readonly ChartOfAccountService _chartOfAccountService;
    
    private ObservableRangeCollection<InvoiceBulkPaymentUploadPaymentsDialogItemViewModel> _items;

    private string _saleOrderNumber;
    private string _invoiceNumber;
    private string _customerPoNumber;
    private readonly MessageDialog _messageDialog;
    private readonly DialogHelper _dialogHelper;
    private bool _showOnlyErrors;
    private bool _showOnlyDiscrepancy;
    private InvoiceBulkPaymentUploadModel _inputModel;
    private readonly NavigationExplorer _navigationExplorer;

    /// <summary>
    /// Инициализирует экземпляр класса <see cref="InvoiceBulkPaymentUploadPaymentsDialogViewModel" />.
    /// </summary>
    /// <param name="validationManager">Менеджер управления валидацией форм битых данных.</param>
    /// <param name="navigationManager">Класс, описывающий навигацию.</param>
    /// <param name="messenger">Объект для отправки и подписки на сообщения.</param>
    /// <param name="viewParams">Объект, содержащий входные и выходные параметры.</param>
    /// <param name="paymentService">The payment service.</param>
    /// <param name="chartOfAccountService">The chart of account service.</param>
    /// <param name="messageDialog">The message dialog.</param>
    /// <param name="dialogHelper">The dialog helper.</param>
    /// <param name="navigationExplorer">The navigation explorer.</param>
    public InvoiceBulkPaymentUploadPaymentsDialogViewModel(
        IValidationManager validationManager,
        NavigationManager navigationManager,
        Messenger messenger,
        ViewParams viewParams,
        PaymentService paymentService,
        ChartOfAccountService chartOfAccountService,
        MessageDialog messageDialog,
        DialogHelper dialogHelper,
        NavigationExplorer navigationExplorer)
        : base(validationManager, navigationManager, messenger, viewParams)
    {
        _paymentService = paymentService;
        _chartOfAccountService = chartOfAccountService;
        _messageDialog = messageDialog;
        _dialogHelper = dialogHelper;
        _navigationExplorer = navigationExplorer;
    }

    /// <summary>
    /// Gets the delete items command.
    /// </summary>
    public DelegateCommand DeleteItemsCommand =>
        GetCommand(() => DeleteItemsCommand, DeleteItems, CanDeleteItems);
    
    /// <summary>
    /// Gets the export command.
    /// </summary>
    public SimpleAsyncDelegateCommand ExportCommand =>
        GetAsyncCommand(() => ExportCommand, Export);

    /// <summary>
    /// Gets the save dialog command.
    /// </summary>
    public DelegateCommand SaveDialogCommand =>
        GetCommand<BaseDialogContent>(() => SaveDialogCommand, SaveDialog, CanSaveDialog);

    /// <summary>
    /// Gets the cancel dialog command.
    /// </summary>
    public DelegateCommand CancelDialogCommand =>
        GetCommand<BaseDialogContent>(() => CancelDialogCommand, CancelDialog);

    /// <summary>
    /// Очистить фильтр
    /// </summary>
    public DelegateCommand ClearFilterCommand =>
        GetCommand(() => ClearFilterCommand, ClearFilter);

    /// <summary>
    /// Gets or sets the items.
    /// </summary>
    public ICollectionView Items { get; set; }

    /// <summary>
    /// Gets or sets the customer.
    /// </summary>
    public CustomerShortDto Customer { get; set; }

    /// <summary>
    /// номер заказа
    /// </summary>
    public string SaleOrderNumber => _saleOrderNumber;

    /// <summary>
    /// Gets the number.
    /// </summary>
    public string InvoiceNumber => _invoiceNumber;

    /// <summary>
    /// Gets the customer po number.
    /// </summary>
    public string CustomerPoNumber => _customerPoNumber;

    /// <summary>
    /// Показать только ошибки
    /// </summary>
    public bool ShowOnlyErrors => _showOnlyErrors;

    /// <summary>
    /// показать только с расхождениями
    /// </summary>
    public bool ShowOnlyDiscrepancy => _showOnlyDiscrepancy;

    /// <summary>
    /// Initializes the items by the uploaded payments model.
    /// </summary>
    /// <param name="model">The uploaded payments model.</param>
    public async Task InitByModel(InvoiceBulkPaymentUploadModel model)
    {
        _inputModel = model;
        // With no customer or no rows, the method returns before _items and Items are created.
        // While they are null, Save and Delete stay disabled.
        if (model.Customer is null || model.Payments is null || model.Payments.Count == 0)
        {
            return;
        }

        Customer = model.Customer;
                      

        var customerPoNumbers = model.Payments.Where(x => !string.IsNullOrEmpty(x.CustomerPO)).Select(x => x.CustomerPO).ToList();
        var invoiceNumbers = model.Payments.Where(x => !string.IsNullOrEmpty(x.InvoiceNumber)).Select(x => x.InvoiceNumber).ToList();

        // Take is int.MaxValue so that every open invoice matching the uploaded invoice numbers or
        // POs for this customer comes back in one call.
        var items = await _paymentService.Search(new OrderForPaymentFilter
        {
            CustomerId = model.Customer.Id!.Value,
            CustomerPoNumbers = customerPoNumbers,
            InvoiceNumbers = invoiceNumbers,
            Skip = 0,
            Take = int.MaxValue
        });
        
        var chartOfAccountNames = model.Payments.Where(x => !string.IsNullOrEmpty(x.ChartOfAccount)).Select(x => x.ChartOfAccount).ToList();

        var chartOfAccounts = await _chartOfAccountService.LoadByNamesAsync(chartOfAccountNames);
        
        // The uploaded rows are replaced by the rows returned from the server. Those returned rows
        // carry the Error flags, and matching below is done against them.
        model.Payments = await _paymentService.BulkCreateByInfo(new AmazonPaymentExcelInfo
        {
            PaymentInfos = model.Payments,
            OrderForPaymentsDto = items
        });

        // When some rows failed, the import message dialog is shown with all returned rows.
        // Loading still continues, so the matched rows appear in this dialog as well.
        if (model.Payments.Any(x => x.Error))
        {
            
            ImportMessageModel importMessageModel = new()
            {
                Type = ExcelUploadObjectType.AmazonPayment,
                ErrorMessage = Dictionary.NotAllPaymentsCompare,
                BaseErrorMessage = Dictionary.BaseNotAllPaymentsCompare,
                ImportResult = model.Payments
            };

            // The message dialog receives its data through the shared "InputModel" key in
            // ViewParams.
            ViewParams!["InputModel"] = importMessageModel;
            _navigationExplorer.ShowImportMessageDialog();
        }

        var viewModels = new List<InvoiceBulkPaymentUploadPaymentsDialogItemViewModel>();

        var usedModels = new List<AmazonPaymentInfoModel>();
        // Each invoice found by the search takes the first uploaded row whose invoice number
        // matches it, or failing that the first row whose PO matches it. A row with an empty
        // invoice number or PO cannot match on that field. An
        // invoice gets no item when that first row has already been used by an earlier invoice or
        // is flagged as an error, even if a later row would match. The search does not move on to
        // the next candidate.
        foreach (var item in items)
        {
            var paymentModel = model.Payments.FirstOrDefault(x =>
                !string.IsNullOrEmpty(x.InvoiceNumber) && x.InvoiceNumber == item.Number) ??
                model.Payments.FirstOrDefault(x =>
                !string.IsNullOrEmpty(x.CustomerPO) && x.CustomerPO == item.CustomerPO);

            if (paymentModel != null && !usedModels.Contains(paymentModel) && !paymentModel.Error)
            {
                // Recording the row here means one uploaded payment never creates items for two
                // invoices that share its invoice number or PO.
                usedModels.Add(paymentModel);
                // A row with no payment amount counts as 0. Amounts are rounded with midpoints
                // going away from zero, so a half-way value moves to the larger magnitude.
                item.Payment = RoundHelper.RoundTotal(paymentModel.Payment ?? 0, MidpointRounding.AwayFromZero);
                if (!string.IsNullOrEmpty(paymentModel.ChartOfAccount))
                {
                    // Account names are matched case-insensitively by containment. The first
                    // loaded account whose name appears anywhere inside the row's text wins. If no
                    // account matches, the value is left null.
                    item.WriteOffChartOfAccount = chartOfAccounts.FirstOrDefault(x =>
                        paymentModel.ChartOfAccount.ToLowerInvariant().Contains(x.Name.ToLowerInvariant()));
                }

                // A write-off of zero is stored as null, so it is treated the same as "no
                // write-off".
                item.WriteOffAmount = paymentModel.WriteOff == 0 ? null : paymentModel.WriteOff;

                var vm = DependencyLocatorBase.Resolve<InvoiceBulkPaymentUploadPaymentsDialogItemViewModel>();
                vm.ParentViewModel = this;
                vm.Model = item;
                // Item initialization is started but not awaited. Items are added to the list, and
                // the list may be shown, before their own initialization has finished.
                _ = vm.Initialize();
                viewModels.Add(vm);
            }   
        }

        _items = new ObservableRangeCollection<InvoiceBulkPaymentUploadPaymentsDialogItemViewModel>(viewModels);

        Items = CollectionViewSource.GetDefaultView(_items);

        // Filtering runs on the view, not on _items. _items always holds every matched item,
        // whatever filter is set.
        Items.Filter = Filter;
        
        RaisePropertyChanged(() => Items);
    }

    /// <summary>
    /// Method that is executed against every item in a collection during the CollectionView filtering operation. 
    /// </summary>
    /// <param name="obj">The item.</param>
    /// <returns><c>true</c> if the item passes the filter; otherwise, <c>false</c>.</returns>
    private bool Filter(object obj)
    {
        if (!(obj is InvoiceBulkPaymentUploadPaymentsDialogItemViewModel item))
        {
            return false;
        }

        if (!string.IsNullOrEmpty(InvoiceNumber))
        {
            // Text filters are case-insensitive substring matches, not exact comparisons.
            if (!item.Model.Number.ToUpperInvariant().Contains(InvoiceNumber.ToUpperInvariant()))
            {
                return false;
            }
        }

        if (!string.IsNullOrEmpty(CustomerPoNumber))
        {
            // When a PO filter is set, items without a PO are always hidden.
            if (string.IsNullOrEmpty(item.Model.CustomerPO) || !item.Model.CustomerPO.ToUpperInvariant().Contains(CustomerPoNumber.ToUpperInvariant()))
            {
                return false;
            }
        }

        if (!string.IsNullOrEmpty(SaleOrderNumber))
        {
            // The sales order filter keeps an item when at least one linked document name contains
            // the text. Items with no linked documents are hidden.
            if (item.Model.LinkedDocuments == null || item.Model.LinkedDocuments.Count == 0 || item.Model.LinkedDocuments.All(x => !x.Name.ToUpperInvariant().Contains(SaleOrderNumber.ToUpperInvariant())))
            {
                return false;
            }
        }

        if (ShowOnlyErrors && !item.HasErrors)
        {
            return false;
        }

        if (ShowOnlyDiscrepancy)
        {
            // "Discrepancy" means the payment entered differs from the open balance. Exactly equal
            // amounts are hidden.
            if (item.OpenBalance == item.Payment)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Выполняет удаление выбранных элементов.
    /// </summary>
    private void DeleteItems()
    {
        // Items is the filtered view, so only selected rows that are currently visible are
        // deleted. Selected rows hidden by the filter stay.
        List<InvoiceBulkPaymentUploadPaymentsDialogItemViewModel> objects = Items.Cast<InvoiceBulkPaymentUploadPaymentsDialogItemViewModel>().Where(x => x.Selected).ToList();
        _items.RemoveRange(objects);
        // The view is refreshed so that removed rows disappear and the filter is applied again.
        Items.Refresh();
    }

    /// <summary>
    /// Определяет возможность выполнения удаления выбранных элементов.
    /// </summary>
    /// <returns>
    /// Возвращает значение, определяющее возможность выполнения удаления выбранных элементов.
    /// </returns>
    private bool CanDeleteItems()
    {
        if (Items == null)
        {
            return false;
        }

        return Items.Cast<InvoiceBulkPaymentUploadPaymentsDialogItemViewModel>().Any(x => x.Selected);
    }

    /// <summary>
    /// Saves the dialog.
    /// </summary>
    /// <param name="dialog">The dialog.</param>
    private void SaveDialog(BaseDialogContent dialog)
    {

        // The result takes every item in _items, not just the filtered view. Rows hidden by a
        // filter are still returned.
        var result = _items.Select(x => x.Model).ToList();
        
        dialog?.DialogContainer?.SetResult(result);
    }

    /// <summary>
    /// Determines whether this instance [can save dialog] the specified dialog.
    /// </summary>
    /// <param name="dialog">The dialog.</param>
    /// <returns>
    ///   <c>true</c> if this instance [can save dialog] the specified dialog; otherwise, <c>false</c>.
    /// </returns>
    private bool CanSaveDialog(BaseDialogContent dialog)
    {
        if (_items == null)
        {
            return false;
        }

        // Save is enabled only when every item, visible or not, validates with no result.
        // Validation runs on each item every time command availability is checked.
        return _items.All(x => x.Validate() == ValidationResult.Successful);
    }

    /// <summary>
    /// Отменяет диалог.
    /// </summary>
    /// <param name="dialog">The dialog.</param>
    private void CancelDialog(BaseDialogContent dialog)
    {
        // A null result tells the caller the dialog was cancelled and nothing should be applied.
        dialog?.DialogContainer.SetResult(null);
    }
    
    private void ClearFilter()
    {
        _saleOrderNumber = null;
        _invoiceNumber = null;
        _customerPoNumber = null;
        _showOnlyErrors = false;
        _showOnlyDiscrepancy = false;
        // Fields are reset directly, so properties are raised to update the bound filter controls.
        // After that, the view is re-filtered.
        RaisePropertiesChanged();
        Items?.Refresh();
    }
}
