/*
 * Data for a purchase orders list report: the current date, the item rows, column visibility lists
 * and display switches.
 */
using System;
using System.Collections.Generic;
using DevExpress.DataAccess.ObjectBinding;

namespace OMS.Reports.DataSources.PurchaseOrderReport;

[HighlightedClass]
public class PurchaseOrdersListDataSourceRow
{
    [HighlightedMember]
    public DateTime CurrentDate { get; set; }

    [HighlightedMember]
    public IList<PurchaseOrdersListDataSourceItemRow> Items { get; set; }

    /// <summary>
    /// VisibleColumns and ColumnsToHide are separate lists, and nothing here resolves a column name
    /// that appears in both.
    /// </summary>
    [HighlightedMember]
    public IList<string> VisibleColumns { get; set; }

    [HighlightedMember]
    public IList<string> ColumnsToHide { get; set; }

    [HighlightedMember]
    public bool ShowItems { get; set; }

    [HighlightedMember]
    public bool ShowUom { get; set; }

    /// <summary>
    /// Unlike the other members, CancelDateName carries no HighlightedMember attribute.
    /// </summary>
    public string CancelDateName { get; set; }
}
