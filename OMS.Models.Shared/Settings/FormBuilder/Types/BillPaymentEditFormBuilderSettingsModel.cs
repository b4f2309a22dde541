/*
 * Describes the bill payment edit screen as one FormBuilderSettingsItemModel per field or column,
 * each tagged with a System.ComponentModel Description attribute that can be read back through
 * reflection or TypeDescriptor. The class declares properties only and no logic. Anything shared
 * with the other form builder models comes from FormBuilderSettingsBaseModel.
 */
using System.ComponentModel;

namespace OMS.Models.Shared.Settings.FormBuilder.Types;

/// <summary>
/// Fields and line columns of the bill payment edit screen and its PDF.
/// </summary>
public class BillPaymentEditFormBuilderSettingsModel : FormBuilderSettingsBaseModel
{
    /// <summary>
    /// Each property has no initializer, so it holds the type's default until the settings are
    /// filled in.
    /// </summary>
    [Description("Vendor")]
    public FormBuilderSettingsItemModel Vendor { get; set; }

    [Description("Date Paid")]
    public FormBuilderSettingsItemModel DatePaid { get; set; }

    [Description("Payment Method")]
    public FormBuilderSettingsItemModel PaymentMethod { get; set; }

    [Description("Card Type")]
    public FormBuilderSettingsItemModel CardType { get; set; }

    /// <summary>
    /// The property name and the Description text are independent, so renaming CheckRefNumber
    /// leaves the text "Check Ref Number" as it is, and editing the text leaves the name as it is.
    /// </summary>
    [Description("Check Ref Number")]
    public FormBuilderSettingsItemModel CheckRefNumber { get; set; }

    [Description("Line Number")]
    public FormBuilderSettingsItemModel LineNumber { get; set; }

    [Description("Number")]
    public FormBuilderSettingsItemModel Number { get; set; }

    [Description("Reference")]
    public FormBuilderSettingsItemModel Reference { get; set; }

    [Description("Purchase Order Number")]
    public FormBuilderSettingsItemModel PurchaseOrderNumber { get; set; }

    [Description("Container Load Tracking Number")]
    public FormBuilderSettingsItemModel ContainerLoadTrackingNumber { get; set; }

    [Description("Bill Date")]
    public FormBuilderSettingsItemModel BillDate { get; set; }

    [Description("Due Date")]
    public FormBuilderSettingsItemModel DueDate { get; set; }

    [Description("Terms")]
    public FormBuilderSettingsItemModel Terms { get; set; }

    /// <summary>
    /// DiscountDate and the later Discount are separate entries despite the shared word, so each
    /// one is set on its own.
    /// </summary>
    [Description("Discount Date")]
    public FormBuilderSettingsItemModel DiscountDate { get; set; }

    [Description("Original Amount")]
    public FormBuilderSettingsItemModel OriginalAmount { get; set; }

    [Description("Paid")]
    public FormBuilderSettingsItemModel Paid { get; set; }

    [Description("Open Balance")]
    public FormBuilderSettingsItemModel OpenBalance { get; set; }

    [Description("Suggested Payment")]
    public FormBuilderSettingsItemModel SuggestedPayment { get; set; }

    /// <summary>
    /// Payment, Credit, Discount and AmountApplied are four distinct entries; this class holds no
    /// figures and no relation between them.
    /// </summary>
    [Description("Payment")]
    public FormBuilderSettingsItemModel Payment { get; set; }

    [Description("Credit")]
    public FormBuilderSettingsItemModel Credit { get; set; }

    [Description("Discount")]
    public FormBuilderSettingsItemModel Discount { get; set; }

    [Description("Document")]
    public FormBuilderSettingsItemModel Document { get; set; }

    [Description("Amount Applied")]
    public FormBuilderSettingsItemModel AmountApplied { get; set; }
}
