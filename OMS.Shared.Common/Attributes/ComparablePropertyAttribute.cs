/*
 * Property attribute naming another property by string; the name is stored as given, with no check
 * that such a property exists.
 */
using System;

namespace OMS.Shared.Common.Attributes
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class ComparablePropertyAttribute : Attribute
    {
        public ComparablePropertyAttribute(string propertyName)
        {
            PropertyName = propertyName;
        }

        public string PropertyName { get; set; }
    }
}
