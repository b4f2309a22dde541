/*
 * Declares the form-builder settings for a payment-link invoice quick view: nineteen display
 * items, each labelled through a Description attribute. Unlike the pallet-label model, it derives
 * from no base class and has no initialization step, so its items are plain data. Two items also
 * carry positional FormBuilderItemSettings arguments, and the rest carry none.
 */
using System.ComponentModel;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums.FormBuilder;

namespace OMS.Models.Shared.Settings.FormBuilder.Types;

public class PaymentLinkInvoiceQuickViewFormBuilderSettingsModel
{
    [Description("Customer")]
    public FormBuilderSettingsItemModel Customer { get; set; }
    [Description("Sale Representative")]
    public FormBuilderSettingsItemModel SaleRepresentative { get; set; }
    [Description("Payment Term")]
    public FormBuilderSettingsItemModel PaymentTerm { get; set; }
    [Description("Invoice #")]
    public FormBuilderSettingsItemModel InvoiceNumber { get; set; }
    [Description("Billing Address")]
    public FormBuilderSettingsItemModel BillingAddress { get; set; }
    [Description("Shipping Address")]
    public FormBuilderSettingsItemModel ShippingAddress { get; set; }
    [Description("Invoice Date")]
    public FormBuilderSettingsItemModel InvoiceDate { get; set; }
    [Description("Due Date")]
    public FormBuilderSettingsItemModel DueDate { get; set; }
    [Description("Customer PO")]
    public FormBuilderSettingsItemModel CustomerPo { get; set; }
    /// <summary>
    /// Of the attribute's twenty positional arguments, only the third and fifth are true; the rest
    /// are false, with the tab type left at its enum default.
    /// </summary>
    [Description("User")]
    [FormBuilderItemSettings(false, false, true, false, true, false, false, false, false, false, false, false, false, false, false, false, false, false, default(FormBuilderTabType), false)]
    public FormBuilderSettingsItemModel User { get; set; }
    [Description("Store")]
    public FormBuilderSettingsItemModel Store { get; set; }
    /// <summary>
    /// Every boolean argument here is false and the tab type is its default, so this differs from
    /// the User item only in the third and fifth positions.
    /// </summary>
    [Description("Image")]
    [FormBuilderItemSettings(false, false, false, false, false, false, false, false, false, false, false, false, false, false, false, false, false, false, default(FormBuilderTabType), false)]
    public FormBuilderSettingsItemModel ItemImage { get; set; }
    [Description("Item")]
    public FormBuilderSettingsItemModel ItemName { get; set; }
    [Description("Description")]
    public FormBuilderSettingsItemModel ItemDescription { get; set; }
    [Description("Qty")]
    public FormBuilderSettingsItemModel ItemQty { get; set; }
    [Description("UOM")]
    public FormBuilderSettingsItemModel ItemUom { get; set; }
    [Description("Price")]
    public FormBuilderSettingsItemModel ItemPrice { get; set; }
    [Description("Discount")]
    public FormBuilderSettingsItemModel ItemDiscount { get; set; }
    [Description("Amount")]
    public FormBuilderSettingsItemModel ItemAmount { get; set; }
}
