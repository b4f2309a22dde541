/*
 * Shows the pallet's ship-to address as an overview block, and only when the server returned a
 * block with a non-empty ship-to text.
 */
using OMS.Models.Shared.Dictionaries.Pallet;
using OMS.Resources;

namespace OMS.ViewModels.Dictionary.Pallet.Overview;

public class PalletOverviewShipAddressViewModel : PalletOverviewBlockViewModel
{
    private readonly PalletOverviewShipAddressBlock? _model;

    public PalletOverviewShipAddressViewModel(PalletOverviewShipAddressBlock? model)
    {
        _model = model;
    }

    public override PalletOverviewBlockType BlockType => PalletOverviewBlockType.ShipAddress;

    /// <summary>
    /// A missing block and an empty address both hide the block.
    /// </summary>
    public override bool IsVisible => _model != null && !string.IsNullOrEmpty(_model.ShipTo);

    public string Title => Resources.Dictionary.l_PalletOverview_WhereIsItGoing;

    public string? ShipTo => _model?.ShipTo;
}
