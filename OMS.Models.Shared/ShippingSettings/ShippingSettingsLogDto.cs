/*
 * Shipping settings snapshot with the names of changed fields.
 */
using System.Collections.Generic;

namespace OMS.Models.Shared.ShippingSettings
{
    public class ShippingSettingsLogDto : ShippingSettingsDto
    {
        public List<string> ChangedModelFields { get; set; }
    }
}
