/*
 * Return order header with an optional sales order link, external id, date and amounts. The
 * generic form adds items constrained to IEcpReturnOrderItemDto.
 */
using OMS.Shared.Common.Models;
using System;
using System.Collections.Generic;

namespace OMS.ECommerce.Models.EcpRemoteApi.Orders.Base
{
    public interface IEcpReturnOrderDto : IIdModel
    {
        /// <summary>
        /// Nullable, so a return can exist with no sales order linked.
        /// </summary>
        public long? SalesOrderId { get; set; }
        public string ExternalId { get; set; }
        public DateTime TransactionDate { get; set; }
        public decimal Amount { get; set; }
        public decimal DiscountAmount { get; set; }
    }

    public interface IEcpReturnOrderDto<TItem> : IEcpReturnOrderDto
        where TItem :IEcpReturnOrderItemDto
    {
        public IList<TItem> Items { get; set; }
    }
}
