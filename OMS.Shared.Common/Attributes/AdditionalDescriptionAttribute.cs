/*
 * Attribute holding one settable string Value; no AttributeUsage is declared, so the language
 * defaults apply.
 */
using System;

namespace OMS.Shared.Common.Attributes
{
    public class AdditionalDescriptionAttribute : Attribute
    {
        public string Value { get; set; }
    }
}
