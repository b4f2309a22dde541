using System.ComponentModel;

namespace OMS.Models.Shared.Settings.FormBuilder.Types;

/// <summary>
/// Point of sale settings: whether prices show on the draft receipt and draft invoice PDFs.
/// </summary>
public class PointOfSaleFormBuilderSettingsModel : FormBuilderSettingsBaseModel
{
    [Description("Price On Draft Receipt PDF")]
    public FormBuilderSettingsItemModel PriceOnDraftReceiptPdf { get; set; }

    [Description("Price On Draft Invoice PDF")]
    public FormBuilderSettingsItemModel PriceOnDraftInvoicePdf { get; set; }
}
