/*
 * Keeps a sale order's payment-term data in step with its payments. InitPaymentTermOrders rebuilds
 * the related payment-term orders and then calls RecalculatePaymentsOnPaymentTab. That method
 * spreads payments not yet attributed to any related order over them, deposits first and shipping
 * second. SetOrderPaymentTerm copies a chosen term into Model.OrderPaymentTermSettings, pushes the
 * deposit percent to each related order, recalculates, and then sets the plain payment term. All
 * of these share _relatedPaymentTermOrders, Model.OrderPaymentTermSettings and the figures on
 * PaymentPanel.PaymentViewModel.
 */
using MireDex.Client.Commands;
using MoreLinq;
using OMS.Core;
using OMS.Core.Helpers;
using OMS.Domain;
using OMS.Domain.Helpers;
using OMS.Domain.Models;
using OMS.Domain.Models.OrderPaymentTerms;
using OMS.Domain.Models.Orders.PaymentTerm;
using OMS.Domain.Models.SaleOrders;
using OMS.Domain.Models.Schedule;
using OMS.Measurements;
using OMS.Models.Shared.OrderPaymentTerm;
using OMS.Models.Shared.PaymentTerm;
using OMS.Resources;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Logs;
using OMS.Shared.Common.Enums.ShipOrders;
using OMS.Shared.Common.Helpers;
using OMS.Utils;
using OMS.View;
using OMS.View.Email.Models;
using OMS.View.Email.ViewModels;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Payments;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.SaleOrder;
using OMS.ViewModels.SaleOrder.Base;
using OMS.ViewModels.SaleOrder.Edit.PaymentTerms;
using OMS.ViewModels.TransactionPanel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using OMS.ViewModels.Core.Locators;
using OMS.Models.Shared.SaleOrder.OrderPaymentTerm;

namespace OMS.ViewModels.SaleOrder.Edit
{
    public partial class SaleOrderViewModel : BaseOrderWithCustomDataViewModel<SaleOrderModel, SaleOrderItemModel, SaleOrderItemViewModel>, ICustomerPaymentBasedViewModel
    {

        /// <summary>
        /// Expands every related payment-term order; does nothing while the collection has not been
        /// created.
        /// </summary>
        public DelegateCommand ExpandAllPaymentTermsOrdersCommand =>
           GetCommand(() => ExpandAllPaymentTermsOrdersCommand,
               () =>
               {
                   RelatedPaymentTermOrders?
                       .ForEach(x => x.IsExpanded = true);
               });

        public AsyncDelegateCommand<object> PrintPaymentTermsOrderReportCommand =>
        GetAsyncCommand(() => PrintPaymentTermsOrderReportCommand, PrintPaymentTermsOrderReport);

        public AsyncDelegateCommand<object> EmailPaymentTermsOrderReportCommand =>
        GetAsyncCommand(() => EmailPaymentTermsOrderReportCommand, EmailPaymentTermsOrderReport);

        public AsyncDelegateCommand<object> SavePaymentTermsOrderReportCommand =>
            GetAsyncCommand(() => SavePaymentTermsOrderReportCommand, SavePaymentTermsOrderReport);


        /// <summary>
        /// Zero or negative (overpaid) counts as valid, and so does a missing payment panel,
        /// because AmountDue then falls back to 0.
        /// </summary>
        public bool AmountDueIsValid => AmountDue <= 0;
        public decimal AmountDue => PaymentPanel?.PaymentViewModel?.AmountDue ?? default(decimal);

        public OrderPaymentTermInfoModel PaymentTermInfo { get => _paymentTermInfo; set => SetProperty(() => PaymentTermInfo, ref _paymentTermInfo, value); }
        public ObservableRangeCollection<SaleOrderPaymentTermOrderViewModel> RelatedPaymentTermOrders => _relatedPaymentTermOrders;
        public string OrderPaymentTermSettingsName => Model.OrderPaymentTermSettings?.Name;
        public long? CorrespondingPaymentTermId { get; set; }
        /// <summary>
        /// With a corresponding term id, the warning shows when the settings' template id differs
        /// from it, including when settings are null. Without one, it shows whenever settings
        /// exist. Example: id 5 and template 5 gives no warning; id 5 and no settings gives a
        /// warning.
        /// </summary>
        public bool ShowCorrespondingPaymentTermWarning =>
            ReceivesSaleOrderTerms &&
            IsSuggestedTermCurrent &&
            (CorrespondingPaymentTermId.HasValue
                ? CorrespondingPaymentTermId != Model.OrderPaymentTermSettings?.CreatedFromTemplateId
                : Model.OrderPaymentTermSettings != null);

        public BulkSendEmailViewModel BulkSendEmailPanel { get; set; }

