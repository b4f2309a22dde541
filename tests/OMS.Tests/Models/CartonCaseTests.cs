/*
 * Runs CartonCaseManager over CartonCaseManagerModel inputs and checks the case count, pallet
 * count, order quantity and CBM it works out. The inputs cover a quantity, a case count, rounding
 * up to whole cases, converting a line's unit through a carton rule, and choosing between carton
 * and item CBM.
 */
using OMS.Models.Shared.CartonCBMRules;
using OMS.Shared.Common.Managers.CartonsCase;
using OMS.Shared.Common.Managers.CartonsCase.Models;
using OMS.UnitOfMeasure.Models;
using Xunit;

namespace OMS.Tests.Models;

/// <summary>
/// Case / pallet / unit-of-measure arithmetic that order lines rely on (CartonCaseManager).
/// </summary>
public class CartonCaseTests
{
    /// <summary>
    /// xUnit builds a new test-class instance for each test, so each test gets its own manager.
    /// </summary>
    private readonly CartonCaseManager _manager = new();

    [Fact]
    public void CasesByQty_DividesByUnitsPerCaseAndCasesPerPallet()
    {
        // 120 units / 12 per case = 10 cases, and 10 cases / 5 per pallet = 2 pallets. The
        // quantity stays 120.
        var result = _manager.CalculateCasesByQty(new CartonCaseManagerModel { Qty = 120, QtyCasePack = 12, CasePerPallet = 5 }, false);

        Assert.Equal(10m, result.CasePack);
        Assert.Equal(2m, result.NumberOfPallets);
        Assert.Equal(120m, result.OrderItemQty);
    }

    [Fact]
    public void ByCasePack_ZeroCasesWithoutUnitsPerCaseKeepsTheQuantity()
    {
        // With no units per case, a case count of 0 must leave the quantity at 24 and QtyCasePack
        // null. The messages report the values actually produced.
        var result = _manager.CalculateByCasePack(new CartonCaseManagerModel { Qty = 24, CasePack = 0 }, false);

        Assert.True(result.OrderItemQty == 24m, $"order quantity became {result.OrderItemQty} when the case count was set to 0");
        Assert.True(result.QtyCasePack == null, $"units per case became {result.QtyCasePack} from a case count of 0");
    }

    [Theory]
    [InlineData(25, 36)]     // 2.083 cases -> 3 cases
    [InlineData(48.06, 48)]  // 4.005 cases: below the 0.01 threshold, rounds down to 4 cases
    [InlineData(24, 24)]     // whole cases stay
    public void Roundup_SnapsQuantityToWholeCases(decimal qty, decimal expected)
    {
        var model = new CartonCaseManagerModel { Qty = qty, QtyCasePack = 12 };

        // CasePack is checked as the rounded quantity divided by 12, so the quantity and the case
        // count must agree after rounding.
        var result = _manager.Roundup(model);

        Assert.Equal(expected, result.OrderItemQty);
        Assert.Equal(expected / 12, result.CasePack);
    }

    [Fact]
    public void CaseUomByQty_ConvertsTheLineUnitThroughItsCoefficient()
    {
        // The rule's case unit has id 50 and holds 12 units per case. A line in unit 7 is
        // converted through its Coef of 6, while a line in unit 50 is divided directly.
        var rule = new CartonCBMRuleDto { CaseUnitOfMeasureId = 50, QtyInCaseUom = 12, UnitsPerCase = 12, CartonPerPallet = 4 };

        // Line in a unit worth 6 base units: 4 of them = 24 base units = 2 cases of 12.
        var inOtherUnit = _manager.CalculateCaseUomByQty(new CartonCaseManagerModel
        {
            Qty = 4, UnitOfMeasure = new UnitOfMeasureDto { Id = 7, Coef = 6 }, CartonCbmRule = rule
        });
        // Line already in the case unit: 24 / 12 = 2 cases.
        var inCaseUnit = _manager.CalculateCaseUomByQty(new CartonCaseManagerModel
        {
            Qty = 24, UnitOfMeasure = new UnitOfMeasureDto { Id = 50, Coef = 1 }, CartonCbmRule = rule
        });

        Assert.Equal(2m, inOtherUnit.CasePack);
        Assert.Equal(2m, inCaseUnit.CasePack);
    }

    [Fact]
    public void Cbm_UsesCartonCbmOnlyWhenTheRuleMatchesUnitsPerCase()
    {
        var rule = new CartonCBMRuleDto { UnitsPerCase = 10, CartonCBM = 0.5m };

        // byCarton: 10 units per case matches the rule's 10, so 3 cases × 0.5 = 1.5. byItem: 6 per
        // case does not match, so 30 units × 0.01 = 0.3.
        var byCarton = _manager.CalculateCbm(new CartonCaseManagerModel { Qty = 30, QtyCasePack = 10, CasePack = 3, CartonCbmRule = rule, ItemTotalCartonCBM = 0.01m });
        var byItem = _manager.CalculateCbm(new CartonCaseManagerModel { Qty = 30, QtyCasePack = 6, CasePack = 5, CartonCbmRule = rule, ItemTotalCartonCBM = 0.01m });

        Assert.Equal(1.5m, byCarton);
        Assert.Equal(0.3m, byItem);
    }
}
