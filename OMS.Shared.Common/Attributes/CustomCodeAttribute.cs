/*
 * Field attribute that attaches one read-only string code, which only the constructor can set.
 */
using System;

namespace OMS.Shared.Common.Attributes
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public class CustomCodeAttribute : Attribute
    {
        public CustomCodeAttribute(string code)
        {
            Code = code;
        }

        public string Code { get; }
    }
}