        public async Task InitPaymentTermOrders()
        {
            // An unsaved order (no Id) gets an empty list, so the collection below is only
            // cleared.
            var paymentTermOrders = Model.Id.HasValue
                ? await _saleOrderService.LoadPaymentTermOrders(Model.Id.Value)
                : new List<SaleOrderPaymentTermOrderDto>();

            // The collection is created once and cleared in place afterwards, so bindings keep the
            // same instance; the change notification is raised only on creation.
            if (RelatedPaymentTermOrders == null)
            {
                _relatedPaymentTermOrders = new ObservableRangeCollection<SaleOrderPaymentTermOrderViewModel>();
                RaisePropertyChanged(() => RelatedPaymentTermOrders);
            }
            else
            {
                _relatedPaymentTermOrders.Clear();
            }

            if (paymentTermOrders?.Count > 0)
            {
                // Taken from the first deposit item; null when there are no settings or no deposit
                // item.
                var depositPercent = Model.OrderPaymentTermSettings?.Items
                    .FirstOrDefault(y => y.IsDeposit)?
                    .PercentAmount;

                // Ordered by OrderDate; each entry is resolved from the container and seeded with
                // this order's Total and the deposit percent.
                RelatedPaymentTermOrders.AddRange(paymentTermOrders.OrderBy(x => x.OrderDate).Select(x =>
                {
                    var result = DependencyLocatorBase.DependencyContainer.Resolve<SaleOrderPaymentTermOrderViewModel>();
                    result.Model = x;
                    result.ParentViewModel = this;
                    result.OrderTotal = Total;
                    result.DepositPaymentTermPercent = depositPercent;
                    return result;
                }));
            }

            // The payment term info is calculated from the rebuilt list, so the transaction info
            // update and the recalculation below see both together.
            UpdatePaymentTermTransactionInfo();
            RecalculatePaymentsOnPaymentTab();
        }
        /// <summary>
        /// When there are no related orders, only the transaction info and deposit prefill are
        /// refreshed.
        /// </summary>
        public void RecalculatePaymentsOnPaymentTab()
        {
            if (RelatedPaymentTermOrders?.Count > 0)
            {
                // For a new sale order the first related order's total follows the current Total.
                if (IsNewSaleOrder)
                {
                    RelatedPaymentTermOrders.First().OrderTotal = Total;
                }

                // Paid amounts are reset to the recorded values first, so repeated calls recompute
                // the allocation rather than adding to it.
                foreach (SaleOrderPaymentTermOrderViewModel paymentOrder in RelatedPaymentTermOrders)
                {
                    paymentOrder.DepositPaidAmount = paymentOrder.ActualDepositPaidAmount;
                    paymentOrder.ShippingPaidAmount = paymentOrder.ActualShippingPaidAmount;
                }

                // Payments not yet attributed to any related order: panel Total plus full credit,
                // minus cash/card charges, recorded related payments and overpayment, plus
                // put-on-balance and refund. Example: Total 500, recorded 200, all else 0 gives
                // 300.
                decimal unOrganizedPayments = (PaymentPanel.PaymentViewModel.Total + PaymentPanel.PaymentViewModel.FullCreditTotal) - PaymentPanel.PaymentViewModel.RealCashCreditCardChargeAmount - RelatedPaymentTermOrders.Sum(x => x.ActualTotalPaymentAmount) 
                    - PaymentPanel.PaymentViewModel.OverPayment + PaymentPanel.PaymentViewModel.PutOnBalance + PaymentPanel.PaymentViewModel.Refund;



                // Deposits are paid before shipping. Example: 300 unattributed with deposits due
                // of 100 and 300 gives shares of 75 and 225. With 600, the shares of 150 and 450
                // are capped to 100 and 300, leaving 200.
                List<SaleOrderPaymentTermOrderViewModel> ordersWithDepositsDue = RelatedPaymentTermOrders
                    .Where(x => x.ActualDepositAmountDue > decimal.Zero)
                    .ToList();

                if (ordersWithDepositsDue.Count > 0)
                {
                    decimal totalDepositDue = ordersWithDepositsDue.Sum(x => x.ActualDepositAmountDue ?? default);
                    decimal totalDepositAppliedAmount = default;
                    foreach (SaleOrderPaymentTermOrderViewModel paymentOrder in ordersWithDepositsDue)
                    {
                        // Each share is proportional to the order's deposit due and rounded away
                        // from zero; the zero check keeps the division from failing.
                        decimal depositTotalForOrder = totalDepositDue != decimal.Zero ? RoundHelper.RoundTotal(unOrganizedPayments * ((paymentOrder.ActualDepositAmountDue ?? default) / totalDepositDue), MidpointRounding.AwayFromZero) : decimal.Zero;
                        decimal depositPaidAmount = Math.Min(paymentOrder.ActualDepositAmountDue ?? default, depositTotalForOrder);

                        paymentOrder.DepositPaidAmount = depositPaidAmount + paymentOrder.ActualDepositPaidAmount;
                        totalDepositAppliedAmount += depositPaidAmount;
                        // TotalDue and TotalPayment depend on the paid amounts, so the bindings
                        // are told to refresh.
                        paymentOrder.RaisePropertyChanged(() => paymentOrder.TotalDue);
                        paymentOrder.RaisePropertyChanged(() => paymentOrder.TotalPayment);
                    }
                    unOrganizedPayments -= totalDepositAppliedAmount;
                }

                List<SaleOrderPaymentTermOrderViewModel> ordersWithShipDue = RelatedPaymentTermOrders.Where(x => x.ActualShippingDue > decimal.Zero).ToList();
                // Shipping gets money only if some is left after deposits.
                if (unOrganizedPayments > decimal.Zero)
                {
                    // Delivery-charge shipping orders are left out of this total because they are
                    // paid first, in full, by the loop below.
                    decimal totalShippingDue = ordersWithShipDue.Where(x => x.OrderType != BusinessObjectType.ShippingCharges || x.ShipOrderStatus != ShipOrderStatus.DeliveryCharge).Sum(x => x.ActualShippingDue);

                    decimal totalShippingAppliedAmount = unOrganizedPayments;

                    if (ordersWithShipDue.Any(x => x.OrderType == BusinessObjectType.ShippingCharges && x.ShipOrderStatus == ShipOrderStatus.DeliveryCharge))
                    {
                        // Orders with IsOriginalShipOrder false come before true, then the
                        // earliest CreateDate. Each takes as much as remains, up to its due.
                        // Example: 50 left and dues of 30 and 40 gives 30, then 20.
                        foreach (SaleOrderPaymentTermOrderViewModel paymentOrder in ordersWithShipDue.Where(x => x.OrderType == BusinessObjectType.ShippingCharges && x.ShipOrderStatus == ShipOrderStatus.DeliveryCharge).OrderBy(x => x.Model.IsOriginalShipOrder).ThenBy(x => x.Model.CreateDate))
                        {
                            if (totalShippingAppliedAmount == decimal.Zero) break;

                            decimal paidAmount = Math.Min(paymentOrder.ActualShippingDue, totalShippingAppliedAmount);
                            totalShippingAppliedAmount -= paidAmount;
                            // The remainder is reduced as well, so the proportional split below
                            // divides only what delivery charges left.
                            unOrganizedPayments = unOrganizedPayments - paidAmount;
                            paymentOrder.ShippingPaidAmount = paidAmount + paymentOrder.ActualShippingPaidAmount;
                            paymentOrder.RaisePropertyChanged(() => paymentOrder.TotalDue);
                            paymentOrder.RaisePropertyChanged(() => paymentOrder.TotalPayment);
                        }
                    }

                    foreach (SaleOrderPaymentTermOrderViewModel paymentOrder in ordersWithShipDue.Where(x => x.OrderType != BusinessObjectType.ShippingCharges || x.ShipOrderStatus != ShipOrderStatus.DeliveryCharge))
                    {
                        if (totalShippingAppliedAmount == decimal.Zero) break;
                        // Proportional share of the remainder, capped by the order's ShippingDue.
                        decimal shippingTotalForOrder = totalShippingDue != decimal.Zero ? RoundHelper.RoundTotal(unOrganizedPayments * (paymentOrder.ActualShippingDue / totalShippingDue), MidpointRounding.AwayFromZero) : decimal.Zero;
                        decimal paidAmount = Math.Min(paymentOrder.ShippingDue, shippingTotalForOrder);
                        // Shares round away from zero, so their sum can exceed what remains.
                        // Example: 0.01 split over two equal dues gives 0.01 each, and the second
                        // is cut to 0.
                        if (paidAmount > totalShippingAppliedAmount)
                        {
                            paidAmount = totalShippingAppliedAmount;
                        }
                        totalShippingAppliedAmount -= paidAmount;
                        paymentOrder.ShippingPaidAmount = paidAmount + paymentOrder.ActualShippingPaidAmount;
                        paymentOrder.RaisePropertyChanged(() => paymentOrder.TotalDue);
                        paymentOrder.RaisePropertyChanged(() => paymentOrder.TotalPayment);
                    }
                }
                // TryFixAmounts is called on every related order once allocation is done.
                foreach (SaleOrderPaymentTermOrderViewModel bom in RelatedPaymentTermOrders)
                {
                    bom.TryFixAmounts();
                }
            }
            // Runs whether or not there are related orders.
            UpdatePaymentTermTransactionInfo();
            UpdateDepositPaymentPrefill();
        }


