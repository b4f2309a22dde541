/*
 * Carries the item rows of a vendor credits list, together with the columns to show or hide and
 * whether the item values are shown.
 */
using DevExpress.DataAccess.ObjectBinding;
using System.Collections.Generic;

namespace OMS.Reports.DataSources.VendorCredit;

[HighlightedClass]
public class VendorCreditsListDataSourceRow
{
    [HighlightedMember]
    public IList<VendorCreditsListDataSourceItemRow> Items { get; set; }

    [HighlightedMember]
    public IList<string> VisibleColumns { get; set; }

    [HighlightedMember]
    public IList<string> ColumnsToHide { get; set; }

    [HighlightedMember]
    public bool ShowItems { get; set; }
}
