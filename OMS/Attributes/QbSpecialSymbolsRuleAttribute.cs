using System;
using OMS.Resources;
using OMS.ViewModels.Core.Attributes;

namespace OMS.Attributes
{
    /// <summary>
    /// Names sent to QuickBooks: only letters, digits, space and the symbols - _ # , . are allowed.
    /// Empty values pass.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    public class QbSpecialSymbolsRuleAttribute : RegularExpressionRuleAttribute
    {
        public QbSpecialSymbolsRuleAttribute()
            : base("^[-a-zA-Z0-9 _#,.]+$", Dictionary.v_CantContainSpecialSymbols)
        {
        }
    }
}
