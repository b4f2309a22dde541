/*
 * Holds the brand ids and customer ids that a detailed panel listing purchase order history takes
 * as input.
 */
using System.Collections.Generic;

namespace OMS.ViewModels.Crm.DetailedPanels.Models
{
    public class BrandCustomerPoHistoryListDetailedPanelModel
    {
        public IList<long> BrandIds { get; set; }
        public IList<long> CustomerIds { get; set; }
    }
}
