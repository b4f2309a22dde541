/*
 * Company setting for the date that customer statement aging is based on. DueDate is the zero
 * value, so it applies when unset.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.Settings;

public enum CompanySettingCustomerStatementAgingType
{
    [Description("Due Date")]
    DueDate = 0,

    [Description("Invoice Date")]
    InvoiceDate = 1,

    [Description("Split: Invoice & Due Date")]
    InvoiceAndDueDate = 2,

    [Description("Calculate By Specified Date")]
    CalculateBySpecifiedDate = 3,

    [Description("Hybrid")]
    Hybrid = 4,

}
