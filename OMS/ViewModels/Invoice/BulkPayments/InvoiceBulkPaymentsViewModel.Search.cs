/*
 * Runs the searching, selecting and saving side of the bulk invoice payment screen. Navigation
 * parameters are read into fields first, and bound filter properties are copied into Filter before
 * each query. Query results then become item view models, some of them preselected, and the totals
 * are refreshed. LoadFirstly fetches preselected documents in one unpaged query on the first page
 * and records them as skipped items for the following paged query. Both save paths share the
 * "Save" command guard around SaveInternal, and CanSavePayment gathers the rules that decide
 * whether saving is allowed.
 */
using System.Linq.Expressions;
using MireDex.Client.ViewModels;
using Microsoft.VisualStudio.Threading;
using NLog;
using OMS.Client.Data;
using OMS.Core;
using OMS.Domain.Enums;
using OMS.Domain.Models.Email;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.Payment;
using OMS.Domain.Models.Payment.EventArgs;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.ChartOfAccount;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Filter.Payments;
using OMS.Models.Shared.Payment;
using OMS.Models.Shared.SaleOrder;
using OMS.Models.Shared.Warehouse;
using OMS.Remote.Services;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Payment;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ChartOfAccounts;
using OMS.Shared.Common.Extensions;
using OMS.Utils;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Invoice;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Payments;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.Core.Payments.Interfaces.PaymentParts;
using OMS.ViewModels.Core.Validation;
using OMS.Shared.Common.Models;
using OMS.Domain.Base.Interfaces;

namespace OMS.ViewModels.Invoice.BulkPayments;

public partial class InvoiceBulkPaymentsViewModel : SelectableListViewModel<OrderForPaymentDto, OrderForPaymentFilter, InvoiceBulkPaymentsItemViewModel>, ICustomerPaymentBasedViewModel, IPaymentBasedViewModel, IBulkPaymentBasedViewModel, IInvoiceListViewModel, ISelectableParentViewModel, ISyncEntityViewModel, IIdModel, IEditableWriteOffViewModel, IHandleEscOrder
{

