/*
 * Groups bulk pricing method options under a display label, with Items holding the options shown
 * together.
 */
using System.Collections.Generic;

using MireDex.Client.ViewModels;

namespace OMS.ViewModels.CrmInventoryOverview.DetailedPanels
{
    public class BulkPricingMethodGroupViewModel : NotificationObject
    {
        public string Label { get; set; }
        public List<BulkPricingMethodOptionViewModel> Items { get; set; }
    }
}
