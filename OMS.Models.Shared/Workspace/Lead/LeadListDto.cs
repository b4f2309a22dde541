/*
 * One lead as a list row. It repeats LeadDto's pattern of foreign keys hidden from Newtonsoft JSON
 * beside serialized nested objects, but it adds archive state, due date, task count and age. It
 * flattens the billing address into strings and keeps raw assignee and tag JSON strings hidden
 * next to their serialized lists.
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

namespace OMS.Models.Shared.Workspace.Lead
{
    public class LeadListDto : BaseUidDto, IDocumentTagHeaderDto, IAttentionNeededHeaderDto
    {
        public bool Archived { get; set; }


        /// <summary>
        /// Each long? id with JsonIgnore is dropped from JSON in both directions, so only the
        /// nested object after it reaches the client.
        /// </summary>
        [JsonIgnore]
        public long? LeadStatusId { get; set; }
        public DynamicDictionaryItemDto LeadStatus { get; set; }

        [JsonIgnore] 
        public long? EngagementLevelId { get; set; }
        public DynamicDictionaryItemDto EngagementLevel { get; set; }

        [JsonIgnore]
        public long? TypeId { get; set; }
        public DynamicDictionaryItemDto Type { get; set; }

        [JsonIgnore]
        public long? LeadSourceId { get; set; }
        public DynamicDictionaryItemDto LeadSource { get; set; }

        [JsonIgnore]
        public long? ShippingZoneId { get; set; }
        public ZoneDto ShippingZone { get; set; }

        public string Company { get; set; }
        public string ContactName { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }

        public decimal? LeadValue { get; set; }

        public DateTime CreateDate { get; set; }
        public DateTime? DueDate { get; set; }
        public int TasksCount { get; set; }
        public int Age { get; set; }

        /// <summary>
        /// null! only silences the nullable warning and assigns nothing, so AssigneesJson starts
        /// null. It is hidden from JSON, while the Assignees list beside it is serialized and also
        /// starts null.
        /// </summary>
        [JsonIgnore]
        public string AssigneesJson { get; set; } = null!;
        public IList<LeadTaskAssigneeDto> Assignees { get; set; } = null;

        [JsonIgnore]
        public long? SalesRepId { get; set; }
        public SalesRepresentativeDto SalesRep { get; set; }

        /// <summary>
        /// The billing address appears here as flat strings, unlike LeadDto's nested
        /// OrderAddressDto.
        /// </summary>
        public string BillingAddress1 { get; set; }
        public string BillingAddress2 { get; set; }
        public string BillingCity { get; set; }
        public string BillingState { get; set; }
        public string BillingZip { get; set; }
        public string BillingPhone { get; set; }
        public string Address { get; set; }

        [JsonIgnore]
        public long? ProjectId { get; set; }
        public ProjectShortDto Project { get; set; }

        /// <summary>
        /// TagsJson is hidden from JSON while Tags is serialized, and neither has a default, so
        /// both start null.
        /// </summary>
        [JsonIgnore] 
        public string TagsJson { get; set; }

        public IList<DocumentTagInfoDto> Tags { get; set; }

        public long? TagId { get; set; }
        public string TagName { get; set; }
        public string TagColor { get; set; }
        public string TagHighlightColor { get; set; }

        public long? AttentionNeededReasonId { get; set; }
        public string AttentionNeededReasonName { get; set; }
        public string AttentionNeededReasonDescription { get; set; }
        public DateTime? AttentionNeededCreatedDate { get; set; }
        public string AttentionNeededUserName { get; set; }
        /// <summary>
        /// This nested reason object is set separately from the flat attention-needed fields above
        /// it.
        /// </summary>
        public AttentionNeededReasonDto AttentionNeededReason { get; set; }

        public int OpenUserTasksCount { get; set; }
        public IList<OpenUserTaskDto> OpenUserTasks { get; set; }
    }
}
