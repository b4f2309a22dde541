/*
 * Vendor list filter choices, each with a caption in a Description attribute.
 */
using System.ComponentModel;

namespace OMS.Domain.Enums.Vendor;

public enum VendorType
{
    [Description("All")] All,
    [Description("Most Active")] MostActive,
    [Description("With Invoice")] WithInvoice,
    [Description("None Active")] NoneActive
}
