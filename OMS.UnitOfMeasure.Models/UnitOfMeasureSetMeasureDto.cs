/*
 * One measure inside a unit of measure set: general, sale and inventory coefficients, default,
 * enabled, used and cased flags, links to parent, item and alternate rate unit, plus calculator
 * rows and interval settings.
 */
using Newtonsoft.Json;

using OMS.Models.Shared.Base;
using OMS.Shared.Common.Interfaces;

namespace OMS.UnitOfMeasure.Models
{
    public class UnitOfMeasureSetMeasureDto : NameDto, IUnitOfMeasure
    {
        public string? Abbreviation { get; set; }

        public bool IsDefault { get; set; }

        public bool IsEnabled { get; set; }

        public decimal? Coef { get; set; }

        public decimal SaleCoef { get; set; }

        public decimal InventoryCoef { get; set; }

        public long? ParentId { get; set; }

        public bool CreatedByCustomSetting { get; set; }

        public long? ItemId { get; set; }

        public long? AlternateRateUnitOfMeasureId { get; set; }

        public string? Description { get; set; }

        public bool IsUsed { get; set; }

        public bool IsCased { get; set; }

        public IList<UnitOfMeasureCalculatorItemDto>? CalculatorItems { get; set; }

        public IList<UnitOfMeasureSetMeasureIntervalSettingDto>? SetMeasureIntervalSetting { get; set; }

        /// <summary>
        /// Newtonsoft.Json ignores SetId when serializing and deserializing, so through that
        /// serializer it must be filled in code.
        /// </summary>
        [JsonIgnore]
        public long SetId { get; set; }
    }
}
