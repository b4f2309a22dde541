/*
 * General case calculator input, plus a flag for rounding order quantity by company settings.
 */
namespace OMS.Models.Shared.CaseCalculator;

public class CaseCalculatorCasesByQtyModel
    : CaseCalculatorGeneralModel
{
    public bool TryRoundUpOrderQtyByCompanySettings { get; set; }
}
