/*
 * A request pairing a form template's Guid with its desired active state.
 */
using System;

namespace OMS.Models.Shared.Dictionaries.UserTaskFormTemplate
{
    public class SetActiveUserTaskFormTemplateModel
    {
        public Guid Id { get; set; }
        public bool IsActive { get; set; }
    }
}
