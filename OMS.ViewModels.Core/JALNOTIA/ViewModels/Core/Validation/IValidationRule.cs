/*
 * A single rule with an error message, an Order, a settable RuleGroup and Validate(model, value).
 */
namespace OMS.ViewModels.Core.Validation;

public interface IValidationRule
{
    string ErrorMessage { get; }

    int Order { get; }

    string RuleGroup { get; set; }

    ValidationResult Validate(object model, object value);
}
