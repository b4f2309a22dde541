/*
 * Splits an order amount into a deposit part and a shipping part, then reports how much of each is
 * paid and still due. Both public entry points build a model and finish through Complete, which
 * adds up Total and AmountDue. CalculateFromTotal derives the deposit from a percent and applies
 * payments to the deposit first and then to shipping. CalculateInfo uses it only when there are no
 * orders; with orders it sums the orders' own amounts instead. When a payment panel with a payment
 * view model is given, both entry points also write the deposit due onto it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using OMS.Domain.Models.OrderPaymentTerms;
using OMS.Shared.Common.Helpers;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.TransactionPanel;

namespace OMS.Helpers
{
    public partial class OrderPaymentTermHelper
    {
        public static OrderPaymentTermInfoModel CalculateSaleOrderInfo(IList<IOrderPaymentTermViewModel> orders, decimal total, decimal totalApplied, IPaymentPanelViewModel paymentPanel, TransactionOrderPaymentTermSettingsViewModel orderPaymentTermSettings)
        {
            // The first deposit item in the settings wins; otherwise the first order's deposit
            // percent is used, and the result is null when neither exists.
            var depositPercent = orderPaymentTermSettings?.Items?.FirstOrDefault(x => x.IsDeposit)?.Percent ?? orders?.FirstOrDefault()?.DepositPaymentTermPercent;
            var model = CalculateFromTotal(depositPercent, total, totalApplied);
            if (paymentPanel?.PaymentViewModel != null)
            {
                // The model is computed even without orders, but the panel then gets a null
                // deposit due.
                paymentPanel.PaymentViewModel.DepositDue = orders == null || orders.Count <= 0 ? null : model.DepositDue;
            }
            return Complete(model, orderPaymentTermSettings);
        }

        public static OrderPaymentTermInfoModel CalculateInfo(IList<IOrderPaymentTermViewModel> orders, decimal total, decimal totalApplied, IPaymentPanelViewModel paymentPanel = null, TransactionOrderPaymentTermSettingsViewModel orderPaymentTermSettings = null)
        {
            OrderPaymentTermInfoModel model;
            if (orders == null || orders.Count == 0)
            {
                var depositPercent = orderPaymentTermSettings?.Items?.FirstOrDefault(x => x.IsDeposit)?.Percent;
                model = CalculateFromTotal(depositPercent, total, totalApplied);
                if (paymentPanel?.PaymentViewModel != null)
                {
                    // Without orders the panel's deposit due is reset to its default, not set to
                    // the computed value.
                    paymentPanel.PaymentViewModel.DepositDue = default;
                }
            }
            else
            {
                // Amounts are summed over all orders. DepositAmount stays null only when no order
                // has one, and the percent is taken from the first order alone.
                model = new OrderPaymentTermInfoModel
                {
                    DepositPercent = orders.First().DepositPaymentTermPercent,
                    DepositAmount = orders.Any(x => x.DepositAmount != null) ? orders.Sum(x => x.DepositAmount.GetValueOrDefault()) : (decimal?) null,
                    ShippingAmount = orders.Sum(x => x.ShippingAmount),
                    DepositPaidAmount = orders.Sum(x => x.DepositPaidAmount),
                    ShippingPaidAmount = orders.Sum(x => x.ShippingPaidAmount),
                    DepositDue = orders.Sum(x => x.DepositAmountDue.GetValueOrDefault()),
                    ShippingAmountDue = orders.Sum(x => x.ShippingDue)
                };
                if (paymentPanel?.PaymentViewModel != null)
                {
                    paymentPanel.PaymentViewModel.DepositDue = model.DepositDue;
                }
            }
            return Complete(model, orderPaymentTermSettings);
        }

        /// <summary>
        /// Fills the totals of the deposit and shipping parts: the order total and what is still
        /// due on it.
        /// </summary>
        private static OrderPaymentTermInfoModel Complete(OrderPaymentTermInfoModel model, TransactionOrderPaymentTermSettingsViewModel orderPaymentTermSettings)
        {
            // A missing deposit counts as zero here. For example, no deposit and a shipping amount
            // of 200 give a Total of 200.
            model.Total = model.DepositAmount.GetValueOrDefault() + model.ShippingAmount;
            model.AmountDue = model.DepositDue.GetValueOrDefault() + model.ShippingAmountDue;
            return model;
        }

        private static OrderPaymentTermInfoModel CalculateFromTotal(decimal? depositPercent, decimal total, decimal totalApplied)
        {
            var model = new OrderPaymentTermInfoModel
            {
                DepositPercent = depositPercent
            };
            // Example: a total of 250 at 20 percent gives a deposit of 50 and a shipping amount of
            // 200. Without a percent, the deposit is null and the whole total is shipping.
            model.DepositAmount = model.DepositPercent != null ? RoundHelper.RoundTotal(total * (model.DepositPercent.Value / 100), MidpointRounding.AwayFromZero) : (decimal?) null;
            model.ShippingAmount = total - model.DepositAmount.GetValueOrDefault();

            if (model.DepositPercent != null && model.DepositPercent > 0)
            {
                // Payments fill the deposit first. With a deposit of 50, applying 30 leaves 20 due
                // on the deposit and nothing for shipping. Applying 80 pays the deposit in full
                // and carries 30 over to shipping.
                if (model.DepositAmount >= totalApplied)
                {
                    model.DepositPaidAmount = totalApplied;
                    model.DepositDue = model.DepositAmount - model.DepositPaidAmount;
                    totalApplied = 0;
                }
                else
                {
                    model.DepositPaidAmount = model.DepositAmount;
                    model.DepositDue = 0;
                    totalApplied -= model.DepositAmount.GetValueOrDefault(0);
                }
            }
            else
            {
                // A zero or missing percent means no deposit is due, so the whole applied amount
                // goes to shipping.
                model.DepositPaidAmount = 0;
                model.DepositDue = null;
            }

            // Gets what is left after the deposit. If more is applied than the total,
            // ShippingAmountDue goes below zero.
            model.ShippingPaidAmount = totalApplied;
            model.ShippingAmountDue = model.ShippingAmount - model.ShippingPaidAmount;

            return model;
        }
    }
}
