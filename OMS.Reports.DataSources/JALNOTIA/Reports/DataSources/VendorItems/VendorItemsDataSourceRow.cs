/*
 * Holds the item rows of a vendor items report along with an optional CurrentDate value.
 */
using DevExpress.DataAccess.ObjectBinding;
using System;
using System.Collections.Generic;

namespace OMS.Reports.DataSources.VendorItems;

[HighlightedClass]
public class VendorItemsDataSourceRow
{
    [HighlightedMember]
    public IList<VendorItemsItemDataSourceRow> Items { get; set; }

    [HighlightedMember]
    public DateTime? CurrentDate { get; set; }
}
