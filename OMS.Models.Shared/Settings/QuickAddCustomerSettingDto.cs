/*
 * Pairs an optional id with an optional quick-add customer field type.
 */
using OMS.Models.Shared.Enums;

namespace OMS.Models.Shared.Settings
{
    public class QuickAddCustomerSettingDto
    {
        public long? Id { get; set; }

        public AddCustomerFieldType? Type { get; set; }
    }
}
