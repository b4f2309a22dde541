using System;
using OMS.Resources;
using OMS.ViewModels.Core.Attributes;

namespace OMS.Attributes
{
    /// <summary>
    /// One e-mail address, checked with the pattern the settings screens use. Empty values pass.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    public class EmailRuleAttribute : RegularExpressionRuleAttribute
    {
        public EmailRuleAttribute()
            : base(
                @"(?i)^(?!\.)(""([^""\r\\]|\\[""\r\\])*""|([-a-z0-9!#$%&'*+/=?^_`{|}~]|(?<!\.)\.)+)(?<!\.)@[a-z0-9][\w\.-]*[a-z0-9]\.[a-z][a-z\.]*[a-z]$",
                Dictionary.v_invalidEmail)
        {
        }
    }
}
