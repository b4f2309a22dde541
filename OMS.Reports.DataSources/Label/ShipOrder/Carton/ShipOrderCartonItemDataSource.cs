/*
 * Holds one item line of a ship-order carton label: id, position, name, description, quantity,
 * case figures and tags.
 */
using DevExpress.DataAccess.ObjectBinding;

namespace OMS.Reports.DataSources.Label.ShipOrder.Carton
{
    [HighlightedClass]
    public class ShipOrderCartonItemDataSource
    {
        [HighlightedMember] public long? Id { get; set; }
        [HighlightedMember] public int Index { get; set; }
        [HighlightedMember] public string Name { get; set; }
        [HighlightedMember] public string Description { get; set; }
        [HighlightedMember] public decimal Qty { get; set; }
        /// <summary>
        /// CasesQty is nullable while Qty and TotalCases are not, so only the per-case figure can
        /// be missing.
        /// </summary>
        [HighlightedMember] public decimal? CasesQty { get; set; }
        [HighlightedMember] public decimal TotalCases { get; set; }
        [HighlightedMember] public string Tags { get; set; }
    }
}
