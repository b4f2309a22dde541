/*
 * Required rule that, when FullRequired is set, also demands a DateRange whose start and end dates
 * are both present.
 */
using OMS.ViewModels.Core.Validation;
using OMS.Shared.Common.DateRange;
using OMS.Resources;

namespace OMS.ViewModels.Core.Attributes
{
    public class RequiredDateRangeRuleAttribute : RequiredRuleAttribute
    {
        public bool FullRequired { get; set; }

        public override ValidationResult Validate(object model, object value)
        {
            var result = base.Validate(model, value);

            // Checked only after the base required check passes; when FullRequired is true, a
            // value that is not a DateRange fails here.
            if (result == ValidationResult.Successful && this.FullRequired &&
                (!(value is DateRange dateRange) || dateRange.StartDate == null || dateRange.EndDate == null))
            {
                return ValidationResult.Fail;
            }

            return result;
        }
    }
}
