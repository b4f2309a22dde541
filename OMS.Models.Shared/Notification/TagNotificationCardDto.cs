/*
 * Card data for a tag notification: tag name and color, document number, party name and label, and
 * who assigned the tag. It also holds optional route and task details. The route id, task id and
 * task due date are nullable.
 */
using System;

namespace OMS.Models.Shared.Notification
{
    public class TagNotificationCardDto
    {
        public string Title { get; set; }

        public string Subtitle { get; set; }

        public string TagName { get; set; }

        public string TagColor { get; set; }

        public string DocumentNumber { get; set; }

        public string PartyName { get; set; }

        public string PartyLabel { get; set; }

        public string AssignedByName { get; set; }

        public long? RouteId { get; set; }

        public string RouteNumber { get; set; }

        public long? TaskId { get; set; }

        public string TaskTitle { get; set; }

        public string TaskAssigneeName { get; set; }

        public DateTime? TaskDueDate { get; set; }
    }
}
