/*
 * Read-and-edit view of a task. It combines the task's own fields with resolved related data:
 * assignee, type, customer or vendor, project status, checklist, snooze state, linked document
 * status and totals, owner details, tags and the label. It also carries source rule, overdue
 * suppression, form template values with field metadata, and followers.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.Label;
using OMS.Models.Shared.Enums.UserTask;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.User;
using OMS.Models.Shared.Workspace;
using System;
using System.Collections.Generic;

namespace OMS.Models.Shared.UserTask;

public class UserTaskEditDto : NameDto
{
    /// <summary>
    /// Starts LineEntityIds, Checklist, Items and FollowerUserIds as empty lists; Tags, Followers
    /// and the two entity field dictionaries stay null.
    /// </summary>
    public UserTaskEditDto()
    {
        LineEntityIds = new List<long>();
        Checklist = new List<TaskCheckListItem>();
        Items = new List<SellingItemModel>();
        FollowerUserIds = new List<long>();
    }

    public string Description { get; set; }

    public long? AssignedToId { get; set; }

    public UserListItemDto AssignTo { get; set; }

    public long CreatedById { get; set; }

    public string CreatedByName { get; set; }

    public DateTime? DueDate { get; set; }

    public UserTaskStatus Status { get; set; }

    public bool IsOverdue { get; set; }

    public UserTaskEntityType EntityType { get; set; }

    public Guid? EntityUid { get; set; }

    public long? TypeId { get; set; }

    public UserTaskTypeDto Type { get; set; }

    public long? TaskItemId { get; set; }

    public string TaskItemName { get; set; }

    public string ProjectName { get; set; }

    public DateTime CreateDate { get; set; }

    public IList<long> LineEntityIds { get; set; }

    public IList<SellingItemModel> Items { get; set; }

    /// <summary>
    /// The raw CustomerId is JsonIgnore'd and only the resolved Customer goes out. Newtonsoft also
    /// skips it when reading, so a posted CustomerId is not bound. VendorId and ProjectStatusId
    /// follow the same pattern beside VendorName and ProjectStatus.
    /// </summary>
    [JsonIgnore]
    public long? CustomerId { get; set; }

    public CustomerShortDto Customer { get; set; }

    [JsonIgnore]
    public long? VendorId { get; set; }

    public string VendorName { get; set; }

    public int? Flow { get; set; }

    public int? DaysDue { get; set; }

    public int? HoursDue { get; set; }

    public int? MinutesDue { get; set; }

    [JsonIgnore]
    public long? ProjectStatusId { get; set; }

    public WorkspaceStatusListDto ProjectStatus { get; set; }

    /// <summary>
    /// ChecklistJson is hidden from JSON and Checklist is what gets serialized; nothing in this
    /// class keeps the two in step.
    /// </summary>
    [JsonIgnore]
    public string ChecklistJson { get; set; }

    public IList<TaskCheckListItem> Checklist { get; set; }

    public int FilesCount { get; set; }

    /// <summary>
    /// The snooze dates, IsProjectPostponed, IsSnoozed and IsAwakened are independent stored
    /// values. This class derives none of them from the dates, so whoever fills it must keep them
    /// consistent.
    /// </summary>
    public DateTime? SnoozedUntilDate { get; set; }

    public bool IsFlagged { get; set; }

    public DateTime? EffectiveSnoozedUntilDate { get; set; }

    public bool IsProjectPostponed { get; set; }

    public bool IsSnoozed { get; set; }

    public bool IsAwakened { get; set; }

    public long? DocumentStatusId { get; set; }

    public string DocumentStatusName { get; set; }

    public string DocumentStatusColor { get; set; }

    public string DocumentNumber { get; set; }

    public decimal? DocumentTotal { get; set; }

    public decimal? DocumentBalance { get; set; }

    /// <summary>
    /// HasSalesRepId is a separate flag, not computed from SalesRepresentativeId or SalesRepUserId.
    /// </summary>
    public bool HasSalesRepId { get; set; }

    public long? SalesRepresentativeId { get; set; }

    public long? SalesRepUserId { get; set; }

    public long? EntityOwnerId { get; set; }

    public string EntityOwnerName { get; set; }

    public string EntityOwnerDisplayName { get; set; }

    public string EntityOwnerType { get; set; }

    public IList<DocumentTagInfoDto> Tags { get; set; }

    public long? CreatedByDocumentTagId { get; set; }

    public LabelDto Tag { get; set; }

    public Guid? SourceRuleId { get; set; }

    public string SourceRuleName { get; set; }

    public DateTime? OverdueSuppressedUntil { get; set; }

    public Guid? UserTaskFormTemplateId { get; set; }

    public int FormTemplateVersion { get; set; }

    public IDictionary<string, string> EntityFieldValues { get; set; }

    public IDictionary<string, TemplateFieldMetaDto> EntityFieldMeta { get; set; }

    public IList<long> FollowerUserIds { get; set; }

    public IList<UserTaskFollowerPillDto> Followers { get; set; }
}
