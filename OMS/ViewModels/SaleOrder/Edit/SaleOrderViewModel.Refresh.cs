/*
 * Reloads a sale order into the view model and handles rejecting an estimate and printing a tiny
 * label. RefreshAsync and OnSaleOrderPricesChanged both re-run _saleOrderInitManager.Init on this
 * instance between Wait() and Wait(false), with IsInitialized false during the init and set back
 * to true in finally. RejectEstimate confirms with the user, posts the action to the service,
 * broadcasts two messages and then reloads through RefreshData. RefreshLabels replaces Labels with
 * the label records matching the model's label ids.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Microsoft.VisualStudio.Threading;
using OMS.Core.Base;
using OMS.Core.Helpers;
using OMS.Domain.Base;
using OMS.Domain.Base.Interfaces;
using OMS.Domain.Models.Measurements;
using OMS.Domain.Models.SaleOrders;
using OMS.Domain.Models.Schedule.Common;
using OMS.Domain.Models.Schedule.Common.Interfaces;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Dictionaries.CustomField;
using OMS.Models.Shared.Dictionaries.Label;
using OMS.Models.Shared.Invoice;
using OMS.Models.Shared.Label;
using OMS.Models.Shared.Reports.SaleOrder;
using OMS.Models.Shared.WorkOrder;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Orders.SaleOrder;
using OMS.Shared.Common.Discount.Interfaces.Models;
using OMS.Shared.Common.Discount.Interfaces.Models.Order;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ActionsManager;
using OMS.Shared.Common.Models;
using OMS.UnitOfMeasure.Models;
using OMS.Utils.Exceptions;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.SaleOrder.Base;

namespace OMS.ViewModels.SaleOrder.Edit;

public partial class SaleOrderViewModel : BaseOrderWithCustomDataViewModel<SaleOrderModel, SaleOrderItemModel, SaleOrderItemViewModel>,
    ICustomerPaymentBasedViewModel,
    IPaymentBasedViewModel,
    IDiscountableOrderModel,
    IDiscountableOrder,
    IDiscountable,
    ICanAttachFileViewModel,
    ISaleOrderViewModel,
    IBaseViewModel,
    ICustomerHoldOrder,
    IContainsMarkerDetailedPanel,
    ISyncEntityViewModel,
    IIdModel,
    ICalculateOrderTotal,
    IInvoiceDetailedPanelParent,
    IAddFreightParentViewModel,
    IHandleEscOrder,
    IAskAndQuickSaveViewModel<SaleOrderModel>
{
    private async Task RejectEstimate()
    {
        try
        {
            var result = _messageDialog.Show("Are you sure you want to Reject order?", MessageType.Question, MessageBoxButton.YesNo);

            // On No the method returns inside the try, so the finally block still calls
            // Wait(false) even though Wait() was never called.
            if (result == MessageBoxResult.No)
            {
                return;
            }

            Wait();
            // Model.Id.Value throws if the order has no id, so only a saved order can be rejected.
            var actionModel = new ActionModel
            {
                ObjectId = Model.Id.Value,
                ActionType = (int)ActionType.RejectEstimate
            };
            await _saleOrderService.RejectEstimate(actionModel);
            // These messages and the reload run only after the service call completes; if it
            // throws, none of them happen.
            Messenger.Send(EventMessageTypes.EstimateRejected, Model.Id);
            Messenger.Send(EventMessageTypes.SaleOrderPrintOrPickTicket, Model.Id);
            await RefreshData();
        }
        finally
        {
            Wait(false);
        }
    }

    private async Task RefreshLabels()
    {
        // Labels without an id are skipped, and Take = int.MaxValue pulls every match in a single
        // page.
        var labels = await _labelService.Search(new LabelFilter
        {
            LabelIds = Model.Labels?.Where(x => x.Id.HasValue).Select(x => x.Id!.Value).ToArray(),
            Skip = 0,
            Take = int.MaxValue
        });

        // The collection is replaced as a whole rather than updated item by item.
        Labels = new ObservableCollection<LabelDto>(labels);
    }

    public async Task RefreshAsync()
    {
        try
        {
            SerialNumbers.Refresh();
            Wait();
            // IsInitialized is restored in finally, so it returns to true even when Init throws.
            IsInitialized = false;
            await _saleOrderInitManager.Init(this, Model.Id, null, false);

            // Location tags and the hold detail (account and order lock bars) load fire-and-forget.
            // The refresh does not wait for them, so Wait(false) can run before they finish, and
            // their failures are not seen here.
            InitLocationTags().Forget();
            LoadHoldDetailAsync().Forget();
            // Prices are compared again only when the compare panel is showing.
            if (IsSaleOrderComparePricesShowing)
            {
                _saleOrderComparePriceManager.ComparePrices();
            }
            ColumnSelector.Refresh();
        }
        finally
        {
            IsInitialized = true;
            // After a reload the view model reports no unsaved changes.
            IsChanged = false;
            Wait(false);
        }
    }

    /// <summary>
    /// Message handler for price changes: it ignores other orders' ids. Unlike RefreshAsync, it
    /// always re-runs the price comparison and leaves IsChanged as it was.
    /// </summary>
    private async Task OnSaleOrderPricesChanged(long? saleOrderId)
    {
        if (saleOrderId != Id)
        {
            return;
        }

        try
        {
            Wait();
            IsInitialized = false;
            await _saleOrderInitManager.Init(this, Model.Id, null, false);

            _saleOrderComparePriceManager.ComparePrices();
            ColumnSelector.Refresh();
        }
        finally
        {
            IsInitialized = true;
            Wait(false);
        }
    }

    /// <summary>
    /// Being async void, it returns nothing to the caller, so the caller cannot await it or catch
    /// its exceptions. Printing goes ahead only when CheckIsPrintedAndChanges returns true, and the
    /// print task is not awaited.
    /// </summary>
    public async void PrintTinyLabel()
    {
        if (!await CheckIsPrintedAndChanges())
        {
            return;
        }

        // The request takes its values from the view model's current properties, not from a fresh
        // load.
        _saleOrderPrintManager.PrintTinyLabel(new SaleOrderTinyLabelReportRequestModel
        {
            Barcode = Model.Barcode,
            Number = Number,
            SalesOrderDate = SalesOrderDate,
            CustomerId = SelectedCustomer?.Id,
            ShipmentDate = ShipmentDate
        }).Forget();
    }
}
