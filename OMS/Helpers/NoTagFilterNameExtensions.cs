/*
 * Extension methods on the form builder settings manager that return the label for the "no tag"
 * filter of a business object type or of the shipping schedule. The label is the display name set
 * in the document tags settings, or "No Tag" when none is set.
 */
using OMS.Shared.Common.Enums;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Settings.FormBuilder;
using OMS.ViewModels.Core.Settings.FormBuilder.Types;

namespace OMS.Helpers;

public static class NoTagFilterNameExtensions
{
    public static string GetNoTagFilterName(this IFormBuilderSettingsManager manager, BusinessObjectType businessObjectType)
    {
        // Every step is null-conditional, so a null manager or missing settings falls through to
        // the "No Tag" default.
        IDocumentTagsFormBuilderSettingsViewModel? docTagsVm = manager?.FormBuilderSettingsViewModel?.DocumentTags;

        // Types with no setting of their own map to null and get the default; ContainerLoadOrder
        // reads the shipment load tracking setting.
        IFormBuilderSettingsItemViewModel? styleVm = businessObjectType switch
        {
            BusinessObjectType.SaleOrder => docTagsVm?.SaleOrderNoTagFilterName,
            BusinessObjectType.PurchaseOrder => docTagsVm?.PurchaseOrderNoTagFilterName,
            BusinessObjectType.ShipOrder => docTagsVm?.ShipOrderNoTagFilterName,
            BusinessObjectType.Invoice => docTagsVm?.InvoiceNoTagFilterName,
            BusinessObjectType.Bill => docTagsVm?.BillNoTagFilterName,
            BusinessObjectType.CustomerCredit => docTagsVm?.CustomerCreditNoTagFilterName,
            BusinessObjectType.VendorCredit => docTagsVm?.VendorCreditNoTagFilterName,
            BusinessObjectType.ContainerLoadOrder => docTagsVm?.ShipmentLoadTrackingNoTagFilterName,
            BusinessObjectType.Lead => docTagsVm?.LeadNoTagFilterName,
            _ => null
        };

        // A blank or whitespace-only display name counts as unset.
        return !string.IsNullOrWhiteSpace(styleVm?.DisplayName)
            ? styleVm.DisplayName
            : "No Tag";
    }

    public static string GetShippingScheduleNoTagFilterName(this IFormBuilderSettingsManager manager)
    {
        var styleVm = manager?.FormBuilderSettingsViewModel?.DocumentTags?.ShippingScheduleNoTagFilterName;

        return !string.IsNullOrWhiteSpace(styleVm?.DisplayName)
            ? styleVm.DisplayName
            : "No Tag";
    }
}
