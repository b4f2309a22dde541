/*
 * Picks which customer name field a report shows. DisplayName is the zero default.
 */
namespace OMS.Models.Shared.Reports.Enums;

public enum CustomerNameType
{
    DisplayName,
    CompanyName,
    CustomerName
}
