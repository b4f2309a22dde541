namespace OMS.Shared.Common.Managers.CartonsCase.Models;

/// <summary>
/// Quantities worked out by one CartonCaseManager calculation.
/// </summary>
public class CartonCaseManagerResult
{
    public decimal? OrderItemQty { get; set; }

    public decimal? QtyCasePack { get; set; }

    public decimal? CasePack { get; set; }

    public decimal? CasePerPallet { get; set; }

    public decimal? NumberOfPallets { get; set; }
}
