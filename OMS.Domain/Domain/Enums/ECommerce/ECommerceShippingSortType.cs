/*
 * Sort order for e-commerce shipping options: fastest or cheapest.
 */
using System.ComponentModel;

namespace OMS.Domain.Enums.ECommerce;

public enum ECommerceShippingSortType
{
    [Description("Fastest")] Fastest,
    [Description("Cheapest")] Cheapest,

}
