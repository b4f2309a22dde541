/*
 * Visibility flags for the pallet label's optional sections, carried in
 * ShipOrderPalletDataSource.FormBuilderFields. Each flag is a plain bool that reads false until
 * the caller sets it.
 */
using DevExpress.DataAccess.ObjectBinding;

namespace OMS.Reports.DataSources.Label.ShipOrder.Pallet
{
    [HighlightedClass]
    public class ShipOrderPalletFormBuilderDataSourceRow
    {
        [HighlightedMember] public bool ShowPalletName { get; set; }
        [HighlightedMember] public bool ShowAddressTo { get; set; }
        [HighlightedMember] public bool ShowAddressFrom { get; set; }
        [HighlightedMember] public bool ShowBrand { get; set; }
        [HighlightedMember] public bool ShowCustomerPoNumber { get; set; }
        [HighlightedMember] public bool ShowShippingInstructions { get; set; }
        [HighlightedMember] public bool ShowCartonsOnPallet { get; set; }
        [HighlightedMember] public bool ShowTotalForShipment { get; set; }
    }
}
