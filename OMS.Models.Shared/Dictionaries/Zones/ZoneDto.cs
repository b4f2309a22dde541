/*
 * A named zone over a zip code range with shipping schedule settings, an inactive flag and an
 * update date.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Models;

namespace OMS.Models.Shared.Dictionaries.Zones
{
    public class ZoneDto: NameDto, IZipCodeRange, IHasScheduleShippingSettings
    {
        public string ZipCodeFrom { get; set; }

        public string ZipCodeTo { get; set; }

        /// <summary>
        /// Skipped by Newtonsoft serialization, so only the typed settings object below appears in
        /// JSON.
        /// </summary>
        [JsonIgnore] public string ShippingScheduleSettingsJson { get; set; }

        public ShippingScheduleZoneSettingsDto ShippingScheduleSettings { get; set; }

        public bool Inactive { get; set; }

        public System.DateTime? UpdateDate { get; set; }
    }
}
