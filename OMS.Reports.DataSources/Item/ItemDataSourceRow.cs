/*
 * Holds the top-level data for an item report: a date, the list of item rows, and the settings
 * that choose which columns, custom columns and images appear. The DevExpress attributes mark the
 * class and its members so they stand out when the type is bound as an object data source.
 */
using DevExpress.DataAccess.ObjectBinding;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums.Item;
using System;
using System.Collections.Generic;

namespace OMS.Reports.DataSources.Item;

[HighlightedClass]
public class ItemDataSourceRow
{
    [HighlightedMember]
    public DateTime CurrentDate { get; set; }

    [HighlightedMember]
    public IList<ItemListDataSourceRow> Items { get; set; }

    /// <summary>
    /// Both column lists are plain string collections with no link enforced here, so nothing in
    /// this class stops a name from appearing in both VisibleColumns and ColumnsToHide.
    /// </summary>
    [HighlightedMember]
    public IList<string> VisibleColumns { get; set; }
    [HighlightedMember]
    public IList<string> ColumnsToHide { get; set; }
    [HighlightedMember]
    public bool HideItemImage { get; set; }

    [HighlightedMember]
    public bool IsExtendedView { get; set; }

    [HighlightedMember]
    public IList<NameDto> CustomColumns { get; set; }
    [HighlightedMember]
    public IList<ItemType> ItemTypes { get; set; }

    [HighlightedMember]
    public string? PriceLevelATitle { get; set; }
    [HighlightedMember]
    public string? PriceLevelBTitle { get; set; }
    [HighlightedMember]
    public string? PriceLevelCTitle { get; set; }
}
