/*
 * Adds a free-text description to the inherited name fields.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.ManualTask
{
    public class ManualTaskDto : NameDto
    {
        public string Description { get; set; }
    }
}
