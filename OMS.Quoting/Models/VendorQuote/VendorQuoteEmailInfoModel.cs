/*
 * Data used to build a vendor quote email: ids, the recipient address, status and quote type,
 * display flags, and values tagged with EmailShortcut so that each one supplies a single template
 * shortcut.
 */
using OMS.Quoting.Models.Enums;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.EmailTemplate;
using System;

namespace OMS.Quoting.Models.VendorQuote
{
    public class VendorQuoteEmailInfoModel
    {
        #region Properties

        public long QuoteId { get; set; }

        public long VendorId { get; set; }

        public string VendorEmail { get; set; }

        [EmailShortcut(EmailShortcutType.VendorName)]
        public string VendorName { get; set; }

        [EmailShortcut(EmailShortcutType.RequestedTruckType)]
        public string RequestedTruckType { get; set; }

        /// <summary>
        /// Here the ShippingDateTimeInfo shortcut is bound to a raw nullable DateTime, whereas
        /// QuoteModelBase binds the same shortcut to a string formatted by DateFromToHelper.
        /// </summary>
        [EmailShortcut(EmailShortcutType.ShippingDateTimeInfo)]
        public DateTime? RequestedDeliveryDateTime { get; set; }

        public VendorQuoteStatus Status { get; set; }

        public VendorQuoteType VendorQuoteType { get; set; }

        [EmailShortcut(EmailShortcutType.ShippingAddress)]
        public string ShippingAddress { get; set; }

        [EmailShortcut(EmailShortcutType.VAONumber)]     
        public string VaoNumber { get; set; }

        public bool ShowCost { get; set; }

        public bool ShowUnquotedSoItems { get; set; }

        [EmailShortcut(EmailShortcutType.YourName)]
        public string UserName { get; set; }

        #endregion
    }
}
