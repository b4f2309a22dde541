/*
 * Extends the list filter with report criteria: a date range with a UTC offset for each end, id
 * lists for warehouses, customers, sizes and colors, and helpers that fill these from single
 * values.
 */
using OMS.Shared.Common.Helpers;

namespace OMS.Models.Shared.Base.Filter
{
    using System;
    using System.Collections.Generic;

    public class BaseReportFilter : BaseFilter
    {
        public IList<long> Ids { get; set; }
        public DateTime? DateFrom { get; set; }
        public DateTime? DateTo { get; set; }
        public int? UtcOffSetFrom { get; set; }
        public int? UtcOffSetTo { get; set; }
        public IList<long> WarehouseIds { get; set; }
        public IList<long> CustomerIds { get; set; }
        public string Number { get; set; }

        public DateTime? AdjustmentTime { get; set; }

        public IList<long> SizeIds { get; set; }
        public bool IncludeAllSizes { get; set; }

        public IList<long> ColorIds { get; set; }
        public bool IncludeAllColors { get; set; }

        /// <summary>
        /// Replaces CustomerIds with a one-element list, or with an empty list, never null, when no
        /// id is given; for example, 42 gives [42].
        /// </summary>
        public void SetCustomer(long? customerId)
        {
            if (customerId.HasValue)
            {
                CustomerIds = new List<long> { customerId.Value };
            }
            else
            {
                CustomerIds = new List<long>();
            }
        }
        /// <summary>
        /// Applies the same rule as SetCustomer, but to WarehouseIds.
        /// </summary>
        public void SetWarehouse(long? warehouseId)
        {
            if (warehouseId.HasValue)
            {
                WarehouseIds = new List<long> { warehouseId.Value };
            }
            else
            {
                WarehouseIds = new List<long>();
            }
        }

        /// <summary>
        /// Sets an offset from TimeZoneHelper only for a date that has a value. An unset date
        /// leaves its offset holding whatever value it had before.
        /// </summary>
        public void CalculateOffSet()
        {
            if (DateFrom.HasValue)
                UtcOffSetFrom = TimeZoneHelper.GetUtcOffset(DateFrom.Value);
            if (DateTo.HasValue)
                UtcOffSetTo = TimeZoneHelper.GetUtcOffset(DateTo.Value);
        }
    }
}
