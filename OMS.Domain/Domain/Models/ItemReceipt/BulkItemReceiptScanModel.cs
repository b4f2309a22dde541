/*
 * Carries the data of one scan during bulk item receiving: the receipt it belongs to, the scanned
 * item and search term, case-pack and pallet quantities, unit of measure, image, part number,
 * dimensions, weight, expiration date and two log strings. It has no logic, and every value is
 * nullable, so any of them may be absent.
 */
using OMS.Models.Shared.Item.SellingItem;

namespace OMS.Domain.Models.ItemReceipt;

public class BulkItemReceiptScanModel
{
    public ItemReceiptListItemModel ItemReceipt { get; set; }

    public SellingItemModel Item { get; set; }

    public decimal? QtyCasePack { get; set; }

    public decimal? CasePack { get; set; }

    public decimal? PiecesPerUnit { get; set; }
    
    public long? ItemReceiptItemId { get; set; }
    
    public string SearchTerm { get; set; }

    public string ExceptionLog { get; set; }
    
    public string SecondaryLog { get; set; }

    public decimal? CasePerPallet { get; set; }

    public decimal? QtyPerPallet { get; set; }

    public decimal? PalletsQty { get; set; }
    
    public DateTime? ExpirationDate { get; set; }
    
    /// <summary>
    /// No initializer, so the list stays null until a caller assigns it.
    /// </summary>
    public IList<long> PalletIds { get; set; }

    public long? UnitOfMeasureId { get; set; }

    public long? ImageId { get; set; }

    public string ManufacturerPartNumber { get; set; }

    public decimal? Length { get; set; }

    public decimal? Width { get; set; }

    public decimal? Height { get; set; }

    public decimal? ItemWeight { get; set; }
}
