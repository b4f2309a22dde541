/*
 * Summarizes a scheduling entry: the production requests, orders, order numbers and customers it
 * covers, plus its name, description, quantity, amount and zone.
 */
using System.Collections.Generic;

namespace OMS.Schedule.Common.Models.Scheduling
{
    public class SchedulingInfoModel
    {
        public IList<long> ProductionRequestIds { get; set; }
        public IList<long> OrderIds { get; set; }
        public IList<string> OrderNumbers { get; set; }
        public IList<string> CustomerNames { get; set; }
        public string Name { get; set; }
        public string? Description { get; set; }
        public decimal Qty { get; set; }
        public decimal Amount { get; set; }
        public string ZoneName { get; set; }
    }
}
