/*
 * Describes one named production plan entry: whether it is new, and the production requests, order
 * numbers and customers it covers. It also holds its quantity, assigned performer, zone and date.
 */
using System;
using System.Collections.Generic;
using OMS.Domain.Base;
using OMS.Models.Shared.Performer;

namespace OMS.Schedule.Production.Models.Scheduling
{
    public class ProductionPlanModel : NameModel
    {
        public bool IsNew { get; set; }
        public IList<long> ProductionRequestIds { get; set; }
        public IList<string> OrderNumbers { get; set; }
        public IList<string> CustomerNames { get; set; }
        public string? Description { get; set; }
        public decimal Qty { get; set; }
        public PerformerDto Performer { get; set; }
        public string ZoneName { get; set; }
        public DateTime Date { get; set; }
    }
}
