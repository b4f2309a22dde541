/*
 * Task details for a document tag assignment: name, description, optional assignee and due date.
 */
using System;

namespace OMS.Models.Shared.DocumentTag
{
    public class AssignDocumentTagTaskModel
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public long? AssignToUserId { get; set; }
        public DateTime? DueDate { get; set; }
    }
}