        private void SetOrderPaymentTerm(OrderPaymentTermModel paymentTerm, bool? isManualOverride)
        {
            // Settings are built only for a term created from a template. Otherwise they are
            // cleared to null, and the customer's own payment term is used further down.
            Model.OrderPaymentTermSettings = paymentTerm.CreatedFromTemplateId is null ? null : new OrderPaymentTermSettingsDto()
            {
                Name = paymentTerm.Name,
                CreatedFromTemplateId = paymentTerm.CreatedFromTemplateId,
                IsManualOverride = isManualOverride,
                Items = new List<OrderPaymentTermSettingItemDto>(),
            };

            // Items are copied into the new settings; a missing percent becomes 0.
            if (paymentTerm.Items != null && Model.OrderPaymentTermSettings != null)
            {

                foreach (OrderPaymentTermItemModel item in paymentTerm.Items)
                {
                    Model.OrderPaymentTermSettings.Items.Add(new OrderPaymentTermSettingItemDto()
                    {
                        Id = item.Id,
                        Name = item.Name,
                        IsDeposit = item.IsDeposit,
                        PercentAmount = item.PercentAmount ?? default(decimal)
                    });
                }

            }

            OrderPaymentTermSettingItemDto depositOrder = Model.OrderPaymentTermSettings?.Items?
                    .FirstOrDefault(y => y.IsDeposit);


            // The transaction panel receives the new settings before the transaction info is
            // recomputed.
            TransactionPanel?.OrderInfo?
                .InitOrderPaymentTermSettings(Model.OrderPaymentTermSettings);
             
            UpdatePaymentTermTransactionInfo();

            // Created here too, because this can run before InitPaymentTermOrders.
            if (RelatedPaymentTermOrders == null)
            {
                _relatedPaymentTermOrders = new ObservableRangeCollection<SaleOrderPaymentTermOrderViewModel>();
                RaisePropertyChanged(() => RelatedPaymentTermOrders);
            }

            //If one related order, set it to this order's total
            if (RelatedPaymentTermOrders.Count == 1)
            {
                foreach (SaleOrderPaymentTermOrderViewModel relatedPaymentTermOrder in RelatedPaymentTermOrders)
                {
                    relatedPaymentTermOrder.OrderTotal = Total;
                    // The change is raised explicitly so the single order's displayed total
                    // refreshes.
                    relatedPaymentTermOrder.RaisePropertyChanged(() => relatedPaymentTermOrder.OrderTotal);
                    relatedPaymentTermOrder.DepositPaymentTermPercent = depositOrder?.PercentAmount;
                }
            }
            else
            {
                //Otherwise set "DepositPercent" anyways, but don't touch total amounts.
                foreach (SaleOrderPaymentTermOrderViewModel relatedPaymentTermOrder in RelatedPaymentTermOrders)
                {
                    relatedPaymentTermOrder.DepositPaymentTermPercent = depositOrder?.PercentAmount;
                }
            }

            // Runs after the deposit percents are updated, so the allocation uses the new term.
            RecalculatePaymentsOnPaymentTab();


            PaymentTermDto newTerm;

            // Without settings, the term falls back to the customer's payment term, which may be
            // null. With settings, it is a DTO that carries only the chosen term's name.
            if (Model.OrderPaymentTermSettings == null)
            {
                newTerm = SelectedCustomer?.AdditionalInfo?.PaymentTerm;
            }
            else
            {
                newTerm = new PaymentTermDto()
                {
                    Name = paymentTerm.Name,
                };
            }

            SetPaymentTermInternally(newTerm);

            // The model's flag is set only for a manual override without template settings; with
            // settings the override is kept in their IsManualOverride instead.
            Model.IsPaymentTermManualOverride = (isManualOverride ?? false) && Model.OrderPaymentTermSettings == null;
            RaisePropertyChanged(() => PaymentTerm);

            RaisePropertyChanged(() => OrderPaymentTermSettingsName);
            RaisePropertyChanged(() => ShowCorrespondingPaymentTermWarning);

        }

        /// <summary>
        /// Looks up the term matching the selected customer (its id may be null) and the current
        /// Total, without cancellation. Both properties are raised, because the warning is computed
        /// from the id.
        /// </summary>
        private async Task SetCorrespondingPaymentTerm()
        {
            // Null when no term corresponds to the customer and total. The warning then depends
            // only on whether settings exist.
            CorrespondingPaymentTermId = await _saleOrderService.LoadCorrespondingSaleOrderPaymentTerm(SelectedCustomer?.Id, Total, CancellationToken.None);
            RaisePropertyChanged(() => CorrespondingPaymentTermId);
            RaisePropertyChanged(() => ShowCorrespondingPaymentTermWarning);
        }
    }
}
