/*
 * Exposes the bindable state of the sale order edit screen: store and allocation settings, order
 * flags, payment and task data, selection state, and the permission flags that gate editing. Most
 * properties read and write the underlying Model through SetProperty, which reports whether the
 * value really changed. Only a real change triggers follow-up work, such as marking the order as
 * changed, refreshing item stock, changing the order type or raising dependent computed
 * properties. The permission flags are computed from Model fields and the order status each time
 * they are read, so they raise no change notification of their own.
 */
using OMS.Core.Base;
using OMS.Domain.Base;
using OMS.Domain.Models;
using OMS.Domain.Models.Address;
using OMS.Domain.Models.Customer;
using OMS.Domain.Models.Discount;
using OMS.Domain.Models.Invoice;
using OMS.Domain.Models.Payment;
using OMS.Domain.Models.SaleOrders;
using OMS.Domain.Models.Schedule;
using OMS.Domain.Models.Schedule.Common.Interfaces;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Inventory;
using OMS.Models.Shared.Item;
using OMS.Models.Shared.Orders;
using OMS.Models.Shared.Taxes;
using OMS.Models.Shared.Warehouse;
using OMS.Resources;
using OMS.ViewModels.Core.Attributes;
using OMS.Shared;
using OMS.Shared.Common.Discount.Interfaces.Models.Order;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Customer;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Extensions.SaleOrder;
using OMS.Shared.Common.Models;
using OMS.Utils;
using OMS.View;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.Invoice;
using OMS.ViewModels.SaleOrder.Base;
using OMS.ViewModels.SaleOrder.List;
using OMS.ViewModels.SaleOrder.Managers;
using OMS.ViewModels.SaleOrder.Managers.Core;
using OMS.ViewModels.SaleOrder.SaleOrderAdditionalItemInfo.Expenses;
using SimpleInjector;


using System.ComponentModel;


using System.Linq;



using System.Windows;

using System.Windows.Controls;

using OMS.Managers;

using OMS.Client;

using FlowDirection = System.Windows.FlowDirection;


