/*
 * A cached selling item with JSON typed as SellingItemModel, plus a description and a misc flag.
 * Barcodes is loaded from ItemBarcodes through ItemId.
 */
using System.Collections.Generic;
using OMS.Client.Data.Entities.Base;
using OMS.Models.Shared.Item.SellingItem;

namespace OMS.Client.Data.Entities;

public class SellingItemEntity : ClientBaseEntity<SellingItemModel>
{
    public virtual string Description { get; set; }
    public virtual bool IsMisc { get; set; }
    public virtual IList<ItemBarcodeEntity> Barcodes { get; set; }
}
