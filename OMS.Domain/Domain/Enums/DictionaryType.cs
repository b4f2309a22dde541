/*
 * Kinds of dictionary list, from departments to document tags, each with a caption in a
 * Description attribute. The values are implicit, running from 0 for Departments to 16 for
 * DocumentTags. Inserting a member in the middle of the list therefore renumbers every member
 * after it.
 */
using System.ComponentModel;

namespace OMS.Domain.Enums;

public enum DictionaryType
{
    [Description("Departments")] Departments,
    [Description("Tags")] Tags,
    [Description("ManualTask")] ManualTask,
    [Description("Sales Representative")] SalesRepresentatives,
    [Description("Shipping Instructions")] ShippingInstructions,
    [Description("Unit of Measure sets")] UnitOfMeasureSets,
    [Description("Payment Terms")] PaymentTerms,
    [Description("Chart Of Account")] ChartOfAccount,
    [Description("WorkOrder")] WorkOrder,
    [Description("VendorItemGroup")] VendorItemGroup,
    [Description("TruckTypes")] TruckTypes,
    [Description("EmailTemplates")] EmailTemplates,
    [Description("Quote Reject Reasons")] QuoteRejectReasons,
    [Description("Zones")] Zones,
    [Description("Performers")] Performers,
    [Description("Currencies")] Currencies, 
    [Description("Document Tags")] DocumentTags,

}
