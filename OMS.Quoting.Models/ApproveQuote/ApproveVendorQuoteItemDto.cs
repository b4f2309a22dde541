/*
 * Data for one vendor's quoted line on the approval screen: which item and quote request or sale
 * order item it answers, the delivery date or window, cost, available quantity, unit of measure,
 * list cost, discount, customer rate and margin, plus expense data when the line is an expense. It
 * implements IUomQuotingItem, so unit of measure code can work on it.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Quoting.Models.Enums;
using OMS.Shared.Common.Models;
using OMS.Shared.Common.Models.Enums;
using OMS.UnitOfMeasure.Models;
using OMS.UnitOfMeasure.Models.Item;
using System;
using System.Collections.Generic;

namespace OMS.Quoting.Models.ApproveQuote
{
    public class ApproveVendorQuoteItemDto : BaseDto, IUomQuotingItem
    {
        public ApproveVendorQuoteItemDto()
        {
            // ExpenseMargins starts empty rather than null, so callers can add to it or enumerate
            // it without a null check unless it is replaced.
            ExpenseMargins = new List<ApproveQuoteExpenseMarginInfoDto>();
        }

        /// <summary>
        /// Newtonsoft.Json leaves VendorId out of the output and ignores it on input, so it stays 0
        /// after deserializing.
        /// </summary>
        [JsonIgnore]
        public long VendorId { get; set; }

        public long ItemId { get; set; }

        public long? QuoteRequestItemId { get; set; }

        public long? SaleOrderItemId { get; set; }

        public DateTime? DeliveryDateTime { get; set; }

        public DateTime? DeliveryDateTimeFrom { get; set; }
        
        public DateTime? DeliveryDateTimeTo { get; set; }
        
        public string DeliveryDateMessage { get; set; }

        public TimeFrameType DeliveryDateTimeFrameType { get; set; }

        public decimal Cost { get; set; }

        public decimal AvailableQty { get; set; }

        public string UnitOfMeasureAbbreviation { get; set; }

        public string DefaultUnitOfMeasureAbbreviation { get; set; }

        public long? UnitOfMeasureId { get; set; }

        public UnitOfMeasureDto UnitOfMeasure { get; set; }

        public VendorQuoteItemStatus Status { get; set; }

        public bool RequestedToBeUnassigned { get; set; }

        public decimal? LastCost { get; set; }

        public decimal? ListCost { get; set; }

        public decimal? Discount { get; set; }

        public decimal CustomerRate { get; set; }

        public decimal Margin { get; set; }

        public bool OverrideVendorMarkup { get; set; }

        public virtual DateTime? ItemVendorCostUpdateDate { get; set; }
        public bool IsExpenseItem { get; set; }

        public long? ExpenseLinkedToOrderItemId { get; set; }

        public decimal? ExpenseAmount { get; set; }

        public IList<ApproveQuoteExpenseMarginInfoDto> ExpenseMargins { get; set; }
    }
}
