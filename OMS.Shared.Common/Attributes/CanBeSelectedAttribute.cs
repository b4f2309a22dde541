/*
 * Attribute that records one selectable flag, fixed at construction and allowed once on any kind
 * of target.
 */
using System;

namespace OMS.Shared.Common.Attributes
{
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
    public class CanBeSelectedAttribute: Attribute
    {
        public bool CanBeSelected { get; private set; }

        public CanBeSelectedAttribute(bool canBeSelected)
        {
            CanBeSelected = canBeSelected;
        }
    }
}
