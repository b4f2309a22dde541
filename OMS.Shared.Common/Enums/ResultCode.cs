using System.ComponentModel;

namespace OMS.Shared.Common.Enums;

/// <summary>
/// The codes of the results the screens report, with the text shown for each ({0} and on stand for
/// what the result is about).
/// </summary>
public enum ResultCode
{
    [Description("Pallet {0} was not found.")]
    ShipOrder_PalletNotFound = 0,
}
