/*
 * Criteria for user task lists on top of BaseFilter: ids, id lists, text fields, nullable date
 * ranges and switches. Every list is null by default and every switch is false. Each Exclude
 * switch names the criterion it applies to. OrderBy2 and OrderBy3, with their directions, add
 * secondary and tertiary sort fields.
 */
using System;
using System.Collections.Generic;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Enums.UserTask;
using OMS.Models.Shared.UserTask;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Filter
{
    public class UserTaskFilter : BaseFilter
    {
        #region Properties
        public long? UserId { get; set; }
        public long? EntityId { get; set; }
        public long? CustomerId { get; set; }
        public IList<UserTaskEntityType> Types { get; set; }
        public IList<UserTaskStatus> Statuses { get; set; }
        public IList<long> TypeIds { get; set; }
        public string Number { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// The due, completed, last updated and create dates each have nullable From and To bounds
        /// that are set on their own; DueDateRangeIsExact is a separate switch for the due range.
        /// </summary>
        public DateTime? DueDateFrom { get; set; }
        public DateTime? DueDateTo { get; set; }
        public bool DueDateRangeIsExact { get; set; }
        public DateTime? CompletedDateFrom { get; set; }
        public DateTime? CompletedDateTo { get; set; }
        public DateTime? LastUpdatedDateFrom { get; set; }
        public DateTime? LastUpdatedDateTo { get; set; }
        public DateTime? CreateDateFrom { get; set; }
        public DateTime? CreateDateTo { get; set; }
        #endregion

        /// <summary>
        /// Free text kept apart from Number, Name and Description.
        /// </summary>
        public string GlobalSearch { get; set; }

        public bool ViewAll { get; set; }

        public IList<long> AssignedUserIds { get; set; }

        public bool FilterByUnassignedUser { get; set; }

        public UserTaskType? TaskType { get; set; }

        public long? SkipTaskId { get; set; }

        public IList<long> CreatedByIds { get; set; }

        /// <summary>
        /// Whole-number age bounds, nullable on each side.
        /// </summary>
        public int? AgeFrom  { get; set; }

        public int? AgeTo  { get; set; }

        public bool OverdueOnly { get; set; }

        public IList<long> VendorIds { get; set; }

        public IList<long> DocumentStatusIds { get; set; }

        public bool IncludeClosedProjects { get; set; }

        public IList<long> TaskIds { get; set; }
        /// <summary>
        /// Nullable bounds on the snooze date, set independently.
        /// </summary>
        public DateTime? SnoozedUntilFrom { get; set; }
        public DateTime? SnoozedUntilTo { get; set; }
        public bool IsFlagged { get; set; }
        public bool IncludeFollowed { get; set; }
        public bool OnlyFollowed { get; set; }
        public bool NoDueDate { get; set; }
        public bool CreatedByAutomation { get; set; }

        /// <summary>
        /// Secondary sort field after due date field. Main semantic is to update query if sorting by due date because datatable by default sort null values at the top
        /// </summary>
        public string OrderBy2 { get; set; }
        /// <summary>
        /// Nullable, so it can stay unset even when OrderBy2 has a value.
        /// </summary>
        public OrderDirection? OrderDirection2 { get; set; }
        /// <summary>
        /// Tertiary sort field after secondary field. For update date case this is used to sort by user task id when update date is the same. It helps to avoid jumping records on page
        /// </summary>
        public string OrderBy3 { get; set; }
        /// <summary>
        /// Nullable direction paired with OrderBy3, the same way OrderDirection2 pairs with
        /// OrderBy2.
        /// </summary>
        public OrderDirection? OrderDirection3 { get; set; }

        public IList<long> DocumentTagIds { get; set; }
        public IList<long> BillDocumentTagIds { get; set; }
        public IList<long> TaskLabelIds { get; set; }
        public IList<long> ProjectStatusTagIds { get; set; }
        public IList<long> FollowerUserIds { get; set; }
        public bool GroupedView { get; set; }
        /// <summary>
        /// Not nullable, so an unset mode is the enum's zero value; GroupedView is a separate
        /// switch.
        /// </summary>
        public UserTaskGroupByMode GroupByMode { get; set; }
        /// <summary>
        /// Holds an advanced expression object, which is null unless set.
        /// </summary>
        public UserTaskAdvancedExpression Advanced { get; set; }
        public bool PileMissedCalls { get; set; }
        /// <summary>
        /// Each Exclude switch is false unless set and names one criterion: statuses, due date,
        /// name, task labels, assigned users, number, creators, vendors and last updated date.
        /// </summary>
        public bool ExcludeStatuses { get; set; }
        public bool ExcludeDueDate { get; set; }
        public bool ExcludeName { get; set; }
        public bool ExcludeTaskLabelIds { get; set; }
        public bool ExcludeAssignedUserIds { get; set; }
        public bool ExcludeNumber { get; set; }
        public bool ExcludeCreatedByIds { get; set; }
        public bool ExcludeVendorIds { get; set; }
        public bool ExcludeLastUpdatedDate { get; set; }
    }
}
