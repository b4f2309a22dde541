/*
 * Maps SellingItemEntity to SellingItems with the shared client columns, Description and IsMisc.
 */
using OMS.Client.Data.Core;
using OMS.Client.Data.Entities;
using FluentNHibernate.Mapping;

namespace OMS.Client.Data.Mapping;

public class SellingItemMap : ClassMap<SellingItemEntity>
{
    public SellingItemMap()
    {
        Table("[SellingItems]");

        this.MapClientBase();

        Map(x => x.Description).Column("[Description]");
        Map(x => x.IsMisc);

        // Inverse and ReadOnly leave the barcodes' ItemId column to ItemBarcodeMap, so this
        // collection only loads and never writes.
        HasMany(x => x.Barcodes)
            .KeyColumn("[ItemId]")
            .Inverse()
            .ReadOnly();
    }
}
