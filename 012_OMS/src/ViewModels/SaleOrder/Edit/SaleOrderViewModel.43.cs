using ModelClient.Rest;
using OMS.Client.Data.Helpers;
using OMS.Controls.Core.Base.Extensions;
using OMS.Controls.Core.Base.Selectors;
using OMS.Controls.Core.Base.ViewModels;
using OMS.Controls.Core.Common.Models;
using OMS.Core.Base;
using OMS.Domain.Base;
using OMS.Domain.Base.Sync.Helpers;
using OMS.Domain.Core;
using OMS.Domain.Models;
using OMS.Domain.Models.Address;
using OMS.Domain.Models.Address.Extensions;
using OMS.Domain.Models.AesRecordings.Data;
using OMS.Domain.Models.Calendar;
using OMS.Domain.Models.Camera;
using OMS.Domain.Models.CancellationReason;
using OMS.Domain.Models.CashRegisters;
using OMS.Domain.Models.Customer;
using OMS.Domain.Models.Customer.Extensions;
using OMS.Domain.Models.Departments;
using OMS.Domain.Models.Discount;
using OMS.Domain.Models.ECommerce;
using OMS.Domain.Models.Invoice;
using OMS.Domain.Models.Invoice.Extensions;
using OMS.Domain.Models.Items;
using OMS.Domain.Models.Items.ItemSpecs.Values;
using OMS.Domain.Models.Items.PriceCode;
using OMS.Domain.Models.Items.Taxes.Core.Interfaces.Models;
using OMS.Domain.Models.Payment;
using OMS.Domain.Models.Payments;
using OMS.Domain.Models.Payments.Interfaces;
using OMS.Domain.Models.Payments.Payment_Terms;
using OMS.Domain.Models.Payments.Payment_Terms.Billing_Discount;
using OMS.Domain.Models.Payments.PreAuthorizations;
using OMS.Domain.Models.Payments.Quotations;
using OMS.Domain.Models.Payments.Quotations.Extensions;
using OMS.Domain.Models.Payments.Remittances;
using OMS.Domain.Models.Permissions;
using OMS.Domain.Models.Quote.Core.Interfaces;
using OMS.Domain.Models.Quote.Extensions;
using OMS.Domain.Models.Quote.Interfaces;
using OMS.Domain.Models.Quote.Interfaces.Order.Tasks;
using OMS.Domain.Models.Quote.Interfaces.Reports;
using OMS.Domain.Models.Quote.LaborConditions;
using OMS.Domain.Models.Quote.LaborConditions.Timers;
using OMS.Domain.Models.Quote.Quotations;
using OMS.Domain.Models.Quote.Return;
using OMS.Domain.Models.Quote.Shipping;
using OMS.Domain.Models.Quote.Source;
using OMS.Domain.Models.Quote.Tasks.UserTasks;
using OMS.Domain.Models.Quote.Tasks.UserTasks.Enums;
using OMS.Domain.Models.SaleOrders;
using OMS.Domain.Models.SaleOrders.Core.Interfaces;
using OMS.Domain.Models.Schedule;
using OMS.Domain.Models.Schedule.Common.Interfaces;
using OMS.Domain.Models.Sync.Attributes;
using OMS.Domain.Models.Teams;
using OMS.Models.Shared.Addresses;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Camera;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Customer.LongTailMapping;
using OMS.Models.Shared.GridColumn;
using OMS.Models.Shared.Inventory;
using OMS.Models.Shared.Item;
using OMS.Models.Shared.ItemMaster;
using OMS.Models.Shared.Measurements.Output;
using OMS.Models.Shared.OpenOrders;
using OMS.Models.Shared.Orders;
using OMS.Models.Shared.Payments;
using OMS.Models.Shared.PriceCode;
using OMS.Models.Shared.Quotes;
using OMS.Models.Shared.Quotes.Report;
using OMS.Models.Shared.Quotes.Return;
using OMS.Models.Shared.Quotes.Timers;
using OMS.Models.Shared.Salesman;
using OMS.Models.Shared.Taxes;
using OMS.Models.Shared.Tenant.Tabs;
using OMS.Models.Shared.Terms;
using OMS.Models.Shared.Top4;
using OMS.Models.Shared.Truck;
using OMS.Models.Shared.Warehouse;
using OMS.Resources;
using OMS.Server.ApiResponse.Shared.DataSourceRequests;
using OMS.Shared;
using OMS.Shared.Common.Cache;
using OMS.Shared.Common.Discount.Core.Base.Interfaces.Models;
using OMS.Shared.Common.Discount.Interfaces.Models.DisHistories;
using OMS.Shared.Common.Discount.Interfaces.Models.Order;
using OMS.Shared.Common.Discount.Interfaces.Models.PromoModels;
using OMS.Shared.Common.Discount.Models.DisHistories;
using OMS.Shared.Common.Discount.Models.PromoModels;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.App_Modules.SaleOrders_Module;
using OMS.Shared.Common.Enums.Customer;
using OMS.Shared.Common.Enums.Quotes;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Enums.Tenant;
using OMS.Shared.Common.Extensions.Customer;
using OMS.Shared.Common.Extensions.SaleOrder;
using OMS.Shared.Common.Interfaces.Models;
using OMS.Shared.Common.Microsoft.Telemetry;
using OMS.Shared.Common.Models;
using OMS.Shared.Common.Models.Customer.Customer_Check;
using OMS.Shared.Common.Models.KeyValue;
using OMS.Shared.Common.Models.Quote;
using OMS.Shared.Common.Models.Quote.Print;
using OMS.Shared.Common.Models.SaleOrder;
using OMS.Shared.Common.Models.SaleOrder.Filters;
using OMS.Shared.Common.Models.SaleOrder.ItemPackaging;
using OMS.Shared.Common.Models.SaleOrder.ReturnHistory;
using OMS.Shared.Common.States;
using OMS.Shared.Common.Tax.Models;
using OMS.Shared.Common.Tax.Old;
using OMS.Shared.Config;
using OMS.Shared.Config.Extensions;
using OMS.Shared.Core.Extensions;
using OMS.Shared.Cybersource;
using OMS.Shared.Extensions;
using OMS.Shared.Filters;
using OMS.Shared.Localization.Culture;
using OMS.Shared.Sync;
using OMS.Shared.Sync.EntityModels;
using OMS.Shared.Sync.Models;
using OMS.Utils;
using OMS.View;
using OMS.View.Core.Base.Helpers.Runtime.Dispatching;
using OMS.View.Core.Common.Interfaces;
using OMS.View.Dialogs.Core;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.Base.DetailedPane;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Base.ViewModels;
using OMS.ViewModels.Core.BaseOrderProcess.Controls.OrderProcess.Extensions;
using OMS.ViewModels.Core.BaseOrderProcess.Interfaces;
using OMS.ViewModels.Core.BaseOrderProcess.ViewModels;
using OMS.ViewModels.Core.Base.Managers.Customer;
using OMS.ViewModels.Core.Base.ReportParameter.AccountState;
using OMS.ViewModels.Core.Base.ReportParameter.CreditMemo;
using OMS.ViewModels.Core.Base.ReportParameter.Invoice;
using OMS.ViewModels.Core.Base.ViewModels.ActionView.Address;
using OMS.ViewModels.Core.Base.ViewModels.Base.Search.Details;
using OMS.ViewModels.Core.Base.ViewModels.Base.Sync.Interfaces;
using OMS.ViewModels.Core.Base.ViewModels.BillingDetails;
using OMS.ViewModels.Core.Base.ViewModels.Customer;
using OMS.ViewModels.Core.Base.ViewModels.Customer.Address;
using OMS.ViewModels.Core.Base.ViewModels.Invoice.Extensions;
using OMS.ViewModels.Core.Base.ViewModels.InvoicePanel.Body.ReturnHistory;
using OMS.ViewModels.Core.Base.ViewModels.InvoicePanel.Body.ReturnHistory.Items;
using OMS.ViewModels.Core.Base.ViewModels.LoadOrder.Filters;
using OMS.ViewModels.Core.Base.ViewModels.MapPanel;
using OMS.ViewModels.Core.Base.ViewModels.Order;
using OMS.ViewModels.Core.Base.ViewModels.Order.Extensions;
using OMS.ViewModels.Core.Base.ViewModels.Order.ViewModels;
using OMS.ViewModels.Core.Base.ViewModels.Order.ViewModels.ActionView;
using OMS.ViewModels.Core.Base.ViewModels.OrderPayment.Models;
using OMS.ViewModels.Core.Base.ViewModels.Schedule.Sync.Repository;
using OMS.ViewModels.Core.Base.ViewModels.Schedule.Sync.Repository.Base;
using OMS.ViewModels.Core.Base.ViewModels.SimpleTable.SimpleTableSource;
using OMS.ViewModels.Core.Camera.ViewModels;
using OMS.ViewModels.Core.Camera.ViewModels._Details.Panel.Clip;
using OMS.ViewModels.Core.Chart;
using OMS.ViewModels.Core.Commands.Order;
using OMS.ViewModels.Core.Common;
using OMS.ViewModels.Core.Common.Interfaces;
using OMS.ViewModels.Core.Common.Measurements;
using OMS.ViewModels.Core.Customer;
using OMS.ViewModels.Core.Customer.Edit;
using OMS.ViewModels.Core.Customer.Extensions;
using OMS.ViewModels.Core.Customer.List;
using OMS.ViewModels.Core.Customer.ListByAddress;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.History;
using OMS.ViewModels.Core.Items.Previews;
using OMS.ViewModels.Core.Payments.Extensions;
using OMS.ViewModels.Core.Payments.Helpers;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.Core.SaleOrder;
using OMS.ViewModels.Core.Schedule.Interfaces;
using OMS.ViewModels.Core.Schedule.Order;
using OMS.ViewModels.Core.SimpleTableSource.CustomerAddress;
using OMS.ViewModels.Core.SimpleTableSource.CustomerBillAddress;
using OMS.ViewModels.Core.SimpleTableSource.CustomerContact;
using OMS.ViewModels.Core.Top4;
using OMS.ViewModels.Invoice;
using OMS.ViewModels.SaleOrder.Base;
using OMS.ViewModels.SaleOrder.Base.OrderProcess.ViewModels;
using OMS.ViewModels.SaleOrder.Base.Tabs;
using OMS.ViewModels.SaleOrder.Context;
using OMS.ViewModels.SaleOrder.Details;
using OMS.ViewModels.SaleOrder.Details.Tabs;
using OMS.ViewModels.SaleOrder.Details.Tabs.Content;
using OMS.ViewModels.SaleOrder.Filters;
using OMS.ViewModels.SaleOrder.List;
using OMS.ViewModels.SaleOrder.List.Base;
using OMS.ViewModels.SaleOrder.List.DataSource;
using OMS.ViewModels.SaleOrder.Managers;
using OMS.ViewModels.SaleOrder.Managers.Core;
using OMS.ViewModels.SaleOrder.Managers.Edit;
using OMS.ViewModels.SaleOrder.Models;
using OMS.ViewModels.SaleOrder.OrderProcessEndTab;
using OMS.ViewModels.SaleOrder.PrintData;
using OMS.ViewModels.SaleOrder.Returning;
using OMS.ViewModels.SaleOrder.SaleOrderAdditionalItemInfo.Containers;
using OMS.ViewModels.SaleOrder.SaleOrderAdditionalItemInfo.Expenses;
using OMS.ViewModels.SaleOrder.SaleOrderAdditionalItemInfo.Measurements;
using OMS.ViewModels.SaleOrder.SaleOrderAdditionalItemInfo.Tasks.Add;
using OMS.ViewModels.SaleOrder.SaleOrderAdditionalItemInfo.Truck;
using OMS.ViewModels.SaleOrder.Workflow;
using OMS.ViewModels.Schedule.Sync.Repository;
using OMS.ViewModels.Schedule.Sync.Repository.Base;
using SimpleInjector;


