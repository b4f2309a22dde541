/*
 * Marker attribute with no data, allowed once on any kind of target.
 */
using System;

namespace OMS.Shared.Common.Attributes
{
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
    public class IgnoreAttribute : Attribute
    {
    }
}
