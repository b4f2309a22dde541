using System.Collections.Generic;
using OMS.ECommerce.Models.EcommerceShippingSchedule;

namespace OMS.ViewModels.EcommerceShippingSchedule
{
    /// <summary>
    /// The columns the schedule's Excel exports carry.
    /// </summary>
    public static class AttentionColumsHelper
    {
        /// <summary>
        /// The fields of the schedule rows that the export shows, in column order.
        /// </summary>
        public static IList<string> GetEcommerceShippingScheduleAttentionExportParams() => new List<string>
        {
            nameof(EcommerceShippingScheduleItemDto.Date),
            nameof(EcommerceShippingScheduleItemDto.ShipOrder),
            nameof(EcommerceShippingScheduleItemDto.SaleOrder),
            nameof(EcommerceShippingScheduleItemDto.CustomerName),
            nameof(EcommerceShippingScheduleItemDto.CustomerPO),
            nameof(EcommerceShippingScheduleItemDto.ShipTo),
            nameof(EcommerceShippingScheduleItemDto.Status),
            nameof(EcommerceShippingScheduleItemDto.Carrier),
            nameof(EcommerceShippingScheduleItemDto.ServiceType),
            nameof(EcommerceShippingScheduleItemDto.Weight),
            nameof(EcommerceShippingScheduleItemDto.TrackingNumber),
            nameof(EcommerceShippingScheduleItemDto.Warehouse),
            nameof(EcommerceShippingScheduleItemDto.Note)
        };
    }
}
