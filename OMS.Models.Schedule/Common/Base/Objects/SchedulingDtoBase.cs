/*
 * Base row for schedule grids with order, customer, ship-to, quantity, date and zone data. It
 * turns a comma-separated id string into a list of distinct numeric ids.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;
using System;
using System.Collections.Generic;
using System.Linq;

namespace OMS.Models.Schedule.Common.Base.Objects
{
    public class SchedulingDtoBase: NameDto
    {
        [JsonIgnore]
        public string StringIds
        {
            get => _stringIds;
            set
            {
                _stringIds = value;

                // A null or empty string returns before parsing, so Ids keeps whatever it held
                // before.
                if (string.IsNullOrEmpty(_stringIds))
                    return;

                // Each piece goes through long.Parse, and repeats keep their first position:
                // "3,5,3" gives [3,5]. A non-numeric or empty segment, as in "1,,2", makes
                // long.Parse throw.
                Ids = _stringIds.Split(',').Select(long.Parse).Distinct().ToList();
            }
        }
        private string _stringIds;
        public IList<long> Ids { get; set; }
        public long? OrderId { get; set; }
        public string OrderNumber { get; set; }
        public string CustomerName { get; set; }
        public string CustomerDisplayName { get; set; }
        public string ShipTo { get; set; }
        public decimal Qty { get; set; }
        public DateTime? ScheduledDate { get; set; }
        public string ZoneName { get; set; }

        public int MachineCount { get; set; }
    }
}
