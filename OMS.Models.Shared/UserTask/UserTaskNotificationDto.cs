/*
 * Carries a task's reminder data, where JsonIgnore keeps raw ids out of serialized output and
 * EmailShortcut attributes mark values for email templates.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Enums.UserTask;
using OMS.Models.Shared.User;
using OMS.Models.Shared.Workspace.Lead;
using OMS.Models.Shared.Workspace.Project;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums.EmailTemplate;
using System;

namespace OMS.Models.Shared.UserTask
{
    /// <summary>
    /// Lightweight representation of UserTask for Reminder notification data.
    /// </summary>
    public class UserTaskNotificationDto
    {
        public long Id { get; set; }

        public string Name { get; set; }

        public UserTaskType Type { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// Falls back to Name only when Description is null; an empty Description is still
        /// returned.
        /// </summary>
        [EmailShortcut(EmailShortcutType.Reminder)]
        public string ReminderText => this.Description ?? this.Name;

        public UserTaskEntityType EntityType { get; set; }

        [JsonIgnore]
        public long? AssignedToId { get; set; }

        /// <summary>
        /// InnerPropertyName tells the shortcut to use the nested user's Name rather than the whole
        /// object.
        /// </summary>
        [EmailShortcut(EmailShortcutType.AssignedUser, InnerPropertyName = nameof(UserDto.Name))]
        public UserDto AssignedTo { get; set; }

        [JsonIgnore]
        public long? EntityId { get; set; }

        [JsonIgnore]
        public Guid? EntityUid { get; set; }

        [EmailShortcut(EmailShortcutType.Project, InnerPropertyName = nameof(ProjectDto.Name))]
        public ProjectDto Project { get; set; }

        [EmailShortcut(EmailShortcutType.Lead, InnerPropertyName = nameof(LeadDto.Company))]
        public LeadDto Lead { get; set; }

        /// <summary>
        /// Returns null instead of throwing when Lead or its SalesRep is missing.
        /// </summary>
        [EmailShortcut(EmailShortcutType.SalesRepresentatives)]
        public string SalesRep => this.Lead?.SalesRep?.SalesRepInitial;

        public string ProjectLink { get; set; }

        public string ProjectTaskLink { get; set; }
    }
}
