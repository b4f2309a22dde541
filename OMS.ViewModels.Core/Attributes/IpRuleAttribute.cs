/*
 * Accepts null, empty or non-string values, and otherwise requires a dotted IPv4 address made of
 * four octets.
 */
using System;
using System.Text.RegularExpressions;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.Core.Attributes
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    public class IpRuleAttribute : RuleAttribute
    {
        public IpRuleAttribute()
            : base("IP is incorrect")
        {
        }

        public override ValidationResult Validate(object model, object value)
        {
            if (model == null)
            {
                throw new ArgumentNullException(nameof(model));
            }

            // Non-string values, such as numbers, become null here and pass.
            var valueAsString = value as string;
            if (valueAsString == null || string.IsNullOrEmpty(valueAsString))
            {
                return ValidationResult.Successful;
            }

            Regex regex = new Regex(
                @"^([1-9]|[1-9][0-9]|1[0-9][0-9]|2[0-4][0-9]|25[0-5])(\.([0-9]|[1-9][0-9]|1[0-9][0-9]|2[0-4][0-9]|25[0-5])){3}$");

            if ((valueAsString != "") && (!regex.IsMatch(valueAsString)))
            {
                return ValidationResult.Fail;
            }

            return ValidationResult.Successful;
        }
    }
}