    private async Task<bool> SearchAccountByName(SearchFilterModel filter)
    {
       	// Only the first page runs a query. For later pages it returns false and leaves Accounts
       	// untouched, and on the first page the list is replaced rather than appended.
       	if(filter.Skip != 0)
			return false;

        var list = await _chartOfAccountService.SearchByNameAndDefaultType(filter.Search, (DefaultAccountTypes)((ushort)DefaultAccountTypes.Bank), false);
        Accounts = new ObservableRangeCollection<ChartOfAccountShortInfoDto>(list);
        return true;
    }
    /// <summary>
    /// Each DTO gets a newly resolved item view model linked to this parent. Initialize is started
    /// without being awaited, so its work can finish after this list has been returned.
    /// </summary>
    protected override IEnumerable<InvoiceBulkPaymentsItemViewModel> MapSearchResultToItems(IEnumerable<OrderForPaymentDto> items)
    {
        var result = items.Select(item =>
        {
            var vm = DependencyContainer.Resolve<InvoiceBulkPaymentsItemViewModel>();
            vm.Model = item;
            vm.NotNeedPayment = false;
            vm.ParentViewModel = this;
            vm.Initialize().Forget();
            // A zero write-off is stored as null, so a write-off of 0 is handled the same as
            // having no write-off.
            if (vm.WriteOffAmount == 0)
                vm.SetWriteOffAmount(null);

            return vm;
        }).ToList();


        // Ids passed in on navigation are selected as they appear in pages, and each one is
        // removed once matched. Ids not found in this page stay for later pages. Otherwise every
        // item is selected when select-all was requested or when an existing payment is opened
        // without simulated edit.
        if (_firstlySelectedItemIds?.Count > 0)
        {
            var docsToSelect = result.Where(x => _firstlySelectedItemIds.Contains(x.Id!.Value)).ToList();
            foreach (var vm in docsToSelect)
                vm.SetSelection(true);

            foreach (var removedDocumentId in docsToSelect.Select(x => x.Id!.Value))
                _firstlySelectedItemIds.Remove(removedDocumentId);
        }
        else if (_selectAllOnInit == true || (PaymentId != null && !SimulatePaymentEdit))
        {
            result.ForEach(x => x.SetSelection(true));
            // Only this branch calls ChildSelectionChanged; the id-based branch selects items one
            // by one without it.
            ChildSelectionChanged();
        }

        UpdateTotal(result.Cast<IInvoiceListItemViewModel>().ToList());

        // Transaction documents are reloaded without being awaited, and only for items that have
        // an id.
        ReloadTransactionDocuments(result.Where(x => x.Id is not null).Select(x => x.Id!.Value).ToList()).Forget();

        // Sorting on the bool puts unselected items before selected ones and keeps input order
        // within each group, so A(selected), B, C(selected) becomes B, A, C.
        return result.OrderBy(x => x.Selected);
    }
    protected override Task RefreshViewParamsInternal()
    {
        // Re-runs the base parameter reading, which reads the navigation parameters again.
        base.InitViewParams();
        return Task.CompletedTask;
    }
    protected override async Task ClearFilter()
    {
        // Backing fields are written directly, so no per-property change fires; a single
        // RaisePropertiesChanged below notifies the view once. Clearing PaymentId also detaches
        // the screen from any payment.
        _selectedCustomer = null;
        _invoiceDateRange = null;
        _salesOrderDateRange = null;
        _salesOrderNumber = null;

        _shippedOnly = false;
        _excludeDraftSaleOrders = _excludeDraftSaleOrdersDefaultValue;

        _onlyWithSuggested = false;

        _number = null;
        _customerPoNumber = null;

        PaymentId = null;
        PaymentPanel.OwnerId = null;
        _agingFrom = null;
        _agingTo = null;

        RaisePropertiesChanged();

        // Data is refreshed before Reset, and totals are recomputed only after both have finished.
        await RefreshData();
        await Reset();

        UpdateTotal();
    }
    protected override void ApplySearchParams()
    {
        Filter.SaleOrderNumber = SalesOrderNumber;
        Filter.Number = Number;
        Filter.CustomerPoNumber = CustomerPoNumber;
        Filter.ShippedOnly = ShippedOnly;
        Filter.ExcludeDraftSaleOrders = ExcludeDraftSaleOrders;
        Filter.OnlyWithSuggested = OnlyWithSuggested;
        Filter.AgingFrom = AgingFrom;
        Filter.AgingTo = AgingTo;

        // A null or empty range clears both bounds, so a stale range from an earlier search is not
        // sent again.
        if (InvoiceDateRange is not null && !InvoiceDateRange.IsEmpty)
        {
            Filter.InvoiceDateFrom = InvoiceDateRange.StartDate;
            Filter.InvoiceDateTo = InvoiceDateRange.EndDate;
        }
        else
            Filter.InvoiceDateFrom = Filter.InvoiceDateTo = null;

        if (SalesOrderDateRange is not null && !SalesOrderDateRange.IsEmpty)
        {
            Filter.SalesOrderDateFrom = SalesOrderDateRange.StartDate;
            Filter.SalesOrderDateTo = SalesOrderDateRange.EndDate;
        }
        else
            Filter.SalesOrderDateFrom = Filter.SalesOrderDateTo = null;

        Filter.IsEdit = IsEdit;
        Filter.CustomerId = SelectedCustomer?.Id;

        // In edit or simulated edit ReceivePaymentId is not assigned here, so it keeps whatever
        // value Filter already holds.
        if (!IsEdit && !SimulatePaymentEdit)
            Filter.ReceivePaymentId = PaymentId;

        // Currently selected items that have ids are sent as SkippedItems. While moving to edit
        // the list is cleared instead.
        if (!_movingToEdit)
            Filter.SkippedItems = Items.Where(x => x.Selected && x.Id.HasValue).Select(x => new IdTypeModel { Id = x.Id!.Value, BusinessObjectType = x.Type }).ToList();
        else
            Filter.SkippedItems = null;

        // Each page requests 50 rows.
        Filter.Take = 50;
    }
    private async Task UpdateAvailableCredits()
    {
        // The selected customer is used first, then the saved one. With neither, or when the
        // service returns null, AvailableCredits keeps its previous value.
        var customerId = _selectedCustomer?.Id ?? _savedCustomer?.Id;
        if (customerId != null)
        {
            var freePayments = await _paymentService.LoadFreePayments(customerId.Value, PaymentId);
            if (freePayments != null)
            {
                // The value is the sum of open balances, for example 100 and 25.5 give 125.5.
                AvailableCredits = freePayments.Sum(x => x.OpenBalance);
                RaisePropertyChanged(() => AvailableCredits);
            }
        }
    }
    protected override void InitViewParamsInternal()
    {
        // "InputParameter" is checked under several types. A list of longs means preselected
        // documents, while a long or long? is taken as the payment id.
        if (ViewParams.HasValue<List<long>>("InputParameter"))
        {
            _firstlySelectedItemIds = ViewParams.Get<List<long>>("InputParameter");
            // LoadAllFirstlyOnInit is read only when a list of document ids was passed.
            if (ViewParams.HasValue<bool>("LoadAllFirstlyOnInit"))
                _loadAllFirstlyOnInit = ViewParams.Get<bool>("LoadAllFirstlyOnInit");
        }

        if (ViewParams.HasValue<CustomerShortDto>("Id"))
            _savedCustomer = _selectedCustomer = ViewParams.Get<CustomerShortDto>("Id");

        if (ViewParams.HasValue<long>("InputParameter"))
        {
            PaymentId = ViewParams.Get<long>("InputParameter");
        }

        // This check runs after the long check, so when both match, the nullable value is the one
        // left in PaymentId.
        if (ViewParams.HasValue<long?>("InputParameter"))
        {
            PaymentId = ViewParams.Get<long?>("InputParameter");
        }


        // The select-all flag, source sale order and warehouse are read only when "Id" is present
        // as a long?.
        if (ViewParams.HasValue<long?>("Id"))
        {
            _initCustomerId = ViewParams.Get<long?>("Id");

            if (ViewParams.HasValue<bool>("SelectAllOnInit"))
                _selectAllOnInit = ViewParams.Get<bool>("SelectAllOnInit");

            if (ViewParams.HasValue<NameDto>(PaymentSourceSaleOrderKey))
                _initSourceSaleOrder = ViewParams.Get<NameDto>(PaymentSourceSaleOrderKey);
            if (ViewParams.HasValue<WarehouseDto>(PaymentWarehouseKey))
                _initWarehouse = ViewParams.Get<WarehouseDto>(PaymentWarehouseKey);
        }



    }

