/*
 * Each test builds a rule attribute, points it by name at a property of the nested OrderLine, then
 * calls Validate with an OrderLine and the value under test and checks the ValidationResult. The
 * rule reads the named property from that instance, so OrderLine's defaults (10 shipped, a bill
 * date of 10 May 2024 at 14:00) are what most cases are compared against. The numeric rule also
 * rewrites its own ErrorMessage from the opposite value, so that test reads the message right
 * after each failing call.
 */
using System;
using OMS.Attributes;
using OMS.ViewModels.Core.Validation;
using Xunit;

namespace OMS.Tests.Program;

/// <summary>
/// The main program's own validation rules: a uniqueness flag set by the server check, an e-mail
/// address, a quantity that may not drop below another one, and a date range.
/// </summary>
public class ProgramRuleAttributeTests
{
    /// <summary>
    /// Its properties are the opposite values the rules look up by name; a case changes one of them
    /// through an initializer.
    /// </summary>
    private sealed class OrderLine
    {
        public bool IsNameUnique { get; set; }

        public decimal? ShippedQty { get; set; } = 10m;

        public decimal? AllocatedQty { get; set; }

        public DateTime? BillDate { get; set; } = new DateTime(2024, 5, 10, 14, 0, 0);
    }

    [Theory]
    [InlineData("Acme", false, ValidationResult.Fail)]
    [InlineData("Acme", true, ValidationResult.Successful)]
    [InlineData("", false, ValidationResult.Successful)]
    public void ServerUnique_FailsWhenTheServerFlagSaysTaken(string name, bool isUnique, ValidationResult expected)
    {
        var rule = new ServerUniqueRuleAttribute { IsUniqueProperty = nameof(OrderLine.IsNameUnique), ErrorMessage = "Name is not unique." };

        // Only a non-empty name with a false flag fails; the empty name passes whatever the flag
        // holds.
        Assert.Equal(expected, rule.Validate(new OrderLine { IsNameUnique = isUnique }, name));
        // A property name the instance lacks throws instead of failing, and xUnit's Assert.Throws
        // needs exactly Exception, not a subtype.
        Assert.Throws<Exception>(() => new ServerUniqueRuleAttribute { IsUniqueProperty = "Missing" }.Validate(new OrderLine(), "Acme"));
    }

    [Theory]
    [InlineData("john.doe@example.com", ValidationResult.Successful)]
    [InlineData("john@mail.example.co", ValidationResult.Successful)]
    [InlineData("john.example.com", ValidationResult.Fail)]
    [InlineData(".john@example.com", ValidationResult.Fail)]
    [InlineData("@example.com", ValidationResult.Fail)]
    [InlineData("john@example", ValidationResult.Fail)]
    [InlineData(null, ValidationResult.Successful)]
    public void Email_AcceptsOneWellFormedAddress(string value, ValidationResult expected)
    {
        // A null passes, while a missing '@', a leading dot, an empty local part or a domain with
        // no dot fails.
        Assert.Equal(expected, new EmailRuleAttribute().Validate(new OrderLine(), value));
    }

    [Fact]
    public void GreaterOrEquals_FailsBelowTheOppositeQuantityAndNamesIt()
    {
        var rule = new GreaterOrEqualsThanValueNumericRuleAttribute
        {
            OppositeProperty = nameof(OrderLine.ShippedQty),
            ErrorMessage = "Must be greater or equals than shipped quantity {0:#,0.#####}.",
            ComparisonType = ComparisonType.GreaterOrEqual,
        };

        Assert.Equal(ValidationResult.Successful, rule.Validate(new OrderLine(), 10m));
        // 8 is below the default 10 shipped, and the format "#,0.#####" drops trailing zeros,
        // giving "10" here and "12.5" for 12.5.
        Assert.Equal(ValidationResult.Fail, rule.Validate(new OrderLine(), 8m));
        Assert.Equal("Must be greater or equals than shipped quantity 10.", rule.ErrorMessage);
        // The message is formatted again on each call from that instance's opposite value, so it
        // follows the 12.5.
        Assert.Equal(ValidationResult.Fail, rule.Validate(new OrderLine { ShippedQty = 12.5m }, 8m));
        Assert.Equal("Must be greater or equals than shipped quantity 12.5.", rule.ErrorMessage);

        // Split sale order: the allocated sum may not exceed the item's quantity.
        var split = new GreaterOrEqualsThanValueNumericRuleAttribute { OppositeProperty = nameof(OrderLine.AllocatedQty), Invert = true };
        // With Invert the opposite may not exceed the value: 4 allocated against 10 passes, 12
        // against 10 fails.
        Assert.Equal(ValidationResult.Successful, split.Validate(new OrderLine { AllocatedQty = 4m }, 10m));
        Assert.Equal(ValidationResult.Fail, split.Validate(new OrderLine { AllocatedQty = 12m }, 10m));
    }

    [Fact]
    public void DateRange_RejectsAnEndDayBeforeTheStartDay()
    {
        var rule = new DateRangeRuleAttribute { StartDate = nameof(OrderLine.BillDate), ErrorMessage = "Due Date must be equal or greater than Bill Date" };

        // The bill date holds 14:00, yet a due date of 10 May at midnight passes and 9 May fails,
        // so days are compared without times; a null start date passes.
        Assert.Equal(ValidationResult.Successful, rule.Validate(new OrderLine(), new DateTime(2024, 5, 10)));
        Assert.Equal(ValidationResult.Successful, rule.Validate(new OrderLine(), new DateTime(2024, 6, 9)));
        Assert.Equal(ValidationResult.Fail, rule.Validate(new OrderLine(), new DateTime(2024, 5, 9)));
        Assert.Equal(ValidationResult.Successful, rule.Validate(new OrderLine { BillDate = null }, new DateTime(2024, 5, 9)));
    }
}
