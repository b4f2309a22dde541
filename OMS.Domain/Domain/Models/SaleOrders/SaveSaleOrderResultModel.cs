/*
 * Reports the outcome of saving a sale order: the saved order's id, number and barcode,
 * purchase-order and ship-order counts and ids, and the flags, totals and restrictions that go
 * with a blocked save. Errors carries any messages.
 */
using System.Collections.Generic;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.SaleOrder.ProcessingRestrictions;

namespace OMS.Domain.Models.SaleOrders
{
    public class SaveSaleOrderResultModel : IErrorsResult
    {
        /// <summary>
        /// Starts as an empty list, so a new result has no errors and callers can add to it or
        /// check Count without a null check.
        /// </summary>
        public IList<string> Errors { get; set; } = new List<string>();

        public long SaleOrderId { get; set; }

        public string SaleOrderNumber { get; set; }

        public string Barcode { get; set; }

        public bool HasRelatedProductionRequests { get; set; }

        public long? UniquePoDraftId { get; set; }

        public long? ShipOrderId { get; set; }

        public bool AutoOpenShipOrder { get; set; }

        public long DraftPOCount { get; set; }

        public long AttentionPOCount { get; set; }

        public long? UniquePoAttentionId { get; set; }

        public bool OrderNotSaved { get; set; }
        
        public bool ContractLockBlocked { get; set; }

        /// <summary>
        /// ContractLockedTotal and ContractLockCurrentTotal are nullable and stored beside
        /// ContractLockBlocked; nothing here compares them.
        /// </summary>
        public decimal? ContractLockedTotal { get; set; }

        public decimal? ContractLockCurrentTotal { get; set; }

        public bool ProcessingBlocked { get; set; }

        public SaleOrderProcessingRestrictionsDto ProcessingRestrictions { get; set; }
        
        public string ErrorKey { get; set; }
    }
}
