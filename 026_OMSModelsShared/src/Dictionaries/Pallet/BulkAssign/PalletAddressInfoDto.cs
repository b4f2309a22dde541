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
}
