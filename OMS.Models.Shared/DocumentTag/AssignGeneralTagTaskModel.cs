/*
 * Task details for a general tag assignment: name, description, optional assignee and due date.
 */
using System;

namespace OMS.Models.Shared.DocumentTag
{
    public class AssignGeneralTagTaskModel
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public long? AssignToUserId { get; set; }
        public DateTime? DueDate { get; set; }
    }
}
