/*
 * Filter settings passed to the invoice items detail panel; null or empty lists fall back there to
 * its default item types and statuses.
 */
using System.Collections.Generic;
using OMS.Shared.Common.Enums.Invoice;
using OMS.Shared.Common.Enums.Item;

namespace OMS.ViewModels.Invoice.DetailedPanels.Models
{
    public class InvoiceItemsListDetailedPanelModel
    {
        public IList<ItemType> ItemTypes { get; set; }

        public IList<InvoiceType> InvoiceStatuses { get; set; }

        public bool ExcludeNotLandedCostItems { get; set; }
    }
}
