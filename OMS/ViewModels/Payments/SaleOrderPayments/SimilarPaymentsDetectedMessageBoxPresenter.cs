using System;
using System.Collections.Generic;
using System.Linq;
using OMS.Remote.Services.Payment;
using OMS.Shared.Common;

namespace OMS.ViewModels.Payments.SaleOrderPayments
{
    /// <summary>
    /// Builds the question shown when earlier payments look like the one about to be made: one line
    /// per similar payment (date, customer, order number, amount).
    /// </summary>
    public class SimilarPaymentsDetectedMessageBoxPresenter
    {
        public string GetSimilarPaymentMessage(IEnumerable<SimilarPaymentInfo> similarPayments)
        {
            var lines = similarPayments.Select(x =>
                $"{x.Date:MM/dd/yyyy} {x.Customer} {x.SaleOrderNumber} {x.Amount.ToString(RoundConstants.TotalStringFormat)}");

            return "Similar payments were found:" + Environment.NewLine
                + string.Join(Environment.NewLine, lines) + Environment.NewLine
                + "Continue with this payment?";
        }
    }
}
