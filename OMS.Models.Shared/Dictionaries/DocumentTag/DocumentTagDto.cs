using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Tag;
using OMS.Shared.Common.Enums;
using System;
using System.Collections.Generic;

namespace OMS.Models.Shared.Dictionaries.DocumentTag
{
    /// <summary>
    /// Document tag that can act as a workflow step, with optional task creation and allowed next
    /// tags.
    /// </summary>
    public class DocumentTagDto : NameDto
    {
        public string Color { get; set; }

        public bool HighlightInList { get; set; } = true;

        public bool Inactive { get; set; }

        public bool CreateTaskOnTagAssign { get; set; }

        public string TaskName { get; set; }

        public long? TaskAssignToUserId { get; set; }

        public string TaskAssignToUserName { get; set; }

        public long? DocumentTypeGroupId { get; set; }

        /// <summary>
        /// Number of days until the created task is due.
        /// </summary>
        public int? TaskDueInDays { get; set; }

        public Guid? UserTaskFormTemplateId { get; set; }

        public DateTime? UpdateDate { get; set; }

        public Guid? GroupId { get; set; }

        public NextStepMode NextStepMode { get; set; }

        public bool AllowSkipTaskCreation { get; set; }

        public bool IsTerminal { get; set; }

        public int Index { get; set; }

        /// <summary>
        /// The next-tag lists start empty. Id, reference and name forms are kept side by side.
        /// </summary>
        public IList<long> AllowedNextTagIds { get; set; } = new List<long>();

        public IList<AllowedNextTagRef> AllowedNext { get; set; } = new List<AllowedNextTagRef>();

        public IList<string> AllowedNextTagNames { get; set; } = new List<string>();

        public IList<long> FollowerUserIds { get; set; } = new List<long>();

        /// <summary>
        /// This has no initialiser, unlike the lists around it, so it may be null.
        /// </summary>
        public IList<DocumentTagCarryForwardTargetDto> CarryForwardTargets { get; set; }

        public IList<DocumentTagCarryForwardLinkDto> CarryForwardLinks { get; set; } = new List<DocumentTagCarryForwardLinkDto>();
        
        public RoutePickupStage? RoutePickupStage { get; set; }

        /// <summary>
        /// How each carry-forward conflict the server reported is settled, by target document type;
        /// sent with the save.
        /// </summary>
        public IDictionary<BusinessObjectType, DocumentTagCarryForwardConflictResolution> CarryForwardConflictResolutions { get; set; }

        /// <summary>
        /// The colour a document with this tag is highlighted with in lists, which is the tag colour
        /// when HighlightInList is set and none otherwise.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public string HighlightColor => HighlightInList ? Color : null;
    }
}
