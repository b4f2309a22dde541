/*
 * A cached barcode belonging to one selling item.
 */
using OMS.Client.Data.Entities.Base;
using OMS.Models.Shared.Item.Barcode;

namespace OMS.Client.Data.Entities;

public class ItemBarcodeEntity : ClientBaseEntity<ItemBarcodeDto>
{
    /// <summary>
    /// Name is an alias for Barcode, so the shared Name member reads and writes the barcode text.
    /// </summary>
    public override string Name { get => Barcode; set => Barcode = value; }

    public virtual string Barcode { get; set; }

    public virtual long ItemId { get; set; }
    public virtual SellingItemEntity Item { get; set; }
}
