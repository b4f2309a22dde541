/*
 * Marker attribute with no data that can only be placed on classes.
 */
using System;

namespace OMS.Shared.Common.Attributes
{
    [AttributeUsage(AttributeTargets.Class)]
    public class OfflineAccessAttribute : Attribute
    {
    }
}
