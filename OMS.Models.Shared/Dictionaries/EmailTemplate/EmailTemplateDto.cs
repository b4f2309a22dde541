/*
 * Describes an email template: subject and text, the order type, action and template type it
 * serves, an optional role, linked ids, customer type and workflow event. Show flags select which
 * sections the email includes. All but ShowOnlyShortPickedDetails start true, so a new template
 * includes every section until one is turned off. LinkedTo starts empty, and CustomerTypeId stays
 * out of JSON while CustomerType is serialized. ToString returns Name.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Customer;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.EmailTemplate;
using OMS.Shared.Common.Enums.Notification;
using System.Collections.Generic;

namespace OMS.Models.Shared.Dictionaries.EmailTemplate
{
    public class EmailTemplateDto : NameDto
    {
        public EmailTemplateDto()
        {
            // Starts empty so ids can be added without a null check, though JSON with an explicit
            // null sets it back to null.
            LinkedTo = new List<long>();
        }

        public bool IsDefault { get; set; }
        
        public string Subject { get; set; }

        /// <summary>
        /// Every Show flag from here through ShowUserTaskCustomerOrVendor defaults to true.
        /// </summary>
        public bool ShowPcNumber { get; set; } = true;

        public bool ShowCustomerName { get; set; } = true;

        public bool ShowShipOrderNumber { get; set; } = true;

        public bool ShowZone { get; set; } = true;

        public bool ShowPallets { get; set; } = true;

        public bool ShowLines { get; set; } = true;

        public bool ShowQty { get; set; } = true;

        public bool ShowFollowUp { get; set; } = true;

        public bool ShowFulfillmentSummary { get; set; } = true;

        public bool ShowUserTaskDocumentNumber { get; set; } = true;

        public bool ShowUserTaskAssignee { get; set; } = true;

        public bool ShowUserTaskDueDate { get; set; } = true;

        public bool ShowUserTaskStatus { get; set; } = true;

        public bool ShowUserTaskCustomerOrVendor { get; set; } = true;

        public BusinessObjectType OrderType { get; set; }

        public EmailTemplateActionType ActionType { get; set; }

        public EmailTemplateType Type { get; set; }

        public long? RoleId { get; set; }

        public string EmailText { get; set; }

        /// <summary>
        /// The id of the template in the external template editor; empty for a template never
        /// opened there.
        /// </summary>
        public string EmailTemplateEditorId { get; set; }
        
        public IList<long> LinkedTo { get; set; }
        
        /// <summary>
        /// Ignored in JSON, so it is null after deserializing; only CustomerType crosses the wire.
        /// </summary>
        [JsonIgnore]
        public long? CustomerTypeId { get; set; }

        public CustomerTypeDto CustomerType { get; set; }

        public UserNotificationCategory? WorkflowEventType { get; set; }

        /// <summary>
        /// Unlike the other Show flags it defaults to false.
        /// </summary>
        public bool ShowOnlyShortPickedDetails { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
