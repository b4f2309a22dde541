/*
 * Computes the balance totals of a split-shipping sale order from its parent's items, then splits
 * that total into a deposit row and a shipping row scaled from the original ship order, and fills
 * in paid and due amounts from the parent's payment panel. InitData subscribes to the payment
 * panel's TotalChanged and refreshes; ClearDataInternal removes that same handler. Each refresh
 * runs CalculateTotalAmount first, because Total feeds Coefficient and the shipping amount. It
 * then runs UpdatePaymentTermTransactionInfo, which sets amounts, then paid amounts, then due
 * amounts, in that order. The due amount is pushed back to the parent's payment panel as its
 * override.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Utils;
using OMS.Shared.Common;
using OMS.Shared.Common.Discount.Data.Models;
using OMS.Shared.Common.Discount.Interfaces;
using OMS.Shared.Common.Helpers;
using OMS.Domain.Models.Payment;
using OMS.Models.Shared.OrderPaymentTerm;
using OMS.Utils;
using OMS.ViewModels.Commission.DetailedPanels.Models;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.Core.Validation;
using OMS.Domain.Models.Payment.EventArgs;
using OMS.ViewModels.SaleOrder.Edit;
using OMS.ViewModels.SaleOrder.Edit.PaymentTerms;
using OMS.ViewModels.SaleOrder.Managers.Models;
using OMS.ViewModels.TransactionPanel;


namespace OMS.ViewModels.Commission.DetailedPanels
{
    public class SaleOrderSplitShippingBalancePanelViewModel : DetailedPanelViewModel
    {
        private readonly IDiscountManager _discountManager;
        private readonly ViewModels.SaleOrder.Managers.Core.SaleOrderCalculateManager _saleOrderCalculateManager;

        /// <summary>
        /// Held as a weak reference, so this panel does not keep the sale order view model
        /// reachable; the getter returns null if no parent was set or it has been collected.
        /// </summary>
        private WeakReferenceEx<SaleOrderViewModel> _parentViewModel;
        private TransactionOrderPaymentTermSettingsViewModel _orderPaymentTermSettings;
        private DeliveryTotalsViewModel _deliveryTotals;

        private decimal _subTotal;
        private decimal _total;
        private decimal _invoiceAmount;
        private decimal _taxAmount;
        /// <summary>
        /// Null means there is no line to show: for items, when the totals model has no discount;
        /// for the order, when the parent has no discount rate.
        /// </summary>
        private decimal? _itemsDiscountAmount;
        private decimal? _discountAmount;

        public SaleOrderSplitShippingBalancePanelViewModel(
            IValidationManager validationManager,
            ViewParams viewParams,
            ViewModels.Core.Navigation.NavigationManager navigationManager,
            Utils.Helpers.Messenger.Messenger messenger,
            IDiscountManager discountManager,
            ViewModels.SaleOrder.Managers.Core.SaleOrderCalculateManager saleOrderCalculateManager)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            _discountManager = discountManager;
            _saleOrderCalculateManager = saleOrderCalculateManager;
        }

        public SaleOrderViewModel ParentViewModel
        {
            get { return _parentViewModel?.Target; }
            set { _parentViewModel = new WeakReferenceEx<SaleOrderViewModel>(value); }
        }
        
        public TransactionOrderPaymentTermSettingsViewModel OrderPaymentTermSettings
        {
            get { return _orderPaymentTermSettings; }
            private set
            {
                _orderPaymentTermSettings = value;
                RaisePropertyChanged(() => OrderPaymentTermSettings);
            }
        }

        public DeliveryTotalsViewModel DeliveryTotals
        {
            get { return _deliveryTotals; }
            private set
            {
                _deliveryTotals = value;
                RaisePropertyChanged(() => DeliveryTotals);
            }
        }

        public decimal SubTotal
        {
            get { return _subTotal; }
            private set
            {
                _subTotal = value;
                RaisePropertyChanged(() => SubTotal);
            }
        }

        public decimal Total
        {
            get { return _total; }
            private set
            {
                _total = value;
                RaisePropertyChanged(() => Total);
            }
        }

        public decimal InvoiceAmount
        {
            get { return _invoiceAmount; }
            private set
            {
                _invoiceAmount = value;
                RaisePropertyChanged(() => InvoiceAmount);
            }
        }

        public decimal TaxAmount
        {
            get { return _taxAmount; }
            private set
            {
                _taxAmount = value;
                RaisePropertyChanged(() => TaxAmount);
            }
        }

        public decimal? ItemsDiscountAmount
        {
            get
            {
                return _itemsDiscountAmount;
            }
            private set
            {
                _itemsDiscountAmount = value;
                RaisePropertyChanged(() => ItemsDiscountAmount);
            }
        }

        public decimal? DiscountAmount
        {
            get
            {
                return _discountAmount;
            }
            private set
            {
                _discountAmount = value;
                RaisePropertyChanged(() => DiscountAmount);
            }
        }
        
        /// <summary>
        /// Sums PaidAmount over every payment-term row, counting a missing value as 0, and is 0
        /// when there are no settings or no rows; it is computed, so callers raise its change
        /// notice by hand.
        /// </summary>
        public decimal TotalPayments
        {
            get { return OrderPaymentTermSettings?.Items?.Sum(x => x.PaidAmount.GetValueOrDefault()) ?? 0; }
        }

        /// <summary>
        /// Sums DepositDue over every row, with the same defaults as TotalPayments; it is notified
        /// by hand after UpdateAmountDue and CalculateTotalAmount.
        /// </summary>
        public decimal AmountDue
        {
            get { return OrderPaymentTermSettings?.Items?.Sum(x => x.DepositDue.GetValueOrDefault()) ?? 0; }
        }

        public bool ShowTax
        {
            get { return ParentViewModel.ShowTax; }
        }
        
        /// <summary>
        /// Set by UpdatePaymentTermTransactionInfo to the first related order whose model is
        /// flagged as the original ship order.
        /// </summary>
        public SaleOrderPaymentTermOrderViewModel OriginalPaymentTermShipOrder { get; set; }
        
        /// <summary>
        /// Share of the original ship order's total that this order carries, e.g. Total 250 and
        /// original OrderTotal 1000 give 0.25; it is 0 with no original order or a zero original
        /// total, which also avoids dividing by zero.
        /// </summary>
        public decimal Coefficient
        {
            get
            {
                if (OriginalPaymentTermShipOrder == null
                    || OriginalPaymentTermShipOrder.OrderTotal == 0)
                {
                    return 0;
                }

                return Total / OriginalPaymentTermShipOrder.OrderTotal;
            }
        }
        
        /// <summary>
        /// Subscribing before the first refresh makes any later payment total change rerun
        /// UpdatePayments; ClearDataInternal removes the same handler.
        /// </summary>
        protected override Task InitData(object param)
        {
            ParentViewModel.PaymentPanel.PaymentViewModel.TotalChanged.Add(UpdatePayments);

            return RefreshData();
        }

        /// <summary>
        /// Order matters: CalculateTotalAmount sets Total, and the payment-term step reads it
        /// through Coefficient and the shipping amount.
        /// </summary>
        protected override async Task RefreshDataInternal(bool externalRefresh = false)
        {
            await CalculateTotalAmount();
            await UpdatePaymentTermTransactionInfo();
        }

        protected override void ClearDataInternal()
        {
            ParentViewModel.PaymentPanel.PaymentViewModel.TotalChanged.Remove(UpdatePayments);
        }

        /// <summary>
        /// Event arguments are ignored; paid amounts are recomputed from the panel's current totals
        /// and due amounts follow, since isInit is false.
        /// </summary>
        protected void UpdatePayments(object sender, PaymentTotalChangedEventArgs model)
        {
            UpdatePaymentsInternal(false);
        }

        /// <summary>
        /// Needs both rows: the first row marked IsDeposit and the first row not marked; with
        /// either missing, nothing changes.
        /// </summary>
        protected void UpdatePaymentsInternal(bool isInit)
        {
            if (OrderPaymentTermSettings?.Items == null || OrderPaymentTermSettings.Items.Count == 0)
            {
                return;
            }

            var depositPaymentTermItem = OrderPaymentTermSettings.Items.FirstOrDefault(x => x.IsDeposit);
            var shippingPaymentTermItem = OrderPaymentTermSettings.Items.FirstOrDefault(x => !x.IsDeposit);
            
            if (depositPaymentTermItem == null || shippingPaymentTermItem == null)
            {
                return;
            }

            // Part of the original order's paid deposit and shipping carried over to this order by
            // Coefficient, e.g. 400 deposit paid times 0.25 gives 100, rounded away from zero.
            var paidDeposit = RoundHelper.RoundTotal(
                OriginalPaymentTermShipOrder.ActualDepositPaidAmount * Coefficient, MidpointRounding.AwayFromZero); 
                
            var paidShipping = RoundHelper.RoundTotal(
                OriginalPaymentTermShipOrder.ActualShippingPaidAmount * Coefficient, MidpointRounding.AwayFromZero);
            
            // Card charge surcharge is taken out of the panel's payment total, so only payments
            // toward the order itself are spread over the rows.
            var allPayments = ParentViewModel.PaymentPanel.PaymentViewModel.TotalPayments 
                              - ParentViewModel.PaymentPanel.PaymentViewModel.RealCashCreditCardChargeAmount;
            // Payments already counted on the related orders are subtracted; what remains is what
            // this order's rows can absorb.
            var previousPayments = ParentViewModel.RelatedPaymentTermOrders?.Sum(x => x.ActualTotalPaymentAmount) ?? 0;
            
            var currentPayments = allPayments - previousPayments;
            
            // Current payments fill the deposit first, capped at its unpaid part, and the rest
            // goes to shipping, also capped. Example: deposit Amount 150, paidDeposit 100,
            // currentPayments 80 gives 50 to the deposit (paid 150), then shipping gets min(30,
            // shipping Amount minus paidShipping).
            var paidDepositFromCurrentPayments = Math.Min(currentPayments, depositPaymentTermItem.Amount - paidDeposit);
            depositPaymentTermItem.PaidAmount = paidDeposit + paidDepositFromCurrentPayments;
            
            var paidShippingFromCurrentPayments = Math.Min(currentPayments - paidDepositFromCurrentPayments, 
                shippingPaymentTermItem.Amount - paidShipping);
            shippingPaymentTermItem.PaidAmount = paidShipping + paidShippingFromCurrentPayments;
            
            // TotalPayments is computed from the rows, so the view is told to reread it.
            RaisePropertyChanged(() => TotalPayments);

            // Effect of UpdatePaymentsInternal() on UpdateAmountDue()
            if (!isInit)
            {
                UpdateAmountDue();
            }
        }
        
        /// <summary>
        /// Deposit is the original deposit scaled by Coefficient and rounded, or 0 when the
        /// original has none; shipping takes the remainder, so the two always sum to Total.
        /// Example: Total 250, original deposit 300, Coefficient 0.25 gives deposit 75 and shipping
        /// 175.
        /// </summary>
        private void UpdatePaymentTermAmounts(bool isInit)
        {
            if (OrderPaymentTermSettings?.Items == null || OrderPaymentTermSettings.Items.Count == 0)
            {
                return;
            }

            var depositPaymentTermItem = OrderPaymentTermSettings.Items.FirstOrDefault(x => x.IsDeposit);
            var shippingPaymentTermItem = OrderPaymentTermSettings.Items.FirstOrDefault(x => !x.IsDeposit);
            
            if (depositPaymentTermItem == null || shippingPaymentTermItem == null)
            {
                return;
            }
            
            depositPaymentTermItem.Amount = OriginalPaymentTermShipOrder.DepositAmount != null
                ? RoundHelper.RoundTotal(OriginalPaymentTermShipOrder.DepositAmount.Value * Coefficient, MidpointRounding.AwayFromZero)
                : 0;
            shippingPaymentTermItem.Amount = Total - depositPaymentTermItem.Amount;
            
            if (!isInit)
            {
                UpdateAmountDue();
            }
        }

        /// <summary>
        /// Due per row is Amount minus PaidAmount, a missing paid amount counting as 0; it depends
        /// on both earlier steps having run.
        /// </summary>
        private void UpdateAmountDue()
        {
            if (OrderPaymentTermSettings?.Items == null || OrderPaymentTermSettings.Items.Count == 0)
            {
                return;
            }

            var depositPaymentTermItem = OrderPaymentTermSettings.Items.FirstOrDefault(x => x.IsDeposit);
            var shippingPaymentTermItem = OrderPaymentTermSettings.Items.FirstOrDefault(x => !x.IsDeposit);
            
            if (depositPaymentTermItem == null || shippingPaymentTermItem == null)
            {
                return;
            }
            
            depositPaymentTermItem.DepositDue = depositPaymentTermItem.Amount - (depositPaymentTermItem.PaidAmount ?? 0);
            shippingPaymentTermItem.DepositDue = shippingPaymentTermItem.Amount - (shippingPaymentTermItem.PaidAmount ?? 0);

            // While the order is split shipping and the deposit still has a positive due, the
            // payment panel is asked for the deposit due; otherwise it gets the shipping due, e.g.
            // a fully paid deposit makes the panel show the shipping balance.
            if (ParentViewModel.PaymentPanel != null)
            {
                if (depositPaymentTermItem.DepositDue > 0 && ParentViewModel.SplitShipping)
                {
                    ParentViewModel.PaymentPanel.OverrideDueAmount = depositPaymentTermItem.DepositDue;
                }
                else
                {
                    ParentViewModel.PaymentPanel.OverrideDueAmount = shippingPaymentTermItem.DepositDue;
                }
            }
            
            RaisePropertyChanged(() => AmountDue);
        }

        /// <summary>
        /// Returns without changes when the parent has no payment-term settings or no related order
        /// is the original ship order, leaving rows and amounts as they were.
        /// </summary>
        private async Task UpdatePaymentTermTransactionInfo()
        {
            if (ParentViewModel?.SaleOrderPaymentTermSettings == null)
            {
                return;
            }

            OriginalPaymentTermShipOrder = ParentViewModel.RelatedPaymentTermOrders
                ?.FirstOrDefault(x => x.Model.IsOriginalShipOrder);

            if (OriginalPaymentTermShipOrder == null)
            {
                return;
            }
            
            // Rows are built only on the first pass: the settings view model and one row per
            // settings item are resolved from the container, each Initialize is awaited before its
            // Model is set, and later refreshes reuse these rows and only recompute their amounts.
            if (OrderPaymentTermSettings == null)
            {
                var orderPaymentTermSettings = Core.Locators.DependencyLocatorBase.DependencyContainer
                    .Resolve<TransactionOrderPaymentTermSettingsViewModel>();
                await orderPaymentTermSettings.Initialize();
                orderPaymentTermSettings.Model = ParentViewModel.SaleOrderPaymentTermSettings;
                orderPaymentTermSettings.Items = new ObservableRangeCollection<TransactionOrderPaymentTermSettingsViewModelItem>();
                // Assigned while the collection is still empty; rows added afterwards reach the
                // view through the observable collection rather than this property's change
                // notice.
                OrderPaymentTermSettings = orderPaymentTermSettings;

                foreach (OrderPaymentTermSettingItemDto item in ParentViewModel.SaleOrderPaymentTermSettings.Items)
                {
                    var itemVm = Core.Locators.DependencyLocatorBase.DependencyContainer
                        .Resolve<TransactionOrderPaymentTermSettingsViewModelItem>();
                    await itemVm.Initialize();
                    itemVm.Model = item;
                    
                    OrderPaymentTermSettings.Items.Add(itemVm);
                }
            }

            // Amounts come first because the paid caps read them, then paid amounts; isInit true
            // stops both from computing dues, which happens once afterwards.
            UpdatePaymentTermAmounts(true);
            UpdatePaymentsInternal(true);
            // Effect of UpdatePaymentsInternal() on UpdateAmountDue() is rejected by parameter inside UpdatePaymentsInternal().
            UpdateAmountDue();
        }

        private async Task CalculateTotalAmount()
        {
            if (ParentViewModel == null)
            {
                return;
            }

            // All totals come from the parent's current order items through the calculate manager;
            // only subtotal and discount are rounded here, the raw tax is kept for the discount
            // step.
            SaleOrderTotalDataModel totalsModel = _saleOrderCalculateManager
                .CalculateSplitShippingBalanceData(ParentViewModel.OrderItems);

            decimal subTotal = totalsModel.SubTotalAmount;
            decimal taxAmount = totalsModel.TaxAmount;
            decimal discountAmount;
            
            SubTotal = RoundHelper.RoundTotal(subTotal, MidpointRounding.AwayFromZero);
            ItemsDiscountAmount = totalsModel.DiscountAmount.HasValue
                ? RoundHelper.RoundTotal(totalsModel.DiscountAmount.Value, MidpointRounding.AwayFromZero)
                : (decimal?)null;
            
            // The order discount is worked on the rounded SubTotal; the discount manager writes
            // the resulting amount back onto the model it is given.
            if (ParentViewModel.DiscountRate.HasValue)
            {
                var discountableOrder = new DiscountableOrderModel
                {
                    SubTotal = SubTotal,
                    DiscountRate = ParentViewModel.DiscountRate,
                    DiscountTaxable = ParentViewModel.DiscountTaxable
                };
                
                _discountManager.RecalculateDiscountAmount(discountableOrder);
                
                DiscountAmount = discountableOrder.DiscountAmount;
            }
            else
            {
                DiscountAmount = null;
            }

            // A taxable discount also cuts tax by the same rate, e.g. rate 10 and tax 20 remove 2,
            // leaving TaxAmount 18.
            discountAmount = ParentViewModel.DiscountRate.HasValue && ParentViewModel.DiscountTaxable ? (ParentViewModel.DiscountRate.Value / 100 * taxAmount) : 0;
            TaxAmount = RoundHelper.RoundTotal(taxAmount - discountAmount, MidpointRounding.AwayFromZero); 
            
            // Total is SubTotal minus the order discount plus tax, e.g. 200 minus 20 plus 18 gives
            // 198; InvoiceAmount gets the same value.
            decimal amount = SubTotal;
            if (DiscountAmount.HasValue)
            {
                amount -= DiscountAmount.Value;
            }
            amount += TaxAmount;
            InvoiceAmount = Total = amount;
            
            RaisePropertyChanged(() => AmountDue);
            
            // Delivery totals view model is resolved and initialized once, then refilled on each
            // refresh.
            if (DeliveryTotals == null)
            {
                DeliveryTotals = Core.Locators.DependencyLocatorBase.DependencyContainer.Resolve<DeliveryTotalsViewModel>();
                await DeliveryTotals.Initialize();
            }
            
            DeliveryTotals.TotalQty = totalsModel.Qty;
            DeliveryTotals.TotalSku = totalsModel.TotalSku;
            DeliveryTotals.TotalAmount = Total;
            // Weight is rounded with the weight rule, not the money rule, and a missing pallet
            // count shows as 0.
            DeliveryTotals.TotalWeight = RoundHelper.RoundWeight(totalsModel.TotalWeight, MidpointRounding.AwayFromZero);
            DeliveryTotals.TotalCases = totalsModel.NumOfCases;
            DeliveryTotals.TotalPallets = totalsModel.TotalPallets ?? 0;
        }
    }
}