using Microsoft.VisualStudio.Threading;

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
            // Rows are renumbered only when the view instance actually changes, so numbering
            // follows the new view's order.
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
                // The order-type change is started but not awaited, so the setter returns before
                // that work finishes.
                _ = _saleOrderUtilsManager.ChangeOrderType();
            }
        }
    }

    /// <summary>
    /// Plain auto-properties like this one raise no change notification, so a bound view only sees
    /// the value it had when it bound.
    /// </summary>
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
        set => SetProperty(() => SelectedAll, ref _selectedAll, value);
    }

    public bool SelectedAllExpenses
    {
        get => _selectedAllExpenses;
        set
        {
            // After pushing the new value to the expenses, the backing field is recomputed and
            // raised again, because the field is written directly and not through SetProperty.
            if (SetProperty(() => SelectedAllExpenses, ref _selectedAllExpenses, value))
            {
                // Empty placeholder rows are skipped, so they are never selected and never count
                // against the all-selected check.
                var expenses = Expenses.Where(x => !x.IsEmptyItem).ToList();
                // Reads the new value into a local before the lambda captures it.
                var select = SelectedAllExpenses;
                expenses.ForEach(x => x.Selected = select);
                // With no non-empty expenses the result is false, so ticking select-all on an
                // empty list snaps back to false. With three expenses all selected it stays true.
                _selectedAllExpenses = expenses.Count > 0 && expenses.All(x => x.Selected);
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

    /// <summary>
    /// Task counts are stored on the model but, unlike the order settings, do not mark the order as
    /// changed.
    /// </summary>
    public int OpenUserTasksCount
    {
        get => Model.OpenUserTasksCount;
        set => this.SetProperty(() => OpenUserTasksCount, () => Model.OpenUserTasksCount, Model, value);
    }

    public int CompletedUserTasksCount
    {
        get => Model.CompletedUserTasksCount;
        set => this.SetProperty(() => CompletedUserTasksCount, () => Model.CompletedUserTasksCount, Model, value);
    }

    /// <summary>
    /// The tasks <c>ShowTasks</c> loaded, raised there under this name.
    /// </summary>
    public IList<OMS.Domain.Models.UserTask.UserTaskListItemModel> OpenUserTasks => Model.OpenUserTasks;

    public bool CheckOtherStores
    {
        get => Model.CheckOtherStores;
        set
        {
            if (this.SetProperty(() => CheckOtherStores, () => Model.CheckOtherStores, Model, value))
            {
                // Turning the option off with no allocation store set reassigns items by
                // allocation store. Any other change refreshes availability per store, started
                // without awaiting.
                if (CheckOtherStores == false && AllocationWarehouse == null)
                    UpdateItemsByAllocationWarehouse();
                else
                    _ = UpdateItemAvailByWarehouse();

                IsChanged = true;
            }
        }
    }

    /// <summary>
    /// The order's store. A real change marks the order as changed and re-checks the allocation
    /// store, which must differ from it.
    /// </summary>
    [RequiredRule(RuleGroup = "Info Tab")]
    public WarehouseDto Warehouse
    {
        get => Model.Warehouse;
        set
        {
            if (this.SetProperty(() => Warehouse, () => Model.Warehouse, Model, value))
            {
                // The ActionRule on AllocationWarehouse uses ValidateAllocationStore with the
                // duplicate-store message, so its error state has to be recomputed whenever this
                // store changes.
                Validate(() => AllocationWarehouse);
                IsChanged = true;
            }
        }
    }

    /// <summary>
    /// The store items are allocated from. A real change moves the items to it and marks the
    /// order as changed.
    /// </summary>
    [ActionRule(Action = nameof(ValidateAllocationStore), ErrorMessageCode = nameof(Resources.Dictionary.AllocationStoreDuplicateErrorMessage), RuleGroup = "Info Tab")]
    public WarehouseDto AllocationWarehouse
    {
        get => Model.AllocationWarehouse;
        set
        {
            if (this.SetProperty(() => AllocationWarehouse, () => Model.AllocationWarehouse, Model, value))
            {
                // Items are moved to the new allocation store before the order is marked changed.
                UpdateItemsByAllocationWarehouse();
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
            if (this.SetProperty(() => ShowServiceItems, () => Model.ShowServiceItems, Model, value))
                IsChanged = true;
        }
    }

    /// <summary>
    /// This flag and the two that follow share one pattern: they are stored on the model, and only
    /// a real change sets IsChanged.
    /// </summary>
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
        // The setter hands off to OpenComparePricingOnProcessChanged, which does the model write
        // and the change marking.
        set => OpenComparePricingOnProcessChanged(value);
    }

    public bool CanUpdate
    {
        get
        {
            // With no status, or a status that is still not processed, updating is always allowed.
            // Once processed, this returns false for Completed, Canceled, Closed, Rejected and
            // Invoiced. Any other processed status gives true.
            if (Model.Status.HasValue && !Model.Status.IsNotProcessed())
                return !(Model.Status == SaleOrderStatus.Completed
                    || Model.Status == SaleOrderStatus.Canceled
                    || Model.Status == SaleOrderStatus.Closed
                    || Model.Status == SaleOrderStatus.Rejected
                    || Model.Status == SaleOrderStatus.Invoiced);

            // Reached both when the status is null and when the status is still unprocessed.
            return true;
        }
    }

    public bool CanAddNewItems
    {
        get => Model.CanAddNewItems;
        // Writes to the model without marking the order changed. The same goes for
        // CanAddOnlyServicedItems.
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
            // The lock-override affordance is synced with the new value only when the value really
            // changes.
            if (SetProperty(() => IsDisplayOverrideBtnBlock, ref _isDisplayOverrideBtnBlock, value))
                SyncAccountLockOverrideAffordance(value);
        }
    }

    public bool IsOnHold
    {
        get
        {
            // A Hold status counts as on hold unless the customer hold info reports the account as
            // past due. A null CustomerHoldOnInfo counts as not past due, so Hold with no info
            // gives true. Any other status gives false.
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
                // IsOnHold and CanCreateRequestTooltip are computed properties, so they are raised
                // here explicitly when the hold status changes.
                RaisePropertyChanged(() => IsOnHold, false);
                RaisePropertyChanged(() => CanCreateRequestTooltip, false);

                // The customer summary's hold override is updated after the dependent properties
                // are raised.
                UpdateCustomerSummaryHoldOverride();
            }
        }
    }

    public SaleOrderInventoryStatus InventoryStatus
    {
        get => Model.InventoryStatus;
        // Stored on the model without marking the order changed.
        set => this.SetProperty(() => InventoryStatus, () => Model.InventoryStatus, Model, value);
    }

    public ObservableRangeCollection<TaxItemDto> TaxItems
    {
        get => _taxItems;
        set => this.SetProperty(() => TaxItems, ref _taxItems, value);
    }

    /// <summary>
    /// These flags pass the model's values straight through and raise nothing here, so a binding
    /// refreshes only when something else raises them.
    /// </summary>
    public bool CanDeleteOrder => Model.CanDelete;
    public bool CanCreateInvoice => Model.CanCreateInvoice;

    /// <summary>
    /// Creating the order needs CanCreateInvoice, plus customer approval only when acknowledgment
    /// is required. For example, CanCreateInvoice true, acknowledgment required and not approved
    /// gives false. With acknowledgment not required, the result is just CanCreateInvoice.
    /// </summary>
    public bool CanCreateSaleOrder => CanCreateInvoice && (!RequireCustomerAcknowledgment || IsApprovedByCustomer);
    public bool CanChangeEstimateType => Model.CanChangeEstimateType;
    public bool CanVoidOrder => Model.CanVoidOrder;
    public bool CanRejectOrder => Model.CanRejectOrder;
    public bool CanCompleteOrder => Model.CanCompleteOrder;
    public bool CanCloseOrder => Model.CanCloseOrder;

    // Stores the flag on the model and, on a real change, raises it and marks the order changed
    // like the order's other settings.
    private void OpenComparePricingOnProcessChanged(bool value)
    {
    if (this.SetProperty(() => OpenComparePricingOnProcess, () => Model.OpenComparePricingOnProcess, Model, value))
        IsChanged = true;
    }
}
