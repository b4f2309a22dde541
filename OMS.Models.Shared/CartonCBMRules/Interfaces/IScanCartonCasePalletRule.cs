/*
 * Case rule that also holds how many cases fit on a pallet.
 */
namespace OMS.Models.Shared.CartonCBMRules.Interfaces;

public interface IScanCartonCasePalletRule : IScanCartonCaseRule
{
    decimal? CasePerPallet { get; set; }
}
