/*
 * Maps ItemBarcodeEntity to ItemBarcodes. It uses MapBase, so the Name alias is not mapped and the
 * barcode is stored only in the Barcode column.
 */
using OMS.Client.Data.Core;
using OMS.Client.Data.Entities;
using FluentNHibernate.Mapping;

namespace OMS.Client.Data.Mapping;

public class ItemBarcodeMap : ClassMap<ItemBarcodeEntity>
{
    public ItemBarcodeMap()
    {
        Table("[ItemBarcodes]");

        this.MapBase();

        Map(x => x.RemoteId);
        Map(x => x.Barcode);
        Map(x => x.ItemId);
        Map(x => x.Json).Column("[Json]");

        // The read-only reference shares the ItemId column with the scalar, which is the one that
        // gets written.
        References(x => x.Item)
            .Column("[ItemId]")
            .ReadOnly();
    }
}
