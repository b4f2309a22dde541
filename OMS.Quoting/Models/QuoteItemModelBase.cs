/*
 * Base shape for a quoted line item: name, rate, amount, original and available quantities, unit
 * of measure, delivery window and descriptions, plus two derived read-only values used for display
 * and availability.
 */
using OMS.Domain.Models.OrderDescription;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Models.Enums;
using System;
using System.Collections.Generic;

namespace OMS.Quoting.Models
{
    public class QuoteItemModelBase : IdModel, IOrderDescriptionSource
    {
        #region Properties

        public string ItemName { get; set; }

        public decimal? VendorRate { get; set; }

        public decimal? Amount { get; set; }

        public decimal OriginalQty { get; set; }

        public decimal? AvailableQty { get; set; }

        public string UnitOfMeasureAbbreviation { get; set; }

        public long? UnitOfMeasureId { get; set; }

        public virtual DateTime? DeliveryDateTime { get; set; }

        public virtual DateTime? DeliveryDateTimeFrom { get; set; }

        public virtual DateTime? DeliveryDateTimeTo { get; set; }

        public virtual string DeliveryDateMessage { get; set; }

        public virtual TimeFrameType DeliveryDateTimeFrameType { get; set; }

        /// <summary>
        /// Recomputed on every read by passing all five delivery fields to DateFromToHelper, so
        /// changing any one of them changes the text.
        /// </summary>
        public string DeliveryDateTimeString => DateFromToHelper.GetDateAndTime
            (DeliveryDateTime, DeliveryDateTimeFrom, DeliveryDateTimeTo, DeliveryDateTimeFrameType, DeliveryDateMessage);

        /// <summary>
        /// True only when AvailableQty equals OriginalQty, and a null AvailableQty yields false;
        /// for example, 10 and 10 gives true, while 10 and 7 gives false.
        /// </summary>
        public bool IsAvail => OriginalQty == AvailableQty;

        public List<OrderDescriptionModel> Descriptions { get; set; }

        public bool IsHeader { get; set; }

        public long? SaleOrderItemId { get; set; }

        #endregion
    }
}