    /// <summary>
    /// Returns an empty list while moving to edit or for any page after the first.
    /// </summary>
    private async Task<IList<OrderForPaymentDto>> LoadFirstly()
    {
        IList<OrderForPaymentDto> items = new List<OrderForPaymentDto>();

        if (_movingToEdit)
            return items;

        if (Filter.Skip == 0)
        {
            if (_loadAllFirstlyOnInit || _firstlySelectedItemIds?.Any() == true)
            {
                // The query runs on a clone, so the id restriction and unlimited Take do not leak
                // into the paged Filter. Ids is copied as is, and can be null when only load-all
                // was requested.
                var filter = Filter.DeepClone();
                filter.Ids = _firstlySelectedItemIds;
                filter.Take = int.MaxValue;

                items = await Service.Search(filter);

                // Every item fetched here becomes a skipped item on the main Filter, and
                // OverrideSkippedItems is set so that this list is used.
                Filter.SkippedItems = items.Select(x => new IdTypeModel { Id = x.Id!.Value, BusinessObjectType = x.Type }).ToList();
                Filter.OverrideSkippedItems = true;
            }
        }

        return items;
    }

    protected override Task<bool> InitColumnPicker()
    {
        // Nine column entries are mapped, each with true, and registered under the
        // "InvoiceBulkPayments" key.
        var columns = new List<ColumnSelectorItemViewModel>
                {
                    DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map( "Number", true),
                    DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map( "SO #", true),
                    DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map( "Customer", true),
                    DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map( "Customer PO #", true),
                    DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Invoice Date", true),
                    DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map( "Aging", true),
                    DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map( "Terms", true),
                    DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map( "Original amount", true),
                    DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map( "Paid", true)
                };
        return ColumnSelector.Init(columns, "InvoiceBulkPayments");
    }

    private async Task SavePayment()
    {
        // When the guard refuses, the method returns silently without saving.
        if (!_commandExecutionManager.CheckCommandCanExecute("Save"))
        {
            return;
        }

        _commandExecutionManager.SetCommandRunning("Save");
        try
        {
            // The first argument is true whenever a payment id exists.
            await SaveInternal(PaymentId != null, SimulatePaymentEdit);
        }
        finally
        {
            // Runs in finally, so the command is marked finished even if SaveInternal throws.
            _commandExecutionManager.SetCommandFinished("Save");
        }
    }

    private async Task UpdatePayment()
    {
        if (!_commandExecutionManager.CheckCommandCanExecute("Save"))
        {
            return;
        }

        _commandExecutionManager.SetCommandRunning("Save");

        try
        {
            // Always passes true and false, whatever PaymentId or SimulatePaymentEdit hold.
            await SaveInternal(true, false);
        }
        finally
        {
            _commandExecutionManager.SetCommandFinished("Save");
        }
    }

    private async Task QuickSave()
    {
        if (IsEdit)
            await UpdatePayment();
        else
            await SavePayment();
    }

