/*
 * Common shape of an order under the EcpRemoteApi namespace. It has a header with customer, dates,
 * addresses, payment and reference numbers, and a generic variant adds a typed item list. Amounts,
 * channel and delivery date are nullable, while the order date is always set.
 */
using OMS.Models.Shared.Enums.Payment;
using OMS.Shared.Common.Models;
using System;
using System.Collections.Generic;

namespace OMS.ECommerce.Models.EcpRemoteApi.Orders.Base
{
    public interface IEcpOrderDto : IIdModel
    {
        public long? ChannelId { get; set; }
        public string ShippingMethod { get; set; }
        /// <summary>
        /// Stored as a plain int, so any status enum has to be cast to and from it.
        /// </summary>
        public int Status { get; set; }
        public string SONumber { get; set; }
        public string CustomerExternalId { get; set; }
        public string CustomerName { get; set; }
        public DateTime SalesOrderDate { get; set; }
        public DateTime? DeliveryRequestedDate { get; set; }
        public EcpOrderAddressDto ShippingAddressModel { get; set; }
        public EcpOrderAddressDto BillingAddressModel { get; set; }
        public decimal? PaidAmount { get; set; }
        public CreditCardTypes PaidCardType { get; set; }
        public bool IsSsccCodeRequired { get; set; }
        public decimal? DiscountAmount { get; set; }
        public string InvoiceNumber { get; set; }
        public string VendorNumber { get; set; }
        public string CustomerPoNumber { get; set; }
        public bool IsFba { get; set; }
        /// <summary>
        /// Ids of return orders linked to this order.
        /// </summary>
        public IList<long> ReturnOrderIds { get; set; }
    }

    /// <summary>
    /// Constraining TItem to IEcpOrderItemDto lets generic code reach fields such as Qty and Rate
    /// on each item.
    /// </summary>
    public interface IEcpOrderDto<TItem> : IEcpOrderDto
        where TItem : IEcpOrderItemDto
    {
        public IList<TItem> Items { get; set; }
    }
}
