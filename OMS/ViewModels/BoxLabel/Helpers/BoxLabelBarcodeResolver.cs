/*
 * Picks the barcode to print for a selling item: the item's own print barcode if set, else the
 * best stored barcode, else the item's plain barcode, else an empty string.
 */
using OMS.Models.Shared.Item.Barcode;
using OMS.Models.Shared.Item.SellingItem;

namespace OMS.ViewModels.BoxLabel.Helpers;

public class BoxLabelBarcodeResolver
{
    public string Resolve(SellingItemModel item, IEnumerable<ItemBarcodeDto> itemBarcodes)
    {
        if (!string.IsNullOrWhiteSpace(item?.BarcodeForPrint))
        {
            return item.BarcodeForPrint.Trim();
        }

        // Stored barcodes without an Id or text are dropped. DefaultForPrint outranks IsDefault,
        // and remaining ties go to the lowest Id.
        var barcode = (itemBarcodes ?? Enumerable.Empty<ItemBarcodeDto>())
            .Where(x => x != null && !string.IsNullOrWhiteSpace(x.Barcode) && x.Id != null)
            .OrderByDescending(x => x.DefaultForPrint)
            .ThenByDescending(x => x.IsDefault)
            .ThenBy(x => x.Id ?? long.MaxValue)
            .FirstOrDefault();
        if (barcode != null)
        {
            return barcode.Barcode.Trim();
        }

        return !string.IsNullOrWhiteSpace(item?.Barcode) ? item.Barcode.Trim() : string.Empty;
    }
}
