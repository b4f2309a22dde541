namespace OMS.Shared.Common.Enums;

/// <summary>
/// Keys of the application flags (Settings.AppFlags). OmsItemBrandCoefGenerator holds the cut
/// texts the item barcode lookup strips from a looked-up brand name.
/// </summary>
public enum AppFlagKey
{
    OmsItemBrandCoefGenerator = 0,
}
