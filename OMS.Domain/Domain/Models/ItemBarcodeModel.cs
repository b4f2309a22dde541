/*
 * Links a barcode to an item. It marks whether the barcode is the default or the SKU and carries
 * an optional quantity.
 */
using OMS.Models.Shared.Base;

namespace OMS.Domain.Models
{
    public class ItemBarcodeModel : IdModel
    {
        public long? ItemId { get; set; }

        public string Barcode { get; set; }

        public bool IsDefault { get; set; }

        public bool IsSku { get; set; }

        public decimal? Qty { get; set; }

        /// <summary>
        /// Displays as the raw barcode text.
        /// </summary>
        public override string ToString()
        {
            return Barcode;
        }
    }
}
