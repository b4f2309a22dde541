/*
 * Full view of a project: name, customer and lead, money figures with effective values and their
 * source, assigned users, contact cards, address and status history. Raw foreign keys and
 * EmailsJson are hidden from JSON, while nested objects are serialized, and read-only properties
 * derive display text from those objects. Properties tagged with an EmailShortcut kind expose
 * values under that kind. Parse must run after EmailsJson is filled for Emails to reflect it.
 */
using System;
using System.Collections.Generic;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.ContactCard;
using OMS.Models.Shared.Customer;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums.EmailTemplate;
using Newtonsoft.Json;
using OMS.Models.Shared.Dictionaries.DynamicDictionary;
using OMS.Models.Shared.Workspace.Lead;
using OMS.Shared.Common.Models.Address;

namespace OMS.Models.Shared.Workspace.Project
{
    public class ProjectDto : BaseDto
    {
        /// <summary>
        /// AssignedUserIds starts as an empty list, so code can add ids without a null check.
        /// </summary>
        public ProjectDto()
        {
            AssignedUserIds = new List<long>();
        }

        [EmailShortcut(EmailShortcutType.ProjectName)]
        public string Name { get; set; }
        public DateTime? UpdateDate { get; set; }
        
        /// <summary>
        /// Raw key kept out of JSON; clients see the nested Customer instead.
        /// </summary>
        [JsonIgnore]
        public long? CustomerId { get; set; }
        public CustomerShortDto Customer { get; set; }
        
        /// <summary>
        /// Derived from Customer and null whenever Customer is null.
        /// </summary>
        [JsonIgnore]
        [EmailShortcut(EmailShortcutType.CustomerName)]
        public string CustomerDisplayName => Customer?.Name;
        
        public decimal? Cost { get; set; }
        public decimal? Price { get; set; }
        public decimal? NetAmount { get; set; }
        public decimal? EffectiveCost { get; set; }
        public decimal? EffectivePrice { get; set; }
        public decimal? EffectiveNetAmount { get; set; }
        public ProjectFinancialsSource FinancialsSource { get; set; }
        public long? FinancialsSourceSaleOrderId { get; set; }
        public string FinancialsSourceSaleOrderNumber { get; set; }
        public IList<long> AssignedUserIds { get; set; }
        public string Emails { get; set; }
        public string Note { get; set; }
        public DateTime? PostponedUntilDate { get; set; }
        public bool Flag { get; set; }
        
        /// <summary>
        /// Raw JSON array of email strings, hidden from serialization; Parse turns it into the
        /// semicolon-joined Emails.
        /// </summary>
        [JsonIgnore]
        public string EmailsJson { get; set; }
        public long? UserId { get; set; }
        [EmailShortcut(EmailShortcutType.ProjectCustomerFirstDisplayName)]
        public string CustomerName { get; set; }
        [EmailShortcut(EmailShortcutType.ProjectCustomerPhoneNumber)]
        public string PhoneNumber { get; set; }
        [EmailShortcut(EmailShortcutType.ProjectCustomerEmail)]
        public string CustomerEmail { get; set; }
        [EmailShortcut(EmailShortcutType.ProjectLink)]
        public string Link { get; set; }
        [EmailShortcut(EmailShortcutType.ProjectInprocessTaskLink)]
        public string InProcessTaskLink { get; set; }
        public long WorkspaceId { get; set; }
        public string PhoneNumberExtension { get; set; }
        public bool Deleted { get; set; }
        
        [JsonIgnore]
        public long? ProjectTypeId { get; set; }
        public DynamicDictionaryItemDto ProjectType { get; set; }

        /// <summary>
        /// Null when ProjectType is null; otherwise the dictionary item's Value.
        /// </summary>
        [JsonIgnore]
        [EmailShortcut(EmailShortcutType.ProjectType)]
        public string ProjectTypeName => ProjectType?.Value;

        public OrderAddressDto Address { get; set; }
        /// <summary>
        /// Delegates formatting to the address object and yields null when Address is null.
        /// </summary>
        [JsonIgnore]
        [EmailShortcut(EmailShortcutType.ProjectAddress)]
        public string FormattedAddress => Address?.FormattedAddress;
        public IList<ContactCardDto> ContactCards { get; set; }
        public IList<WorkspaceStatusLogDto> Statuses { get; set; }
        
        [JsonIgnore]
        public Guid? LeadId { get; set; }
        public LeadDto Lead { get; set; }
        /// <summary>
        /// Company wins whenever it is non-null, even if empty, because ?? tests only for null.
        /// ContactName is used only when Company is null or Lead itself is null, in which case the
        /// result is null.
        /// </summary>
        [JsonIgnore]
        [EmailShortcut(EmailShortcutType.ProjectLeadName)]
        public string LeadName => Lead?.Company ?? Lead?.ContactName;
        
        public long? SalesRepresentativeId { get; set; }

        /// <summary>
        /// Acts only when EmailsJson has text; otherwise Emails is left untouched. A JSON array of
        /// two addresses becomes them joined by ';' with no spaces. The JSON literal null becomes
        /// an empty Emails string through the fallback list. Malformed JSON throws from
        /// JsonConvert.
        /// </summary>
        public void Parse()
        {
            if (!string.IsNullOrEmpty(EmailsJson))
            {
                var result = JsonConvert.DeserializeObject<List<string>>(EmailsJson) ?? new List<string>();
                Emails = string.Join(";", result);
            }
        }
    }
}
