/*
 * Holds document tag settings as FormBuilderSettingsItemModel properties, one for each document
 * list's "no tag" filter name, each labelled by a Description attribute. The class has no logic of
 * its own beyond what FormBuilderSettingsBaseModel supplies.
 */
using System.ComponentModel;

namespace OMS.Models.Shared.Settings.FormBuilder.Types;

/// <summary>
/// Document tag settings, among them the "no tag" filter name of each document list.
/// </summary>
public class DocumentTagsFormBuilderSettingsModel : FormBuilderSettingsBaseModel
{
    /// <summary>
    /// Each Description drops the FilterName suffix that the property name carries, so the text and
    /// the property name do not match word for word.
    /// </summary>
    [Description("Sale Order No Tag")]
    public FormBuilderSettingsItemModel SaleOrderNoTagFilterName { get; set; }

    [Description("Purchase Order No Tag")]
    public FormBuilderSettingsItemModel PurchaseOrderNoTagFilterName { get; set; }

    [Description("Ship Order No Tag")]
    public FormBuilderSettingsItemModel ShipOrderNoTagFilterName { get; set; }

    [Description("Shipping Schedule No Tag")]
    public FormBuilderSettingsItemModel ShippingScheduleNoTagFilterName { get; set; }

    [Description("Invoice No Tag")]
    public FormBuilderSettingsItemModel InvoiceNoTagFilterName { get; set; }

    [Description("Bill No Tag")]
    public FormBuilderSettingsItemModel BillNoTagFilterName { get; set; }

    [Description("Customer Credit No Tag")]
    public FormBuilderSettingsItemModel CustomerCreditNoTagFilterName { get; set; }

    [Description("Vendor Credit No Tag")]
    public FormBuilderSettingsItemModel VendorCreditNoTagFilterName { get; set; }

    [Description("Shipment Load Tracking No Tag")]
    public FormBuilderSettingsItemModel ShipmentLoadTrackingNoTagFilterName { get; set; }

    /// <summary>
    /// A new document list needs both a new property and its own Description, because nothing here
    /// is generated.
    /// </summary>
    [Description("Lead No Tag")]
    public FormBuilderSettingsItemModel LeadNoTagFilterName { get; set; }
}
