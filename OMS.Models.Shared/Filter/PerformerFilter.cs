/*
 * A name filter narrowed by an optional performer type and an optional machine type id.
 */
using OMS.Models.Shared.Base.Filter;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Filter;

public class PerformerFilter : NameFilter
{
    public PerformerType? Type { get; set; }
    public long? MachineTypeId { get; set; }
}
