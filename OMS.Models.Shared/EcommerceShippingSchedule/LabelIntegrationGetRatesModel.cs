/*
 * A rate option for a shipping label: service, package, carrier, rates, delivery date and
 * unavailability details, plus two display strings.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Carrier;
using OMS.Models.Shared.ServiceType;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.EcommerceShippingSchedule
{
    public class LabelIntegrationGetRatesModel
    {
        /// <summary>
        /// Kept out of JSON by Newtonsoft, as is ServiceTypeExternalEnum.
        /// </summary>
        [JsonIgnore] public CarrierType CarrierType { get; set; }

        public ECommerceServiceTypeDto ServiceType { get; set; }

        [JsonIgnore] public string ServiceTypeExternalEnum { get; set; }

        public decimal? Rate { get; set; }

        public decimal? RateWithMarkup { get; set; }

        public NameDto Package { get; set; }

        public CarrierDto Carrier { get; set; }

        public DateTime? DeliveryDate { get; set; }

        public IList<NameDto> ServiceTypeOptions { get; set; }

        /// <summary>
        /// Gives the day count from today to the delivery date, then the weekday and 12-hour time.
        /// Under an English culture, delivery tomorrow at 14:30 on a Friday gives "1 (Friday, 02:30
        /// PM)". It is null when there is no date.
        /// </summary>
        public string DaysStr => DeliveryDate == null
            ? null
            : $"{(DeliveryDate.Value.Date - DateTime.Today).Days} ({DeliveryDate.Value.DayOfWeek}, {DeliveryDate.Value:hh:mm tt})";

        /// <summary>
        /// Gives the ServiceType name alone when there is no package, or that name followed by the
        /// package name in parentheses.
        /// </summary>
        public string ServiceName => Package == null
            ? ServiceType?.Name
            : $"{ServiceType?.Name} ({Package.Name})";
        
        public string Error { get; set; }
        
        public RateUnavailableReason UnavailableReason { get; set; }
        
        public string UnavailableReasonText { get; set; }
        
        /// <summary>
        /// SmartKargo: <see cref="Rate"/> is freight only; handling fee added for customer/label. See <see cref="SmartKargoHandlingRateHelper"/>.
        /// </summary>
        public bool IsGroundFreightPricing { get; set; }
    }
}
