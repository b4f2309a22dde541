/*
 * Save request for a custom field with its settings and an UnlinkFromOrders flag that defaults to
 * false.
 */
using System.Collections.Generic;

namespace OMS.Models.Shared.Dictionaries.CustomField
{
    public class CustomFieldContract
    {
        public CustomFieldDto CustomField { get; set; }
        public IList<CustomFieldSettingDto> Settings { get; set; }
        public bool UnlinkFromOrders { get; set; }
    }
}
