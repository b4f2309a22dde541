/*
 * Named payment-term setting that is either a template or tied to one order by id and type. It
 * holds the term items, the fee schedule text, payment caps and flags.
 */
using System.Collections.Generic;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;
using Newtonsoft.Json;

namespace OMS.Models.Shared.OrderPaymentTerm
{
    public class OrderPaymentTermSettingsDto : NameDto
    {
        public OrderPaymentTermSettingsDto()
        {
            // Items starts as an empty list, not null, so a new setting can be added to and
            // enumerated without a check.
            Items = new List<OrderPaymentTermSettingItemDto>();
        }

        /// <summary>
        /// Json.NET skips this property, so it never goes out over JSON and is null after a round
        /// trip.
        /// </summary>
        [JsonIgnore]
        public long? SettingsId { get; set; }

        /// <summary>
        /// Template
        /// </summary>
        public bool IsTemplate { get; set; }

        /// <summary>
        /// Order Id
        /// </summary>
        public long? OrderId { get; set; }

        /// <summary>
        /// Order type
        /// </summary>
        public BusinessObjectType OrderType { get; set; }

        public long? CreatedFromTemplateId { get; set; }

        public bool? IsManualOverride { get; set; }

        public IList<OrderPaymentTermSettingItemDto> Items { get; set; }

        /// <summary>
        /// The fee schedule as text, e.g. "NET 10%".
        /// </summary>
        public string FeeSchedule { get; set; }

        public bool IsMaximumPaymentOrderAmountEnable { get; set; }

        public bool IsPaymentEnable { get; set; }

        public bool IsShipCompleted { get; set; }

        /// <summary>
        /// This amount is nullable and not tied to IsMaximumPaymentOrderAmountEnable; nothing here
        /// keeps the two in step.
        /// </summary>
        public decimal? MaximumPaymentOrderAmount { get; set; }

        public decimal? MinimumAmountForFirstInstallment { get; set; }
    }
}
