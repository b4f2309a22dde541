/*
 * Two start-production inputs: one with a batch number, optional date, per-item contracts and a
 * trackable flag; the other with only production request ids and a non-nullable date.
 */
using System;
using System.Collections.Generic;
using OMS.Models.Schedule.Production.Contracts;

namespace OMS.Models.Schedule.Production.Params
{
    public class StartProductionParam
    {
        public string BatchNumber { get; set; }
        public DateTime? Date { get; set; }
        public IList<StartProductionItemContract> Contracts { get; set; }
        public bool Trackable { get; set; }
    }

    public class StartProductionWithoutSchedulingParam
    {
        public IList<long> ProductionRequestIds { get; set; }
        public DateTime Date { get; set; }
    }
}
