/*
 * Gives one saved view its sort position and nullable parent id.
 */
using System;

namespace OMS.Models.Shared.UserTaskSavedView
{
    public class SortOrderUpdateDto
    {
        public Guid Id { get; set; }
        public Guid? ParentId { get; set; }
        public int SortOrder { get; set; }
    }
}
