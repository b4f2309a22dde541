/*
 * Case calculator input: the models to process and a flag to skip order quantity calculation.
 */
namespace OMS.Models.Shared.CaseCalculator;

public class CaseCalculatorGeneralModel
{
    public IList<CaseCalculatorModel> Models { get; set; }

    public bool DoNotCalculateOrderQty { get; set; }
}
