/*
 * Filter and sort options for customer payments: an optional payment link id, order id and
 * business object type, plus a column name and a direction.
 */
using System;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Payment.CustomerPayment
{
    public class CustomerPaymentFilter
    {
        public Guid? CustomerPaymentLinkId { get; set; }
        public Guid? OrderId { get; set; }
        public BusinessObjectType? Type { get; set; }
        public string OrderBy { get; set; }
        public OrderDirection OrderDirection { get; set; }
    }
}
