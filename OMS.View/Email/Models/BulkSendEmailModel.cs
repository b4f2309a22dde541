/*
 * Carries the input for a bulk email send: the business object type, an optional template action,
 * an untyped input parameter, item and customer ids, per-order rows with their owner, an optional
 * group id, and display flags for the email panel.
 */
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.EmailTemplate;
using System;
using System.Collections.Generic;

namespace OMS.View.Email.Models
{
    public class BulkSendEmailModel
    {
        public BusinessObjectType ObjectType { get; set; }
        public EmailTemplateActionType? EmailTemplateActionType { get; set; }
        public object InputParam { get; set; }
        public IList<long> ItemIds { get; set; }
        public IList<long> CustomerIds { get; set; }
        public IEnumerable<BulkSendEmailOrderModel> Orders { get; set; }
        public Guid? GroupId { get; set; }
        /// <summary>
        /// Defaults to false, so grouping by orders has to be switched on explicitly.
        /// </summary>
        public bool GroupByOrders { get; set; } = false;
        public string OfferName { get; set; }
        public bool HideEmailTemplate { get; set; }
        public bool DoNotLoadContactCards { get; set; }
        public bool HideAddContactButton { get; set; }
    }

    /// <summary>
    /// One order row tied to an owner; OrderId is nullable, so a row can exist without an order id.
    /// </summary>
    public class BulkSendEmailOrderModel
    {
        public long? OrderId { get; set; }
        public string OrderNumber { get; set; }
        public bool OrderIsInvalid { get; set; }
        public long OwnerId { get; set; }
        public string OwnerName { get; set; }
        public string AdditionalInfoJSON { get; set; }
    }
}
