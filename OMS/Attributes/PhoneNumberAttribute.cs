using System;
using OMS.ViewModels.Core.Attributes;

namespace OMS.Attributes
{
    /// <summary>
    /// A phone number: digits with the usual separators (spaces, dots, dashes, brackets, a leading plus). Empty values pass.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    public class PhoneNumberAttribute : RegularExpressionRuleAttribute
    {
        public PhoneNumberAttribute()
            : base(@"^\+?[0-9\s\.\-\(\)]*$")
        {
        }
    }
}
