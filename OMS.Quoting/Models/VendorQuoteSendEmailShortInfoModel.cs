/*
 * Short summary of a vendor quote used when sending it by email: owner, recipient list, web link
 * for IWebLinkModel, vendor, document number, shipping address, requested delivery window, truck
 * type and user name. EmailShortcut attributes mark which template shortcut each property fills.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums.EmailTemplate;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Models.Enums;
using OMS.Shared.Common.Modules.Email;
using System;

namespace OMS.Quoting.Models
{
    public class VendorQuoteSendEmailShortInfoModel : IdModel, IWebLinkModel
    {
        #region Properties

        public long OwnerId { get; set; }

        public string SendToEmails { get; set; }

        public string WebLink { get; set; }

        public long VendorId { get; set; }

        [EmailShortcut(EmailShortcutType.VendorName)]
        public string VendorName { get; set; }

        /// <summary>
        /// Because the attributes are stacked, the same DocumentNumber value answers both the VAO
        /// number shortcut and the customer PO number shortcut.
        /// </summary>
        [EmailShortcut(EmailShortcutType.VAONumber)]
        [EmailShortcut(EmailShortcutType.POCustomerPoNumber)]
        public string DocumentNumber { get; set; }

        [EmailShortcut(EmailShortcutType.ShippingAddress)]
        public string ShippingAddress { get; set; }

        public DateTime? RequestedDeliveryDateTime { get; set; }

        public DateTime? RequestedDeliveryDateTimeFrom { get; set; }

        public DateTime? RequestedDeliveryDateTimeTo { get; set; }

        public string RequestedDeliveryDateMessage { get; set; }

        public TimeFrameType RequestedDeliveryDateTimeFrameType { get; set; }

        /// <summary>
        /// Recomputed on each read from the five requested delivery fields, so this shortcut always
        /// reflects their current values.
        /// </summary>
        [EmailShortcut(EmailShortcutType.ShippingDateTimeInfo)]
        public string ShippingDateTimeInfo => DateFromToHelper.GetDateAndTime
            (RequestedDeliveryDateTime,
            RequestedDeliveryDateTimeFrom,
            RequestedDeliveryDateTimeTo,
            RequestedDeliveryDateTimeFrameType,
            RequestedDeliveryDateMessage);

        [EmailShortcut(EmailShortcutType.RequestedTruckType)]
        public string RequestedTruckTypeName { get; set; }

        [EmailShortcut(EmailShortcutType.YourName)]
        public string UserName { get; set; }

        #endregion
    }
}
