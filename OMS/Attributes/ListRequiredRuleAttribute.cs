/*
 * Fails a value that is not an enumerable or yields no item. Unlike the other rules here, it does
 * not throw on a null model.
 */
using System.Collections;
using OMS.Resources;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Validation;

namespace OMS.Attributes
{
    /// <summary>
    /// Requires a list with at least one entry: null and empty lists fail.
    /// </summary>
    public class ListRequiredRuleAttribute : RuleAttribute
    {
        public ListRequiredRuleAttribute()
            : base(Dictionary.v_RequiredMessage)
        {
        }

        public override ValidationResult Validate(object model, object value)
        {
            if (this.IsDisabledRule(model))
            {
                return ValidationResult.Successful;
            }

            if (!this.IsEnableRule(model))
            {
                return ValidationResult.Successful;
            }

            // Only the first item is asked for, so a lazy sequence is not read to its end. A
            // string is IEnumerable too, so "" fails and "a" passes.
            if (value is not IEnumerable list || !list.GetEnumerator().MoveNext())
            {
                return ValidationResult.Fail;
            }

            return ValidationResult.Successful;
        }
    }
}
