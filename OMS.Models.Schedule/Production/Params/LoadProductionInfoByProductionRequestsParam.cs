/*
 * Selects production info for given production request ids within an optional From–To window.
 */
using System.Collections.Generic;
using System;

namespace OMS.Models.Schedule.Production.Params;

public class LoadProductionInfoByProductionRequestsParam
{
    public IList<long> ProductionRequestIds { get; set; }
    public DateTime? From { get; set; }
    public DateTime? To { get; set; }
}
