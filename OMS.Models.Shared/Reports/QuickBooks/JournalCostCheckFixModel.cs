/*
 * Requests a journal cost check fix for a list of document ids that all share one entity type.
 */
using OMS.Shared.Common.Enums;
using System.Collections.Generic;

namespace OMS.Models.Shared.Reports.QuickBooks
{
    public class JournalCostCheckFixModel
    {
        public IList<long> DocumentIds { get; set; }
        public BusinessObjectType EntityType { get; set; }
    }
}
