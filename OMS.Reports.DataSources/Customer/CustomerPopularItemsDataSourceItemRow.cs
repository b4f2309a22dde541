/*
 * Holds one item row for a customer popular-items report; the DevExpress Highlighted attributes
 * mark the class and its properties in the object data source designer.
 */
using OMS.Models.Shared.Base;
using System.Collections.Generic;
using DevExpress.DataAccess.ObjectBinding;

namespace OMS.Reports.DataSources.Customer
{
    [HighlightedClass]
    public class CustomerPopularItemsDataSourceItemRow
    {
        [HighlightedMember] public long? Id { get; set; }
        [HighlightedMember] public string? Area { get; set; }
        [HighlightedMember] public string? Name { get; set; }
        [HighlightedMember] public string? Description { get; set; }
        [HighlightedMember] public decimal? OrderedQty { get; set; }
        [HighlightedMember] public decimal? Rate { get; set; }
        [HighlightedMember] public string? UomAbbreviation { get; set; }

        /// <summary>
        /// Has no initializer, so it stays null until filled.
        /// </summary>
        [HighlightedMember] public IList<NameDateDto> Orders { get; set; }
    }
}
