/*
 * Presents one order linked to a sale order's payment terms: its lines, the split between deposit
 * and shipping, paid and due amounts, and commands that open the order or one of its invoices.
 * InitializeInternal wraps the model's line DTOs. AddItem then creates lines for sale order items
 * that have none, and UpdateAmounts refreshes the lines that match. Both reset OrderTotal to the
 * sum of line amounts plus tax. RecalculateDepositAndShippingAmounts reads that total, so it
 * belongs after them. It splits the total by the deposit percent and shifts paid money from
 * shipping to deposit when shipping is overpaid.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.SaleOrder.OrderPaymentTerm;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Dictionaries;
using OMS.Shared.Common.Enums.Invoice;
using OMS.Shared.Common.Enums.ShipOrders;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Helpers;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.SaleOrder.Edit.PaymentTerms;

public class SaleOrderPaymentTermOrderViewModel : EditViewModel<SaleOrderPaymentTermOrderDto>, IOrderPaymentTermViewModel
{
    private readonly ITransactionNavigationHelper _transactionNavigationHelper;

    /// <summary>
    /// UpdateAmounts reads the parent's items, related orders and tax rate, and AddItem reads its
    /// tax rate for taxable items, so the parent must be set first.
    /// </summary>
    private WeakReferenceEx<SaleOrderViewModel> _parentViewModel = null!;
    /// <summary>
    /// Stays null until InitializeInternal assigns it.
    /// </summary>
    private ObservableRangeCollection<SaleOrderPaymentTermOrderItemViewModel> _orderItems = null!;
    private bool _isExpanded = true;

    public SaleOrderPaymentTermOrderViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger,
        ITransactionNavigationHelper transactionNavigationHelper) : base(validationManager, viewParams, navigationManager, messenger)
    {
        _transactionNavigationHelper = transactionNavigationHelper;
    }

    public DelegateCommand OpenOrderCommand => GetCommand(() => OpenOrderCommand, OpenOrder);

    public DelegateCommand OpenInvoiceCommand => GetCommand(() => OpenInvoiceCommand, OpenInvoice);

    public SaleOrderViewModel ParentViewModel
    {
        get => _parentViewModel?.Target!;
        set => _parentViewModel = new WeakReferenceEx<SaleOrderViewModel>(value);
    }

    public bool IsExpanded
    {
        get => _isExpanded;
        set => SetProperty(() => IsExpanded, ref _isExpanded, value);
    }

    public ObservableRangeCollection<SaleOrderPaymentTermOrderItemViewModel> OrderItems
    {
        get => _orderItems;
    }

    public long OrderId
    {
        get => Model.OrderId;
    }

    public BusinessObjectType OrderType
    {
        get => Model.OrderType;
    }

    public InvoiceType? InvoiceStatus
    {
        get => Model.InvoiceStatus;
    }

    public ShipOrderStatus? ShipOrderStatus
    {
        get => Model.ShipOrderStatus;
    }

    public DateTime? OrderDate
    {
        get => Model.OrderDate;
    }

    public string OrderNumber
    {
        get => Model.OrderNumber;
    }

    public IList<NameDto> Invoices
    {
        get => Model.Invoices;
    }

    public decimal OrderTotal
    {
        get => Model.OrderTotal;
        set => Model.OrderTotal = value;
    }

    public decimal? DepositPaymentTermPercent
    {
        get => Model.DepositPaymentTermPercent;
        set => Model.DepositPaymentTermPercent = value;
    }

    public decimal ShippingPaymentTermPercent
    {
        // The remainder after the deposit percent. A null deposit percent gives 100, and 30 gives
        // 70.
        get => 100 - DepositPaymentTermPercent.GetValueOrDefault(0);
    }

    public decimal? DepositAmount
    {
        get => Model.DepositAmount;
    }

    public decimal DepositPaidAmount
    {
        get => Model.DepositPaidAmount;
        set => Model.DepositPaidAmount = value;
    }

    public decimal ActualDepositPaidAmount
    {
        get => Model.ActualDepositPaidAmount;
    }

    public decimal? ActualDepositAmountDue
    {
        get
        {
            // Uses the model's actual paid amount, while DepositAmountDue uses the editable
            // DepositPaidAmount. A null DepositAmount gives null. For example, deposit 300 with
            // 100 actually paid gives 200.
            var depositAmount = DepositAmount;
            var depositActualPaid = ActualDepositPaidAmount;
            return depositAmount - depositActualPaid;
        }
    }

    public decimal? DepositAmountDue
    {
        get
        {
            var depositAmount = DepositAmount;
            var depositPaid = DepositPaidAmount;
            return depositAmount - depositPaid;
        }
    }

    public decimal ShippingAmount
    {
        get => Model.ShippingAmount;
    }

    public decimal ShippingPaidAmount
    {
        get => Model.ShippingPaidAmount;
        set => Model.ShippingPaidAmount = value;
    }

    public decimal ActualShippingPaidAmount
    {
        get => Model.ActualShippingPaidAmount;
    }

    public decimal ActualShippingDue
    {
        // Negative when shipping is overpaid.
        get => ShippingAmount - ActualShippingPaidAmount;
    }

    public decimal ShippingDue
    {
        get => ShippingAmount - ShippingPaidAmount;
    }

    public decimal TotalPayment
    {
        get => DepositPaidAmount + ShippingPaidAmount;
    }

    public decimal ActualTotalPaymentAmount
    {
        get => Model.ActualTotalPaymentAmount;
    }

    public decimal TotalDue
    {
        // A null deposit due counts as zero. For example, 200 deposit due plus 500 shipping due
        // gives 700.
        get => DepositAmountDue.GetValueOrDefault() + ShippingDue;
    }

    public decimal ActualTotalDue
    {
        get => ActualDepositAmountDue.GetValueOrDefault() + ActualShippingDue;
    }

    public void UpdateAmounts(IList<SaleOrderItemViewModel> saleOrderItems)
    {
        saleOrderItems = saleOrderItems.Where(x => x.SelectedItemShortModel != null).ToList();
        // Matches on the saved id when the sale order item has one, or on the internal unique id.
        // With && binding tighter than ||, a unique-id match counts even when the saved ids
        // differ.
        bool CompareItems(SaleOrderPaymentTermOrderItemViewModel vm, SaleOrderItemViewModel soiVM) => soiVM.Id != null && soiVM.Id == vm.SaleOrderItemId || vm.UniqueId == soiVM.Model.InternalUniqueId;

        // Only lines that WhereInBy pairs with a passed item are touched. Each line is looked up
        // again among the parent's items and dropped if the parent no longer has a match.
        var seasonOrderItemsForRemove = OrderItems.WhereInBy(saleOrderItems, CompareItems).ToList();
        foreach (var orderItem in seasonOrderItemsForRemove)
        {
            var saleOrderItem = ParentViewModel.OrderItems.FirstOrDefault(x => CompareItems(orderItem, x));
            if (saleOrderItem == null)
            {
                OrderItems.Remove(orderItem);
                continue;
            }

            orderItem.Rate = saleOrderItem.Rate ?? 0;
            orderItem.DiscountRate = saleOrderItem.DiscountRate;
            orderItem.UnitOfMeasure = saleOrderItem.SelectedUnitOfMeasure;
            orderItem.Model.UnitOfMeasureId = saleOrderItem.SelectedUnitOfMeasure?.Id;

            // The related payment term orders that hold a line for this sale order item, in the
            // parent's order.
            var otherPaymentOrders = ParentViewModel.RelatedPaymentTermOrders
                .Where(order => order.OrderItems.Any(x => CompareItems(x, saleOrderItem)))
                .ToList();

            // Quantity is recalculated in three cases: this is the original ship order and it is
            // neither fulfilled nor partially fulfilled, or only one related order exists, or this
            // is the first related order holding the item.
            if (Model.IsOriginalShipOrder && ShipOrderStatus != Shared.Common.Enums.ShipOrders.ShipOrderStatus.Fulfilled
                                          && ShipOrderStatus != Shared.Common.Enums.ShipOrders.ShipOrderStatus.FulfilledPartially
                || ParentViewModel.RelatedPaymentTermOrders.Count == 1 || otherPaymentOrders.IndexOf(this) == 0)
            {
                // This line keeps its actual quantity and also takes the part of the ordered
                // quantity that no related order has actually used. For example, ordered 10,
                // matching actual quantities 2 here and 3 elsewhere (sum 5): 2 + (10 - 5) = 7.
                orderItem.Qty = orderItem.Model.ActualQty + (saleOrderItem.Ordered.GetValueOrDefault()
                                                             - ParentViewModel.RelatedPaymentTermOrders.SelectMany(x => x.OrderItems)
                                                                 .Where(x => CompareItems(x, saleOrderItem)).Sum(x => x.Model.ActualQty));
            }

            // A missing or non-taxable tax code clears the tax rate. Otherwise the item's own tax
            // rate overrides the parent's. DiscountTaxable is copied only in the taxable branch.
            if (saleOrderItem.SelectedTaxCode == null ||
                saleOrderItem.SelectedTaxCode.Type == TaxCodeType.NonTaxable)
            {
                orderItem.TaxRate = null;
            }
            else
            {
                orderItem.DiscountTaxable = saleOrderItem.DiscountTaxable;
                var taxRate = ParentViewModel.TaxRate;
                if (saleOrderItem.Model.TaxItem != null)
                {
                    taxRate = saleOrderItem.Model.TaxItem.TaxRate;
                }

                orderItem.TaxRate = taxRate;
            }

            orderItem.CalculateAmount();
            orderItem.CalculateTax();
        }

        // Sums every line, not just the refreshed ones, and counts missing tax as zero.
        Model.OrderTotal = OrderItems.Sum(x =>
            x.Amount + x.TaxAmount.GetValueOrDefault());
    }

    public void AddItem(IList<SaleOrderItemViewModel> saleOrderItems)
    {
        saleOrderItems = saleOrderItems.Where(x => x.SelectedItemShortModel != null).ToList();
        // Unlike UpdateAmounts, an unsaved item (null Id) matches only by internal unique id and a
        // saved item only by saved id.
        bool CompareItems(SaleOrderPaymentTermOrderItemViewModel vm, SaleOrderItemViewModel soiVM) =>
            soiVM.Id == null ? vm.UniqueId == soiVM.Model.InternalUniqueId : soiVM.Id == vm.SaleOrderItemId;

        // Only items with no matching line get a new line.
        var seasonOrderItemsForAdd = saleOrderItems.WhereNotInBy(OrderItems, (soi, vm) => CompareItems(vm, soi));
        foreach (var soi in seasonOrderItemsForAdd)
        {
            var item = DependencyLocatorBase.Resolve<SaleOrderPaymentTermOrderItemViewModel>();
            // SaleOrderItemId is null for unsaved items, so UniqueId is also set to let later
            // matching find this line.
            item.Model = new CustomerOrderPaymentTermOrderItemDto
            {
                Description = soi.Descriptions?.FirstOrDefault(x => x.ShowAsDefault)?.Text,
                ItemName = soi.SelectedItemShortModel?.Name,
                SaleOrderItemId = soi.Id,
                UnitOfMeasureId = soi.SelectedUnitOfMeasure?.Id,
                UnitOfMeasure = soi.SelectedUnitOfMeasure
            };
            item.Rate = soi.Rate ?? 0;
            item.DiscountRate = soi.DiscountRate;
            // A missing ordered quantity becomes 1 and a missing rate becomes 0.
            item.Qty = soi.Ordered ?? 1;
            item.UniqueId = soi.Model.InternalUniqueId;
            
            if (soi.SelectedTaxCode == null ||
                soi.SelectedTaxCode.Type == TaxCodeType.NonTaxable)
            {
                item.TaxRate = null;
            }
            else
            {
                item.DiscountTaxable = soi.DiscountTaxable;
                var taxRate = ParentViewModel.TaxRate;
                if (soi.Model.TaxItem != null)
                {
                    taxRate = soi.Model.TaxItem.TaxRate;
                }

                item.TaxRate = taxRate;
            }

            item.CalculateAmount();
            item.CalculateTax();

            OrderItems.Add(item);
        }

        Model.OrderTotal = OrderItems.Sum(x => x.Amount + x.TaxAmount.GetValueOrDefault());
    }

    public void RecalculateDepositAndShippingAmounts()
    {
        // Shipping takes the remainder, so deposit plus shipping always equals OrderTotal. For
        // example, total 1000 at 33% gives a deposit of 330 (rounded with RoundTotal) and shipping
        // of 670. A null percent leaves the deposit null and puts the full total on shipping.
        Model.DepositAmount = DepositPaymentTermPercent == null ? null : (OrderTotal * (DepositPaymentTermPercent.Value / 100)).RoundTotal();
        Model.ShippingAmount = OrderTotal - DepositAmount.GetValueOrDefault();

        // A smaller shipping amount can fall below what was already paid toward it, so the paid
        // amounts are rebalanced before TotalDue is announced.
        TryFixAmounts();
        RaisePropertyChanged(() => TotalDue, false, true);
    }

    public void TryFixAmounts()
    {
        // When shipping is overpaid and deposit is still owed, the smaller of the two amounts
        // moves from shipping paid to deposit paid, so total paid stays the same. For example,
        // shipping 600 paid 700 (due -100) with deposit due 40 moves 40, leaving shipping paid
        // 660.
        if (ShippingDue < 0)
        {
            if (DepositAmountDue > 0)
            {
                var shippingDifference = Math.Abs(ShippingDue);
                var depositDifference = Math.Min(shippingDifference, DepositAmountDue.GetValueOrDefault());
                Model.DepositPaidAmount += depositDifference;
                Model.ShippingPaidAmount -= depositDifference;
            }
        }
    }

    #region Initizlize

    protected override async Task<bool> InitializeInternal()
    {
        await base.InitializeInternal();

        // Gives the loop an empty list when the model has no lines.
        Model.OrderItems ??= new List<CustomerOrderPaymentTermOrderItemDto>();

        var orderItems = new List<SaleOrderPaymentTermOrderItemViewModel>();
        foreach (var poi in Model.OrderItems)
        {
            var item = DependencyLocatorBase.DependencyContainer.Resolve<SaleOrderPaymentTermOrderItemViewModel>();
            item.Model = poi;
            orderItems.Add(item);
        }

        // All wrapped lines are placed in the collection in one step.
        _orderItems = new ObservableRangeCollection<SaleOrderPaymentTermOrderItemViewModel>(orderItems);

        return true;
    }

    #endregion Initizlize

    #region Methods Helpers

    private void OpenOrder()
    {
        // Forget starts the navigation without awaiting it.
        _transactionNavigationHelper.OpenTransaction(OrderType, OrderId).Forget();
    }

    private void OpenInvoice(NameDto? model)
    {
        // A missing invoice or invoice id does nothing. Otherwise the id is opened as an invoice
        // transaction.
        if (model?.Id == null)
        {
            return;
        }

        _transactionNavigationHelper.OpenTransaction(Shared.Common.Enums.BusinessObjectType.Invoice, model.Id).Forget();
    }

    #endregion Methods Helpers
}