using System.ComponentModel;


using System.Linq;



using System.Windows;

using System.Windows.Controls;

using static OMS.Domain.Models.Payments.PaymentStatusExtension;
using static OMS.Domain.Models.SaleOrders.DocumentsLock.IDocumentStatusHelper;
using static OMS.Domain.Models.SaleOrders.Extensions.SaleOrderItemPriceExtension;
using static OMS.Domain.Models.SaleOrders.Extensions.SaleOrderStatusExtensions;
using static OMS.Domain.Models.SaleOrders.SaleOrderItemModel;
using OMS.Managers;
using OMS.Shared.Common.Enums.Auth;
using OMS.ViewModels.Core.Base.ViewModels.OrderPayment;

using OMS.Shared.Common.Enums.SaleOrder.BillAddress;
using OMS.Client;
using OMS.ViewModels.Core.Payments.Managers;

using FlowDirection = System.Windows.FlowDirection;

using OMS.ViewModels.Core.Base.ViewModels.AccountTransaction;

using OMS.ViewModels.Core.Base.Controls.BinaryChoiceDetailedPanel;
using OMS.ViewModels.SaleOrder.Processing.Controls;
using OMS.ViewModels.Core.Base.Managers.Order;
using OMS.ViewModels.Core.Base.Models.Measurements.Mappers;
using OMS.ViewModels.Core.Base.Models.Measurements.Models;
using OMS.ViewModels.Core.Customer.Returns;
using OMS.ViewModels.Core.Customer.Returns.Managers;
using OMS.Models.Shared.ItemCommonData;
using OMS.ViewModels.Invoice.Utils;
using OMS.Shared.Base;
using OMS.ViewModels.Core.Base.Utils;
using OMS.Shared.Core.Messaging;
using Microsoft.VisualStudio.Threading;
using OMS.Models.Shared.ArchivedDocuments;

