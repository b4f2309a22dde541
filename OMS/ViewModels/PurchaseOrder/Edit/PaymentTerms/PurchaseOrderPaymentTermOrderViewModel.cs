/*
 * Presents one order inside a purchase order's payment terms: its total, its split into a deposit
 * and a shipping payment, and what is paid and still due. InitializeInternal turns the model's
 * order lines into item view models. RecalculateDepositAndShippingAmounts re-derives both amounts
 * from OrderTotal and the deposit percent.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.PurchaseOrder;
using OMS.Utils;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Bill;
using OMS.Shared.Common.Helpers;
using OMS.Utils.Helpers.Messenger;
using Microsoft.VisualStudio.Threading;

namespace OMS.ViewModels.PurchaseOrder.Edit.PaymentTerms;

public class PurchaseOrderPaymentTermOrderViewModel 
    : EditViewModel<PurchaseOrderPaymentTermOrderDto>, IOrderPaymentTermViewModel
{
    private readonly ITransactionNavigationHelper _transactionNavigationHelper;
    
    private ObservableRangeCollection<PurchaseOrderPaymentTermOrderItemViewModel> _orderItems;
    private bool _isExpanded = true;

    public PurchaseOrderPaymentTermOrderViewModel(IValidationManager validationManager, ViewParams viewParams, 
        NavigationManager navigationManager, Messenger messenger, 
        ITransactionNavigationHelper transactionNavigationHelper) : 
        base(validationManager, viewParams, navigationManager, messenger)
    {
        _transactionNavigationHelper = transactionNavigationHelper;
    }

    public DelegateCommand OpenOrderCommand =>
        GetCommand(() => OpenOrderCommand, () => OpenOrder(OrderId, OrderType));

    /// <summary>
    /// Takes the clicked NameDto as its parameter and opens the record it names, by that record's
    /// id and business object type.
    /// </summary>
    public DelegateCommand OpenSLTCommand =>
        GetCommand<DelegateCommand, NameDto>(() => OpenSLTCommand, x => OpenOrder(x.Id, x.BusinessObjectType));

    public bool IsExpanded { get => _isExpanded; set { _isExpanded = value; RaisePropertyChanged(() => IsExpanded); } }
    public ObservableRangeCollection<PurchaseOrderPaymentTermOrderItemViewModel> OrderItems { get => _orderItems; set => _orderItems = value; }
    public long OrderId => Model.OrderId;
    public BusinessObjectType OrderType => Model.OrderType;
    public BillType? BillStatus => Model.BillStatus;
    public DateTime? OrderDate => Model.OrderDate;
    public string OrderNumber => Model.OrderNumber;
    public decimal OrderTotal { get => Model.OrderTotal; set { Model.OrderTotal = value; RaisePropertyChanged(() => OrderTotal); } }
    public decimal? DepositPaymentTermPercent { get => Model.DepositPaymentTermPercent; set { Model.DepositPaymentTermPercent = value; RaisePropertyChanged(() => DepositPaymentTermPercent); } }
    public decimal ShippingPaymentTermPercent => 100 - DepositPaymentTermPercent ?? 0;
    public decimal? DepositAmount { get => Model.DepositAmount; set => Model.DepositAmount = value; }
    public decimal DepositPaidAmount => Model.DepositPaidAmount;
    /// <summary>
    /// Lifted decimal arithmetic gives null when DepositAmount is null; for example, a deposit of
    /// 300 with 120 paid gives 180.
    /// </summary>
    public decimal? DepositAmountDue => DepositAmount - DepositPaidAmount;
    public decimal ShippingAmount { get => Model.ShippingAmount; set => Model.ShippingAmount = value; }
    public decimal ShippingPaidAmount => Model.ShippingPaidAmount;
    public decimal ShippingDue => ShippingAmount - ShippingPaidAmount;
    public decimal TotalPayment => DepositPaidAmount + ShippingPaidAmount;
    /// <summary>
    /// A null deposit due counts as 0 here, so with no deposit the total due equals the shipping
    /// due.
    /// </summary>
    public decimal TotalDue => DepositAmountDue.GetValueOrDefault() + ShippingDue;
    
    public IList<NameDto> SLTs => Model.SLTs;

    /// <summary>
    /// Recomputes both amounts; for example, a total of 1000 at 30% gives a rounded deposit of 300
    /// and shipping of 700. With no percent the deposit becomes null and shipping takes the whole
    /// total. The OrderTotal and percent setters do not call this.
    /// </summary>
    public void RecalculateDepositAndShippingAmounts()
    {
        DepositAmount = DepositPaymentTermPercent == null
            ? null
            : RoundHelper.RoundTotal(OrderTotal * (DepositPaymentTermPercent.Value / 100), MidpointRounding.AwayFromZero);
        ShippingAmount = OrderTotal - (DepositAmount ?? 0);

        // Neither amount setter raises a change, so only TotalDue is announced here.
        RaisePropertyChanged(() => TotalDue, false, true);
    }

    protected override async Task<bool> InitializeInternal()
    {
        await base.InitializeInternal();

        // A null list becomes empty so the loop below and later readers of Model.OrderItems can
        // rely on it.
        if (Model.OrderItems == null)
        {
            Model.OrderItems = new List<OrderPaymentTermOrderItemDto>();
        }

        var paymentTermOrdersViewModels = new List<PurchaseOrderPaymentTermOrderItemViewModel>();
        var initializeTasks = new List<Task>();
        foreach (var item in Model.OrderItems)
        {
            // Each line gets its own container-resolved view model, and Model is set before
            // Initialize so initialization sees the line.
            var itemViewModel = DependencyLocatorBase.DependencyContainer.Resolve<PurchaseOrderPaymentTermOrderItemViewModel>();
            itemViewModel.Model = item;
            initializeTasks.Add(itemViewModel.Initialize());
            paymentTermOrdersViewModels.Add(itemViewModel);
        }
        // The lines initialize concurrently; the collection is built only after all of them
        // finish, and its setter raises no change notification.
        await Task.WhenAll(initializeTasks);
        OrderItems = new ObservableRangeCollection<PurchaseOrderPaymentTermOrderItemViewModel>(paymentTermOrdersViewModels);

        return true;
    }

    private void OpenOrder(long? orderId, BusinessObjectType orderType)
    {
        // Forget starts the navigation without awaiting it, so the command returns at once.
        _transactionNavigationHelper
            .OpenTransaction(orderType, orderId)
            .Forget();
    }
}
