/*
 * One row of sales transaction payments grouped by DashboardPaymentType. It extends NameDto with a
 * total payment and an int entry count.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Reports.Payment
{
    public class SalesTransactionPaymentTypeListItemDto : NameDto
    {
        public DashboardPaymentType PaymentMethod { get; set; }

        public decimal TotalPayment { get; set; }

        public int PaymentEntryCount { get; set; }
    }
}
