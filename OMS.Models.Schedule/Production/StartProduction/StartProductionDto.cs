/*
 * Holds a start-production batch: its number, the items to start and the performers' capacities.
 * Each item takes comma-joined id, order and customer strings and turns them into arrays when set;
 * only the arrays reach JSON, because the string forms are ignored.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Linq;
using OMS.Models.Shared.Dictionaries;
using System;
using OMS.Models.Shared.Performer;

namespace OMS.Models.Schedule.Production.StartProduction;

public class StartProductionDto
{
    public string BatchNumber { get; set; } = null!;
    public IList<StartProductionItemDto> Items { get; set; } = null!;
    public IList<PerformerDayCapacityInfoDto> PerformerCapacities { get; set; } = null!;
}

/// <summary>
/// Setting a string property refills its array at once, so the arrays follow the most recent string
/// assigned.
/// </summary>
public class StartProductionItemDto : IContainsPerformer
{
    //Union Props
    private string _stringProductionRequestsIds;

    /// <summary>
    /// Splitting "4,9,4" on commas, parsing each part as a long and dropping duplicates gives [4,
    /// 9]. A null string sets ProductionRequestIds to null, and long.Parse throws FormatException
    /// on any part that is not a number.
    /// </summary>
    [JsonIgnore]
    public string StringProductionRequestsIds
    {
        get => _stringProductionRequestsIds;
        set
        {
            _stringProductionRequestsIds = value;
            ProductionRequestIds = _stringProductionRequestsIds?
                .Split(',')
                .Select(long.Parse)
                .Distinct()
                .ToArray();
        }
    }

    private string _stringProductionPlanIds;

    /// <summary>
    /// Same parsing as above, filling ProductionPlanIds.
    /// </summary>
    [JsonIgnore]
    public string StringProductionPlanIds
    {
        get => _stringProductionPlanIds;
        set
        {
            _stringProductionPlanIds = value;
            ProductionPlanIds = _stringProductionPlanIds?
                .Split(',')
                .Select(long.Parse)
                .Distinct()
                .ToArray();
        }
    }

    private string _unionOrderNumbers;

    /// <summary>
    /// Splits on commas and drops exact duplicates, so "A,B,A" gives ["A","B"]. Parts are not
    /// trimmed, so "A, A" keeps both "A" and " A".
    /// </summary>
    [JsonIgnore]
    public string UnionOrderNumbers
    {
        get => _unionOrderNumbers;
        set
        {
            _unionOrderNumbers = value;
            OrderNumbers = _unionOrderNumbers?.Split(',')
                .Distinct()
                .ToArray();
        }
    }

    private string _unionCustomerNames;

    /// <summary>
    /// Same splitting as above, filling CustomerNames.
    /// </summary>
    [JsonIgnore]
    public string UnionCustomerNames
    {
        get => _unionCustomerNames;
        set
        {
            _unionCustomerNames = value;
            CustomerNames = _unionCustomerNames?.Split(',')
                .Distinct()
                .ToArray();
        }
    }

    /// <summary>
    /// Setting these arrays directly leaves the string properties unchanged; syncing runs only from
    /// string to array.
    /// </summary>
    public long[] ProductionRequestIds { get; set; }
    public long[] ProductionPlanIds { get; set; }
    public string[] OrderNumbers { get; set; }
    public string[] CustomerNames { get; set; }

    public long ItemId { get; set; }
    public string Name { get; set; }
    public string Description { get; set; }
    public decimal Qty { get; set; }
    [JsonIgnore]
    public long? PerformerId { get; set; }
    public PerformerDto Performer { get; set; }

    public bool Trackable { get; set; }
}
