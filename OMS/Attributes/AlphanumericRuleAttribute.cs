using System;
using OMS.Resources;
using OMS.ViewModels.Core.Attributes;

namespace OMS.Attributes
{
    /// <summary>
    /// Letters (Latin, Hebrew, Cyrillic) and digits only. Empty values pass.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    public class AlphanumericRuleAttribute : RegularExpressionRuleAttribute
    {
        public AlphanumericRuleAttribute()
            : base("^[a-zA-Z0-9\\p{IsHebrew}\\p{IsCyrillic}]+$", Dictionary.v_alphanumericMessage)
        {
        }
    }
}
