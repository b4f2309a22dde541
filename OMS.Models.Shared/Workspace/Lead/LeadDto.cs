/*
 * Full view of one lead. Each dictionary, zone, sales rep, project and customer reference appears
 * twice: as a foreign key hidden from Newtonsoft JSON and as a nested object that is serialized.
 * EmailShortcut attributes tie chosen properties to an EmailShortcutType value, and
 * InnerPropertyName points at one member of a nested object. The flat tag and attention-needed
 * fields sit beside these, and the task fields close the class.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.DynamicDictionary;
using OMS.Models.Shared.Dictionaries.SaleRep;
using OMS.Models.Shared.Dictionaries.Zones;
using OMS.Models.Shared.Interfaces;
using OMS.Models.Shared.Workspace.Project;
using OMS.Shared.Common.Enums.EmailTemplate;
using OMS.Shared.Common.Models.Address;
using System;
using System.Collections.Generic;
using OMS.Models.Shared.UserTask;
using OMS.Models.Shared.Dictionaries.AttentionNeededReason;
using OMS.Shared.Common.Attributes;

namespace OMS.Models.Shared.Workspace.Lead
{
    public class LeadDto : BaseUidDto, IDocumentTagHeaderDto, IAttentionNeededHeaderDto
    {
        /// <summary>
        /// Newtonsoft's JsonIgnore drops this id from JSON in both directions. Clients see only the
        /// nested LeadStatus object, and a posted id is not read back into this property.
        /// </summary>
        [JsonIgnore]
        public long? LeadStatusId { get; set; }

        /// <summary>
        /// Plain scalar properties such as this date carry EmailShortcut without InnerPropertyName,
        /// because the value itself is the shortcut's content.
        /// </summary>
        [EmailShortcut(EmailShortcutType.LeadCreateDate)]
        public DateTime CreateDate { get; set; }

        /// <summary>
        /// InnerPropertyName points the shortcut at the nested item's Value member rather than at
        /// the whole DynamicDictionaryItemDto; a null LeadStatus leaves nothing to read there.
        /// </summary>
        [EmailShortcut(EmailShortcutType.LeadStatus, InnerPropertyName = nameof(DynamicDictionaryItemDto.Value))]
        public DynamicDictionaryItemDto LeadStatus { get; set; }

        [JsonIgnore] 
        public long? EngagementLevelId { get; set; }
        public DynamicDictionaryItemDto EngagementLevel { get; set; }

        [JsonIgnore]
        public long? TypeId { get; set; }
        [EmailShortcut(EmailShortcutType.LeadType, InnerPropertyName = nameof(DynamicDictionaryItemDto.Value))]
        public DynamicDictionaryItemDto Type { get; set; }

        [JsonIgnore]
        public long? LeadSourceId { get; set; }
        [EmailShortcut(EmailShortcutType.LeadSource, InnerPropertyName = nameof(DynamicDictionaryItemDto.Value))]
        public DynamicDictionaryItemDto LeadSource { get; set; }

        public decimal? LeadValue { get; set; }

        [JsonIgnore]
        public long? ShippingZoneId { get; set; }
        public ZoneDto ShippingZone { get; set; }

        [EmailShortcut(EmailShortcutType.LeadCompany)]
        public string Company { get; set; }

        [EmailShortcut(EmailShortcutType.LeadContactName)]
        public string ContactName { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }

        [JsonIgnore]
        public long? SalesRepId { get; set; }

        /// <summary>
        /// For the sales rep the shortcut targets DisplayName, and for the project it targets Name,
        /// following the same inner-member pattern.
        /// </summary>
        [EmailShortcut(EmailShortcutType.LeadSalesRep, InnerPropertyName = nameof(SalesRepresentativeDto.DisplayName))]
        public SalesRepresentativeDto SalesRep { get; set; }

        public string Memo { get; set; }

        /// <summary>
        /// Unlike the other foreign keys here, BillingAddressId has no JsonIgnore, so it travels in
        /// JSON next to the nested address.
        /// </summary>
        public Guid? BillingAddressId { get; set; }
        public OrderAddressDto BillingAddress { get; set; }

        [JsonIgnore]
        public Guid? ProjectId { get; set; }

        [EmailShortcut(EmailShortcutType.LeadProject, InnerPropertyName = nameof(ProjectShortDto.Name))]
        public ProjectShortDto Project { get; set; }

        [EmailShortcut(EmailShortcutType.LeadUrl)]
        public string ProjectLink { get; set; }

        [EmailShortcut(EmailShortcutType.LeadLink)]
        public string LeadLink { get; set; }

        [JsonIgnore]
        public long? CustomerId { get; set; }
        public CustomerShortDto Customer { get; set; }


        /// <summary>
        /// The tag and attention-needed values are flat scalars rather than nested objects, and all
        /// of them are nullable or strings.
        /// </summary>
        public long? TagId { get; set; }
        public string TagName { get; set; }
        public string TagColor { get; set; }
        public string TagHighlightColor { get; set; }

        public long? AttentionNeededReasonId { get; set; }
        public string AttentionNeededReasonName { get; set; }
        public string AttentionNeededReasonDescription { get; set; }
        public DateTime? AttentionNeededCreatedDate { get; set; }
        public string AttentionNeededUserName { get; set; }

        public int OpenUserTasksCount { get; set; }
        public IList<OpenUserTaskDto> OpenUserTasks { get; set; }
        /// <summary>
        /// Assignees is explicitly null by default, so callers must check it before enumerating,
        /// just as with OpenUserTasks, which has no default.
        /// </summary>
        public IList<LeadTaskAssigneeDto> Assignees { get; set; } = null;
    }
}
