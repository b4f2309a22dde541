/*
 * Editable form of a vendor quote line used during approval, mirroring the vendor quote item data
 * and adding selection state, item availability, a sale order item link and quote request info.
 * The debugger shows each instance by available quantity and cost.
 */
using OMS.Quoting.Models.CustomerPrice;
using OMS.Quoting.Models.Enums;
using OMS.Shared.Common.Models;
using OMS.Shared.Common.Models.Enums;
using OMS.UnitOfMeasure.Models;
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace OMS.Quoting.Models.ApproveQuote
{
    [DebuggerDisplay("AvailableQty:{AvailableQty} | Cost:{Cost}")]
    public class ApproveVendorQuoteItemModel : IIdModel
    {
        public ApproveVendorQuoteItemModel()
        {
            // Starts ExpenseMargins as an empty list so it is not null on a new instance.
            ExpenseMargins = new List<ApproveQuoteExpenseMarginInfoDto>();
        }

        public long? Id { get; set; }

        public long ItemId { get; set; }

        public string SKUNumber { get; set; }
        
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

        public DateTime? ItemVendorCostUpdateDate { get; set; }

        public UnitOfMeasureDto UnitOfMeasure { get; set; }

        public VendorQuoteItemStatus Status { get; set; }

        public bool RequestedToBeUnassigned { get; set; }

        public decimal? LastCost { get; set; }

        //List cost mode
        public decimal? ListCost { get; set; }
        public decimal? Discount { get; set; }
        //Markup mode
        public decimal? DiscountRate { get; set; }
        public decimal? CustomerRate { get; set; }
        /// <summary>
        /// Margin is not nullable and defaults to 0, unlike the nullable CustomerRate before it.
        /// </summary>
        public decimal Margin { get; set; }
        public bool OverrideVendorMarkup { get; set; }

        //Additional
        public bool? IsItemAvail { get; set; }
        
        public bool IsSelected { get; set; }

        /// <summary>
        /// Unlike the quote item DTO, this id is not nullable, so a line with no sale order item
        /// reads as 0.
        /// </summary>
        public long SaleOrderItemId { get; set; }

        public long? QuoteRequestItemId { get; set; }

        //Note: Internal
        public decimal? ExpenseAmount { get; set; }

        public IList<ApproveQuoteExpenseMarginInfoDto> ExpenseMargins { get; set; }

        /// <summary>
        /// Holds shared quote request data for the line; it is null unless set.
        /// </summary>
        public CommonQuoteRequestInfoModel QuoteRequestInfoModel { get; set; }
    }
}
