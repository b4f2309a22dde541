/*
 * Field attribute carrying one integer margin; there is no range check, so zero or negative values
 * are kept.
 */
using System;
namespace OMS.Shared.Common.Attributes
{
    [AttributeUsage(AttributeTargets.Field)]
    public class MarkupMarginAttribute : Attribute
    {
        public MarkupMarginAttribute(int margin)
        {
            Margin = margin;
        }
        public int Margin { get; set; }
    }
}
