/*
 * Label print kinds with display text: PalletLabel 0, CartonLabel 1 and CaseLabel 2.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.FreightPacking;

public enum FreightPackingLabelPrintType
{
    [Description("Pallet Label")]
    PalletLabel,
    [Description("Carton Label")]
    CartonLabel,
    [Description("Case Label")]
    CaseLabel,
}