    public async Task UploadAttachedQueue(long? id)
    {
        // Does nothing when there is no id.
        if (!id.HasValue)
            return;

        await AttachFilesPanelViewModel.UploadAttachedQueue(id.Value);
    }
    private async Task TrySendEmail(ReceivePaymentModel paymentModel, IList<InvoiceBulkPaymentsItemViewModel> selectedItems)
    {
        Wait(true);
        // Invoice ids come only from selected invoice items with ids, deduplicated. Card-fee
        // invoices of the payments are then added if they are not already present.
        var invoiceIds = selectedItems.Where(x => x.Type == BusinessObjectType.Invoice && x.Id.HasValue).Select(x => x.Id!.Value).Distinct().ToList();
        var cardFees = await _paymentService.LoadCardFeeInvoicesByPayments(paymentModel.ReceivePaymentIds);
        foreach(var fee in cardFees)
            if(!invoiceIds.Contains(fee))
                invoiceIds.Add(fee);

        // For example, 48 selected invoices plus 3 new card-fee invoices give 51, which shows the
        // error and sends no email.
        if (invoiceIds.Count > 50)
        {
            _messageDialog.Show(Resources.Dictionary.m_bulkEmailInvoicesError, MessageType.Error);
            Wait(false);
        }
        else
        {
            // A report is saved only when there are invoice ids; otherwise null references are
            // passed on.
            var references = invoiceIds.Count > 0 ? await _invoicePrintService.SaveReport(invoiceIds) : null;
            // Documents include every selected item that has a number, whatever its type.
            var documents = selectedItems.Where(x => !string.IsNullOrWhiteSpace(x.Number))
                .Select(x => new NameDto { Id = x.Id, Name = x.Number, BusinessObjectType = x.Type }).ToList();

            await _paymentsPrintService.EmailReport(paymentModel, PaymentPanel.OwnerId, references, documents);
        }

        Wait(false);
    }
    private bool CanSavePayment()
    {
        if (PaymentPanel is null)
            return false;

        // A memo longer than 4095 characters blocks saving.
        if (PaymentPanel.PaymentViewModel?.Memo?.Length > 4095)
            return false;

        // Applied credit counts as part of the payment, with null treated as 0.
        var paymentTotalAmount = PaymentPanel.PaymentViewModel.Total + (PaymentPanel.PaymentViewModel.CreditPaymentsViewModel.AmountApplied ?? 0);
        var selectedItems = Items.Where(x => x.Selected).ToList();
        // For example, a total of 300 plus credit of 50 gives 350. Selected payments of 200 and
        // 150 pass, while 200 and 151 fail.
        var isAmountForPaymentIsValid = selectedItems.Count == 0 ||
                                        selectedItems.Sum(x => x.Payment).GetValueOrDefault() <=
                                        paymentTotalAmount;

        // This check passes when write-off is off, when a panel-level account is chosen, or when
        // every selected item with a write-off has its own account.
        var isChartOfAccountForWriteOffPaymentIsValid = !PaymentPanel.PaymentViewModel.WriteOffPayment ||
                                                        PaymentPanel.PaymentViewModel.WriteOffChartOfAccount != null ||
                                                        selectedItems.Where(x => x.WriteOffAmount.HasValue).All(x => x.WriteOffChartOfAccount != null);

        var haveNoNotValidItem = selectedItems.All(x => x.Validate() == ValidationResult.Successful);
        // Saving with a zero total is allowed only if at least one item is selected.
        var isPaymentAmountValid = paymentTotalAmount > 0  || selectedItems.Count > 0;

        return haveNoNotValidItem &&
               isChartOfAccountForWriteOffPaymentIsValid &&
               isAmountForPaymentIsValid &&
               PayMethodMissing == 0 &&
               isPaymentAmountValid &&
               CreditMethodMissing == 0 &&
               PaymentPanel.PaymentViewModel.PaymentDate != null &&
               PaymentPanel.PaymentViewModel.Warehouse?.Id != null;
    }
    private void OnPaymentTotalChanged(object sender, PaymentTotalChangedEventArgs model)
    {
        if (model.CreditWasApplied)
        {
            // RecalculatePayments receives false in both branches.
            RecalculatePayments(!model.CreditWasApplied);
        }
        else
        {
            RecalculatePayments(false);
        }

        RaiseCanExecuteChanged();

        // The merchant option is shown only when charging is possible and at least one card or
        // check exists. It is never hidden again here.
        if (PaymentPanel.PaymentViewModel.CanChargePayment)
        {
            if (PaymentPanel.PaymentViewModel.Cards?.Count > 0 || PaymentPanel.PaymentViewModel.Checks?.Count > 0)
            {
                CanShowMerchantPayment = true;
                RaisePropertyChanged(() => CanShowMerchantPayment);
            }
        }
    }

    private async Task CancelPayment()
    {
        // Reset runs only when CheckClosing returns true for "cancel".
        if (CheckClosing("cancel"))
            await Reset();
    }

    private async Task<bool> SearchCustomersByName(SearchFilterModel filter)
    {
        var customers = await _customerService.SearchCustomersByName(filter, true, null, null, ShowCustomerDisplayName);
        // The first page replaces Customers and later pages append to it. The method returns true
        // when this page held at least one customer.
        if (filter.Skip == 0)
            Customers = new ObservableRangeCollection<CustomerShortDto>(customers);
        else
            Customers.AddRange(customers);

        return customers.Any();
    }
}
