/*
 * Prepares the bulk invoice payment form when it opens. InitializeInternal first initializes the
 * quick-view, deposit and payment panels, then works out the customer: from the existing payment
 * when PaymentId is set, otherwise from the initial customer id. New payments get default date,
 * receivable account and warehouse. Company settings decide store and draft-order filtering and
 * display names. The selectable list and transaction documents load only after these values are
 * set. The task's result is the outcome of loading write-off accounts.
 */
using OMS.Domain.Base;
using OMS.Domain.Base.Interfaces;
using OMS.Domain.Enums;
using OMS.Domain.Models.Filter;
using OMS.Managers;
using OMS.Models.Shared;
using OMS.Models.Shared.ChartOfAccount;
using OMS.Models.Shared.Contact;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Filter.Payments;
using OMS.Models.Shared.Invoice;
using OMS.Models.Shared.Payment;
using OMS.Models.Shared.SaleOrder;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Warehouse;
using OMS.Remote;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Storage;
using OMS.Utils.Extensions;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Payments;
using OMS.ViewModels.Core.Payments.Interfaces;
using MireDex.Client.ViewModels;
using OMS.Models.Shared.Item;
using OMS.Shared.Common.Models;
using OMS.ViewModels.Core.Invoice;
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Microsoft.VisualStudio.Threading;
using OMS.Models.Shared.PaymentTerm;
using OMS.Shared.Common.Constants;


namespace OMS.ViewModels.Invoice.BulkPayments
{
    public partial class InvoiceBulkPaymentsViewModel : SelectableListViewModel<OrderForPaymentDto, OrderForPaymentFilter,
        InvoiceBulkPaymentsItemViewModel>, ICustomerPaymentBasedViewModel, IPaymentBasedViewModel,
        IBulkPaymentBasedViewModel, IInvoiceListViewModel, ISelectableParentViewModel, ISyncEntityViewModel, IIdModel,
        IEditableWriteOffViewModel, IHandleEscOrder
    {
        protected override async Task<bool> InitializeInternal()
        {
            await InvoiceQuickViewDetailedPanel.Initialize();
            await SaleOrderQuickViewDetailedPanel.Initialize();
            await DepositEditViewPanel.Initialize();
            await CustomerQuickViewDetailedPanel.Initialize();
            // Both write-off checks are relaxed on the payment view model before
            // PaymentPanel.Initialize runs, so the panel starts with these settings.
            PaymentPanel.PaymentViewModel.ValidateWriteOffByAmountDue = false;
            PaymentPanel.PaymentViewModel.IsEnableWriteOffChartOfAccountRequired = false;
            await PaymentPanel.Initialize();

            // One settings snapshot is read here and reused below for store filtering, draft
            // exclusion and display names.
            var orderCompanySettings = await _companySettingsProvider.Get();

            ExcludeWarehouseTypeStores = !orderCompanySettings.ShowWarehouseTypeStoreInStoreDropdown;

            if (PaymentId != null)
            {
                // An existing payment decides its customer, and the saved and selected customer
                // start as the same object; the entity's sync status is loaded only in this
                // branch.
                _savedCustomer = _selectedCustomer = await _customerService.GetByPayment(PaymentId);
                await _syncEntityManager.LoadStatus(this);
            }
            else if (_initCustomerId != null)
            {
                // With neither a payment nor an initial customer id, both customer fields are left
                // unchanged and the owner fields below may be null.
                _savedCustomer = _selectedCustomer = await _customerService.LoadById(_initCustomerId.Value, false);                
            }

            // Defaults are applied only to a new payment, so an existing payment's date, account
            // and warehouse are not overwritten here.
            if (PaymentId == null)
            {
                PaymentPanel.PaymentViewModel.PaymentDate = DateTime.Now;
                _chartOfAccount = await _chartOfAccountService.LoadAccountReceivable();
                // A warehouse passed in at creation wins; the user's default warehouse is fetched
                // only when none was given.
                PaymentPanel.PaymentViewModel.Warehouse = _initWarehouse ?? await _warehouseService.GetDefaultByUser();
            }

            // The setting is also stored as the default value, so the flag's starting state can be
            // recovered later.
            ExcludeDraftSaleOrders = _excludeDraftSaleOrdersDefaultValue =
                orderCompanySettings.ExcludeDraftSaleOrderOnPaymentsForm;

            PaymentPanel.UserType = UserType.Customer;
            PaymentPanel.OwnerId = _savedCustomer?.Id;
            PaymentPanel.OwnerName = _savedCustomer?.DisplayName;
                                    
            TransactionPanel.PageType = PageType.ReceivableInvoicePaymentTransaction;
            await TransactionPanel.Initialize();
            TransactionPanel.IsInitialized = true;

            // Runs before the list loads, and its result becomes the method's return value.
            var result = await AllowChartOfAccountSelection();
            
            ShowCustomerDisplayName = orderCompanySettings.ShowCustomerDisplayNameOnOrders;
            RaisePropertyChanged(() => ShowCustomerDisplayName);

            // The list and the transaction documents load after the customer, date and
            // ExcludeDraftSaleOrders are set, so _firstlySelectedItemIds are picked within those
            // values.
            await base.InitializeInternal();
            await ReloadTransactionDocuments(_firstlySelectedItemIds);

            AttachFilesPanelViewModel.SourceId = PaymentId; 
            AttachFilesPanelViewModel.StorageSourceType = StorageSourceType.Payment;
            await AttachFilesPanelViewModel.Initialize();
            
            // Not awaited, so initialization finishes without waiting for available credits.
            UpdateAvailableCredits().Forget();
            
            // Assigned last, after the list and documents are loaded, and only for a new payment
            // created from a sale order.
            if (PaymentId == null && _initSourceSaleOrder != null)
                SaleOrder = _initSourceSaleOrder;
            
            return result;
        }

        /// <summary>
        /// Makes the write-off chart of account selectable by loading the first page of write-off
        /// accounts into ChartOfAccounts; later pages come through the search command.
        /// </summary>
        private Task<bool> AllowChartOfAccountSelection()
        {
            // Skip 0 with Take 50 asks for records 1 to 50.
            return SearchChartOfAccounts(new SearchFilterModel { Skip = 0, Take = 50 });
        }
    }
}
