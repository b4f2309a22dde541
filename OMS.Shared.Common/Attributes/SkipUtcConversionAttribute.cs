/*
 * Marker attribute with no data for properties and fields.
 */
using System;

namespace OMS.Shared.Common.Attributes
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class SkipUtcConversionAttribute : Attribute
    {
    }
}
