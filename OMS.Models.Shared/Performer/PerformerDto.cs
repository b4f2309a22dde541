using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.DynamicDictionary;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Performer;

/// <summary>
/// Production performer. MachineTypeId is kept out of JSON; clients see only the MachineType
/// object.
/// </summary>
public class PerformerDto : NameDto
{
    public PerformerType Type { get; set; }

    public decimal? Capacity { get; set; }

    /// <summary>
    /// Ignored by Newtonsoft.Json, so it is never written to or read from the payload.
    /// </summary>
    [JsonIgnore]
    public long? MachineTypeId { get; set; }

    public DynamicDictionaryItemDto MachineType { get; set; }

    /// <summary>
    /// The department the performer works in.
    /// </summary>
    public NameDto Department { get; set; }
}

/// <summary>
/// A performer that can work on a work order.
/// </summary>
public class WorkOrderPerformerDto : PerformerDto
{
}

/// <summary>
/// A performer recommended for a work order.
/// </summary>
public class RecommendedPerformerDto : PerformerDto
{
}
