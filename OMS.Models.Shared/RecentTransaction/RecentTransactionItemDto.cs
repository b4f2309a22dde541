/*
 * Describes one entry in a recent-transaction list, along with the vendor quotes related to it.
 * RecentTransactionItemDto extends NameDto with a document type, view and modify flags, a date and
 * an amount. It adds nullable fields that block comments group under payment, quote and sales
 * order. VendorQuotePanelInfoDto holds one vendor quote's status flags, confirmed delivery timing,
 * amount and truck details.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models.Enums;

namespace OMS.Models.Shared.RecentTransaction {
    public class RecentTransactionItemDto : NameDto {
        public BusinessObjectType TransactionDocumentType { get; set; }

        public bool CanView { get; set; }

        public bool CanModify { get; set; }

        public DateTime Date { get; set; }

        public decimal? Amount { get; set; }

        /*Payment Fields*/
        public long? GroupId { get; set; }

        public string GroupName { get; set; }

        public decimal? ApplyedAmount { get; set; }

        /*Quote Fields*/
        public int? Priority { get; set; }

        public long? ParentId { get; set; }
        
        /*Sales Order Fields*/
        public int? Status { get; set; }
        public long? ProjectId { get; set; }
        public int? RowsCount { get; set; }

        /// <summary>
        /// Has no initializer, so it stays null until a caller assigns a list.
        /// </summary>
        public List<VendorQuotePanelInfoDto> RelatedQuotes { get; set; }
    }

    public class VendorQuotePanelInfoDto : BaseDto {
        public long? VendorId { get; set; }

        public string VendorName { get; set; }

        public bool IsReceived { get; set; }

        public bool Pending { get; set; }

        public bool IsApproved { get; set; }

        /// <summary>
        /// A delivery time can be given as one date, a From/To pair or a message, with
        /// ConfirmedDeliveryDateTimeFrameType beside them; all three dates are nullable.
        /// </summary>
        public DateTime? ConfirmedDeliveryDateTime { get; set; }

        public DateTime? ConfirmedDeliveryDateTimeFrom { get; set; }

        public DateTime? ConfirmedDeliveryDateTimeTo { get; set; }

        public string ConfirmedDeliveryDateMessage { get; set; }

        public TimeFrameType ConfirmedDeliveryDateTimeFrameType { get; set; }

        /// <summary>
        /// Unlike the item's nullable Amount, this amount is non-nullable and defaults to 0.
        /// </summary>
        public decimal Amount { get; set; }

        public int ItemsUnAvailable { get; set; }

        public int DeliveryDateChangedCount { get; set; }

        public string TruckType { get; set; }

        public bool IsSameTruck { get; set; }

        public bool IsSameShippingDateTime { get; set; }
    }
}
