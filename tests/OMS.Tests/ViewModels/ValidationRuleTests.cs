/*
 * Each test builds one rule attribute, sets its properties and calls Validate with a form and a
 * candidate value. The rules look up the form's properties by the names they are given, here
 * through nameof. A rule instance also keeps state between calls: after a failure its ErrorMessage
 * holds the bounds of that failure.
 */
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Validation;
using Xunit;

namespace OMS.Tests.ViewModels;

/// <summary>
/// The property rules the edit forms validate with: a required value, a numeric range (fixed or read from
/// another property of the model), and the model flags that switch a rule off.
/// </summary>
public class ValidationRuleTests
{
    /// <summary>
    /// A bare instance leaves every rule switched on (SkipChecks false, CheckQty true), so each
    /// test flips only the flag it is checking.
    /// </summary>
    private sealed class OrderForm
    {
        public bool SkipChecks { get; set; }

        public bool CheckQty { get; set; } = true;

        /// <summary>
        /// CreditLimit is a double while the tested values are decimals, so a maximum read from it
        /// crosses numeric types: against 500, 499m passes and 501m fails.
        /// </summary>
        public double CreditLimit { get; set; } = 500;

        /// <summary>
        /// Nullable, so a bare form has no value here; the test at 163 shows that a null bound
        /// leaves the maximum open.
        /// </summary>
        public decimal? AvailableQty { get; set; }
    }

    /// <summary>
    /// A whitespace-only string fails like null, but 0 counts as present, so Required is not a zero
    /// check.
    /// </summary>
    [Theory]
    [InlineData(null, ValidationResult.Fail)]
    [InlineData("   ", ValidationResult.Fail)]
    [InlineData("PO-1", ValidationResult.Successful)]
    [InlineData(0, ValidationResult.Successful)]
    public void Required_FailsOnlyOnMissingOrBlankValues(object value, ValidationResult expected)
    {
        Assert.Equal(expected, new RequiredRuleAttribute("required").Validate(new OrderForm(), value));
    }

    [Fact]
    public void Required_IsSwitchedOffByTheModelsDisableOrEnableFlag()
    {
        // The disable flag turns the rule off when true, and the enable flag turns it off when
        // false.
        var disableRule = new RequiredRuleAttribute("required") { IsDisableValidationProperty = nameof(OrderForm.SkipChecks) };
        Assert.Equal(ValidationResult.Fail, disableRule.Validate(new OrderForm(), null));
        Assert.Equal(ValidationResult.Successful, disableRule.Validate(new OrderForm { SkipChecks = true }, null));

        var enableRule = new RequiredRuleAttribute("required") { IsEnableValidationProperty = nameof(OrderForm.CheckQty) };
        Assert.Equal(ValidationResult.Fail, enableRule.Validate(new OrderForm(), null));
        Assert.Equal(ValidationResult.Successful, enableRule.Validate(new OrderForm { CheckQty = false }, null));
    }

    [Theory]
    [InlineData(-1d, ValidationResult.Fail)]
    [InlineData(0d, ValidationResult.Successful)]
    [InlineData(100d, ValidationResult.Successful)]
    [InlineData(100.5d, ValidationResult.Fail)]
    [InlineData(null, ValidationResult.Successful)]
    public void NumericRange_AcceptsValuesWithinTheBoundsInclusive(object value, ValidationResult expected)
    {
        // Null passes, so a range rule alone does not make a value mandatory.
        var rule = new NumericRangeRuleAttribute { MinValue = 0, MaxValue = 100, ErrorMessagePattern = "{0}..{1}" };

        Assert.Equal(expected, rule.Validate(new OrderForm(), value));
    }

    [Fact]
    public void NumericRange_TakesTheMaximumFromTheModelsOppositeProperty()
    {
        var rule = new NumericRangeRuleAttribute { MinValue = 0, MaxValueOppositeProperty = nameof(OrderForm.CreditLimit), ErrorMessagePattern = "{0}..{1}" };
        var form = new OrderForm { CreditLimit = 500 };

        Assert.Equal(ValidationResult.Successful, rule.Validate(form, 499m));
        Assert.Equal(ValidationResult.Fail, rule.Validate(form, 501m));
    }

    [Fact]
    public void NumericRange_LeavesTheMaximumOpenWhileTheOppositePropertyIsEmpty()
    {
        // With AvailableQty null only the minimum applies: 5 passes and -1 fails. Once
        // AvailableQty is 3, the same 5 fails.
        var rule = new NumericRangeRuleAttribute { MinValue = 0, MaxValueOppositeProperty = nameof(OrderForm.AvailableQty), ErrorMessagePattern = "{0}..{1}" };

        Assert.Equal(ValidationResult.Successful, rule.Validate(new OrderForm(), 5m));
        Assert.Equal(ValidationResult.Fail, rule.Validate(new OrderForm(), -1m));
        Assert.Equal(ValidationResult.Fail, rule.Validate(new OrderForm { AvailableQty = 3 }, 5m));
    }

    [Fact]
    public void NumericRange_MessageNamesTheBoundsOfTheLatestFailure()
    {
        // The second failure gives "From 0 to 300", not the first failure's 500, so the
        // placeholders are filled again on each failure.
        var rule = new NumericRangeRuleAttribute { MinValue = 0, MaxValueOppositeProperty = nameof(OrderForm.CreditLimit), ErrorMessage = "From {0} to {1}" };

        Assert.Equal(ValidationResult.Fail, rule.Validate(new OrderForm { CreditLimit = 500 }, 501m));
        Assert.Equal(ValidationResult.Fail, rule.Validate(new OrderForm { CreditLimit = 300 }, 301m));
        Assert.Equal("From 0 to 300", rule.ErrorMessage);
    }
}
