/*
 * Pallet label row for a ship order. It adds the pallet name, brands and carton counts to the base
 * fields, plus a nested FormBuilderFields row of layout flags.
 */
using DevExpress.DataAccess.ObjectBinding;

namespace OMS.Reports.DataSources.Label.ShipOrder.Pallet
{
    [HighlightedClass]
    public class ShipOrderPalletDataSource : BaseShipOrderLabelDataSource
    {
        [HighlightedMember] public string Name { get; set; }
        [HighlightedMember] public string UnitLabelPlural { get; set; } = "pallets";
        [HighlightedMember] public string Brands { get; set; }
        /// <summary>
        /// Carton counts are nullable while TotalPallets is not, so missing carton data stays
        /// distinct from zero.
        /// </summary>
        [HighlightedMember] public int? CartonsCount { get; set; }
        [HighlightedMember] public int TotalPallets { get; set; }
        [HighlightedMember] public int? TotalCartons { get; set; }
        [HighlightedMember] public ShipOrderPalletFormBuilderDataSourceRow FormBuilderFields { get; set; }
    }
}
