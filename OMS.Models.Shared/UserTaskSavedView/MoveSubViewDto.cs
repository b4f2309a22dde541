/*
 * Identifies a saved view and its nullable target parent id.
 */
using System;

namespace OMS.Models.Shared.UserTaskSavedView
{
    public class MoveSubViewDto
    {
        public Guid Id { get; set; }
        public Guid? TargetParentId { get; set; }
    }
}
