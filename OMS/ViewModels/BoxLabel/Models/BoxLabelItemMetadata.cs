/*
 * Descriptive data for one item printed on box labels, keyed by ItemId. DefaultQtyPerBox is
 * nullable, so an item can carry no default quantity, and PurchaseCartonRule holds the carton rule
 * object as is.
 */
using OMS.Models.Shared.CartonCBMRules;

namespace OMS.ViewModels.BoxLabel.Models
{
    public class BoxLabelItemMetadata
    {
        public long ItemId { get; set; }

        public string ItemNumber { get; set; }

        public string ItemName { get; set; }

        public string ItemDescription { get; set; }

        public string Barcode { get; set; }

        public string Category { get; set; }

        public string Brand { get; set; }

        public string ItemClass { get; set; }

        public string ParentItem { get; set; }

        public string Color { get; set; }

        public string Size { get; set; }

        public string Material { get; set; }

        public decimal? DefaultQtyPerBox { get; set; }

        public CartonCBMRuleDto PurchaseCartonRule { get; set; }
    }
}
