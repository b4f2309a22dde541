/*
 * Attribute that tags any kind of target with a commission type and a group index; both are set
 * once by the constructor and are read-only afterwards, and the index defaults to 0 when it is
 * omitted.
 */
using OMS.ECommerce.Models.Enums;
using System;

namespace OMS.ECommerce.Models.Attributes
{
    [AttributeUsage(AttributeTargets.All)]
    public class ECommerceChannelCommissionTypeAttribute : Attribute
    {
        public ECommerceChannelCommissionTypeAttribute(ECommerceChannelCommissionType type, int groupIndex = 0)
        {
            Type = type;
            GroupIndex = groupIndex;
        }

        public ECommerceChannelCommissionType Type { get; }

        public int GroupIndex { get; }
    }
}
