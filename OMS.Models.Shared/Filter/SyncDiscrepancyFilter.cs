/*
 * Standalone sync discrepancy filter; an unset DateFrom is DateTime.MinValue and an unset PageSize
 * is zero.
 */
using OMS.Shared.Common.Enums;
using System;

namespace OMS.Models.Shared.Filter
{
    public class SyncDiscrepancyFilter
    {
        public BusinessObjectType EntityType { get; set; }
        public DateTime DateFrom { get; set; }
        public int PageSize { get; set; }
    }
}
