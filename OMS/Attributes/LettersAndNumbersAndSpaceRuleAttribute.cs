using System;
using OMS.Resources;
using OMS.ViewModels.Core.Attributes;

namespace OMS.Attributes
{
    /// <summary>
    /// Letters (Latin, Hebrew, Cyrillic), digits and spaces only. Empty values pass.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    public class LettersAndNumbersAndSpaceRuleAttribute : RegularExpressionRuleAttribute
    {
        public LettersAndNumbersAndSpaceRuleAttribute()
            : base("^[a-zA-Z0-9\\p{IsHebrew}\\p{IsCyrillic} ]+$", Dictionary.v_onlyLettersAndNumbersAndSpaceMessage)
        {
        }
    }
}
