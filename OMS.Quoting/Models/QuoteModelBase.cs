/*
 * Common header for a quote document: addresses, customer, quote date, requested and confirmed
 * delivery dates and truck types, and the vendor. Properties that carry EmailShortcutAttribute are
 * tagged with the email template shortcut type they supply.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums.EmailTemplate;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Models;
using System;

namespace OMS.Quoting.Models
{
    public class QuoteModelBase : IdModel, IRequestedConfirmedBase
    {
        #region Properties

        public string ShipTo { get; set; }

        [EmailShortcutAttribute(EmailShortcutType.ShippingAddress)]
        public string ShippingAddress { get; set; }

        public string BillingAddress { get; set; }

        [EmailShortcutAttribute(EmailShortcutType.ToWho)]
        public string CustomerName { get; set; }

        public long? CustomerId { get; set; }

        public DateTime QuoteDate { get; set; }

        public OrderDateModel RequestedDeliveryDate { get; set; }

        [EmailShortcutAttribute(EmailShortcutType.RequestedTruckType)]
        public string RequestedTruckTypeName { get; set; }

        /// <summary>
        /// Built on each read from RequestedDeliveryDate only; the confirmed delivery date has no
        /// formatted counterpart in this class.
        /// </summary>
        [EmailShortcutAttribute(EmailShortcutType.ShippingDateTimeInfo)]
        public string ShippingDateTimeInfo => DateFromToHelper.GetDateAndTime(RequestedDeliveryDate);

        public OrderDateModel ConfirmedDeliveryDate { get; set; }

        public long? ConfirmedTruckTypeId { get; set; }

        public string ConfirmedTruckTypeName { get; set; }

        public long VendorId { get; set; }

        public string VendorName { get; set; }

        #endregion
    }
}
