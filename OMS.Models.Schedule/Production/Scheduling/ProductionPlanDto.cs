/*
 * A named plan entry grouping production request ids, order numbers and customer names with a
 * description, quantity, performer, zone, date and a flag marking it as new.
 */
using System.Collections.Generic;
using System;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Performer;

namespace OMS.Models.Schedule.Production.Scheduling
{
    public class ProductionPlanDto : NameDto
    {
        public bool IsNew { get; set; }

        public IList<long> ProductionRequestIds { get; set; }
        public IList<string> OrderNumbers { get; set; }
        public IList<string> CustomerNames { get; set; }

        public string Description { get; set; }
        public decimal Qty { get; set; }
        public PerformerDto Performer { get; set; }
        public string ZoneName { get; set; }

        public DateTime Date { get; set; }
    }
}