namespace OMS.ViewModels.SaleOrder.Edit;

public partial class SaleOrderViewModel : BaseOrderWithCustomDataViewModel<SaleOrderModel, SaleOrderItemModel,
    SaleOrderItemViewModel>, ICustomerPaymentBasedViewModel, ISaleOrderViewModel
{
    /// <summary>
    /// Gets and Sets the item <see cref="ICollectionView"/> collection for this <see cref="ViewModel{TModel}"/>.
    /// </summary>
    public ICollectionView OrderItemsView
    {
        get => _orderItemsView;
        set
        {
            // Row numbers are recomputed only when a different view is assigned; setting the same
            // view does nothing.
            if (this.SetProperty(() => OrderItemsView, ref _orderItemsView, value))
                UpdateRowNumbers();
        }
    }

    /// <summary>
    /// Determine if order is an estimate or not
    /// </summary>
    public bool IsEstimate
    {
        get => this.Model.IsEstimate;
        set
        {
            if (this.SetProperty(() => IsEstimate, () => Model.IsEstimate, this.Model, value))
            {
                // Runs only when the flag actually changed. The returned task is discarded, so the
                // setter returns before the order type change finishes, and any failure is not
                // seen here.
                _ = _saleOrderUtilsManager.ChangeOrderType();
            }
        }
    }

    public string InvoicedColumnName { get; set; }

    public ObservableRangeCollection<NameDto> TruckTypes
    {
        get => _truckTypes;
        set => this.SetProperty(() => TruckTypes, ref _truckTypes, value);
    }

    /// <summary>
    /// When true there is 'Area' used by the customer and may need to be shown (for a product order only).
    /// </summary>
    public bool ShowArea { get; set; }

    public string AreaDictionaryName { get; set; }

    public bool SelectedAll
    {
        get => _selectedAll;
        // Setting this flag only stores it and does not touch any rows, unlike SelectedAllExpenses
        // below.
        set => SetProperty(() => SelectedAll, ref _selectedAll, value);
    }

    public bool SelectedAllExpenses
    {
        get => _selectedAllExpenses;
        set
        {
            if (SetProperty(() => SelectedAllExpenses, ref _selectedAllExpenses, value))
            {
                // The empty placeholder row is excluded, so only real expense lines are ticked or
                // cleared and counted.
                var expenses = Expenses.Where(x => !x.IsEmptyItem).ToList();
                // Read once so every row gets the same value, taken before the loop starts.
                var select = SelectedAllExpenses;
                expenses.ForEach(x => x.Selected = select);
                // The flag is recomputed from the rows instead of trusting the value that was set.
                // If there are no real expenses, ticking "select all" leaves the flag false. If
                // any row refuses the new value, the flag also drops back to false. Example: 3
                // real expenses that all accept the value give true; 0 expenses give false. The
                // backing field is written directly, so this correction does not re-enter the
                // setter and repeat the loop.
                _selectedAllExpenses = expenses.Count > 0 && expenses.All(x => x.Selected);
                // Raised again because the stored value may now differ from what the binding just
                // pushed.
                RaisePropertyChanged(() => SelectedAllExpenses, false);
            }
        }
    }

    public long? PaymentId { get; set; }

    public bool CanWriteOffPayment { get; set; }

    public bool ShowPaymentsPanel
    {
        get => _showPaymentsPanel;
        set => SetProperty(() => ShowPaymentsPanel, ref _showPaymentsPanel, value);
    }

    public IPaymentPanelViewModel PaymentPanel
    {
        get => _paymentPanel;
        set => SetProperty(() => PaymentPanel, ref _paymentPanel, value);
    }

    public int OpenUserTasksCount
    {
        get => Model.OpenUserTasksCount;
        // The task counts are written straight to the model and, unlike the order settings below,
        // do not mark the order as changed.
        set => this.SetProperty(() => OpenUserTasksCount, () => Model.OpenUserTasksCount, Model, value);
    }

    public int CompletedUserTasksCount
    {
        get => Model.CompletedUserTasksCount;
        // Same as the open count: stored on the model without setting IsChanged.
        set => this.SetProperty(() => CompletedUserTasksCount, () => Model.CompletedUserTasksCount, Model, value);
    }

    public bool CheckOtherStores
    {
        get => Model.CheckOtherStores;
        set
        {
            if (this.SetProperty(() => CheckOtherStores, () => Model.CheckOtherStores, Model, value))
            {
                // When other stores are no longer checked and no allocation warehouse is set, item
                // data is refreshed by allocation warehouse, synchronously. In every other case
                // availability is refreshed per warehouse. That refresh is started without being
                // awaited, so it may still be running when IsChanged is set below.
                if (CheckOtherStores == false && AllocationWarehouse == null)
                    UpdateItemsByAllocationWarehouse();
                else
                    _ = UpdateItemAvailByWarehouse();

                // The order is marked dirty only when the value really changed.
                IsChanged = true;
            }
        }
    }

    /// <summary>
    /// Determine if Showing all Service Items not just open ones on Workflow/OrderProcess
    /// </summary>
    public bool ShowServiceItems
    {
        get => Model.ShowServiceItems;
        set
        {
            // Like the other order settings, it is saved on the model and marks the order dirty
            // only on a real change.
            if (this.SetProperty(() => ShowServiceItems, () => Model.ShowServiceItems, Model, value))
                IsChanged = true;
        }
    }

    public bool ChargeCC
    {
        get => Model.ChargeCC;
        set
        {
            if (this.SetProperty(() => ChargeCC, () => Model.ChargeCC, Model, value))
                IsChanged = true;
        }
    }

    public bool DoNotDisplayOnShippingSchedule
    {
        get => Model.DoNotDisplayOnShippingSchedule;
        set
        {
            if (this.SetProperty(() => DoNotDisplayOnShippingSchedule, () => Model.DoNotDisplayOnShippingSchedule, Model, value))
                IsChanged = true;
        }
    }

    public bool DisallowShipPartially
    {
        get => Model.DisallowShipPartially;
        set
        {
            if (this.SetProperty(() => DisallowShipPartially, () => Model.DisallowShipPartially, Model, value))
                IsChanged = true;
        }
    }

    public bool OpenComparePricingOnProcess
    {
        get => Model.OpenComparePricingOnProcess;
        // No SetProperty here; storing the value and raising notification are both left to
        // OpenComparePricingOnProcessChanged.
        set => OpenComparePricingOnProcessChanged(value);
    }

    public bool CanUpdate
    {
        get
        {
            // With no status, or a status that is still not processed, updating is always allowed.
            // Once processed, this returns true only for Completed, Canceled, Closed, Rejected and
            // Invoiced. Any other processed status gives false.
            if (Model.Status.HasValue && !Model.Status.IsNotProcessed())
                return Model.Status == SaleOrderStatus.Completed
                    || Model.Status == SaleOrderStatus.Canceled
                    || Model.Status == SaleOrderStatus.Closed
                    || Model.Status == SaleOrderStatus.Rejected
                    || Model.Status == SaleOrderStatus.Invoiced;

            return true;
        }
    }

    public bool CanAddNewItems
    {
        get => Model.CanAddNewItems;
        // Stored on the model without marking the order as changed.
        set => this.SetProperty(() => CanAddNewItems, () => Model.CanAddNewItems, Model, value);
    }

    public bool CanAddOnlyServicedItems
    {
        get => Model.CanAddOnlyServicedItems;
        set => this.SetProperty(() => CanAddOnlyServicedItems, () => Model.CanAddOnlyServicedItems, Model, value);
    }

    public bool IsDisplayOverrideBtnBlock
    {
        get => _isDisplayOverrideBtnBlock;
        set
        {
            // The account-lock override state is synced only when the value actually changed.
            if (SetProperty(() => IsDisplayOverrideBtnBlock, ref _isDisplayOverrideBtnBlock, value))
                SyncAccountLockOverrideAffordance(value);
        }
    }

    public bool IsOnHold
    {
        get
        {
            // An order in Hold status is reported as on hold only when the customer account is not
            // past due. A missing CustomerHoldOnInfo counts as not past due, so Hold with no info
            // gives true. Any other status always gives false.
            if (this.SalesOrderStatus == SaleOrderStatus.Hold)
                return !(CustomerHoldOnInfo?.AccountPastDue ?? false);

            return false;
        }
    }

    public OrderHoldOnReason HoldOnReason
    {
        get => Model.HoldOnReason;
        set => this.SetProperty(() => HoldOnReason, () => Model.HoldOnReason, Model, value);
    }

    public HoldOnStatus HoldOnStatus
    {
        get => Model.HoldOnStatus;
        set
        {
            if (this.SetProperty(() => HoldOnStatus, () => Model.HoldOnStatus, Model, value))
            {
                // IsOnHold and CanCreateRequestTooltip have no setters, so they are raised here to
                // make bindings re-read them after a hold change.
                RaisePropertyChanged(() => IsOnHold, false);
                RaisePropertyChanged(() => CanCreateRequestTooltip, false);

                // Runs only after the new status is stored on the model, so the customer summary
                // sees the updated value.
                UpdateCustomerSummaryHoldOverride();
            }
        }
    }

    public SaleOrderInventoryStatus InventoryStatus
    {
        get => Model.InventoryStatus;
        set => this.SetProperty(() => InventoryStatus, () => Model.InventoryStatus, Model, value);
    }

    public ObservableRangeCollection<TaxItemDto> TaxItems
    {
        get => _taxItems;
        set => this.SetProperty(() => TaxItems, ref _taxItems, value);
    }

    /// <summary>
    /// These are read-only pass-throughs of model flags and raise no change notification of their
    /// own.
    /// </summary>
    public bool CanDeleteOrder => Model.CanDelete;
    public bool CanCreateInvoice => Model.CanCreateInvoice;

    /// <summary>
    /// Creating a sale order always needs CanCreateInvoice. Customer approval matters only when
    /// RequireCustomerAcknowledgment is set.
    /// </summary>
    public bool CanCreateSaleOrder => CanCreateInvoice && (!RequireCustomerAcknowledgment || IsApprovedByCustomer);
    public bool CanChangeEstimateType => Model.CanChangeEstimateType;
    public bool CanVoidOrder => Model.CanVoidOrder;
    public bool CanRejectOrder => Model.CanRejectOrder;
    public bool CanCompleteOrder => Model.CanCompleteOrder;
    public bool CanCloseOrder => Model.CanCloseOrder;
}
