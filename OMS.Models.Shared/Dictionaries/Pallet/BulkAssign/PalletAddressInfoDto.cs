using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Dictionaries.Pallet.BulkAssign;

/// <summary>
/// Address data for one pallet label. ShipOrderId is nullable, so a pallet may have no ship order.
/// </summary>
public class PalletAddressInfoDto : BaseDto
{
    public string PalletNumber { get; set; }
    public string OrderNumber { get; set; }

    public string ShipFromAddress { get; set; }

    public string ShipToName { get; set; }
    public string ShipToAddress { get; set; }
    
    public string Barcode { get; set; }
    public string ShipOrderBarcode { get; set; }
    public long? ShipOrderId { get; set; }
    public string ShipOrderNumber { get; set; }
    public string CustomerDisplayName { get; set; }

    // Read by the production line's pallet labels: the pallet, the storage address it stands at
    // and the item quantity allocated on it.
    public long? PalletId => Id;
    public string PalletName => PalletNumber;
    public long? AddressId { get; set; }
    public string AddressName { get; set; }
    public bool AddressActive { get; set; }
    public string ItemName { get; set; }
    public decimal? AllocatedQty { get; set; }
}
