/*
 * Groups landed-cost rows under one item, whose id, name and description are stored once for all
 * its rows.
 */
using System.Collections.Generic;

namespace OMS.Domain.Models.LandedCost
{
    public class CostGroupedInfoModel
    {
        public long ItemId { get; set; }

        public string ItemName { get; set; }

        public string ItemDescription { get; set; }

        public IList<CostGroupedItemInfoModel> Items { get; set; }
    }
}
